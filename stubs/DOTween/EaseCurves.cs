// Stand-in for DOTween's easing (DOTween): the standard easing equations over a normalised time 0..1.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        /// <summary>
        /// The Back overshoot is fixed here. In DOTween, SetEase can also take an overshoot value
        /// for the Back eases, and this stub has no way to receive it.
        /// </summary>
        const float Back = 1.70158f;
        const float BackInOut = Back * 1.525f;
        const float ElasticPeriod = (float)(2 * Math.PI / 3);
        const float ElasticInOutPeriod = (float)(2 * Math.PI / 4.5);

        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f
                        : ((float)Math.Sqrt(1 - Math.Pow(-2 * t + 2, 2)) + 1f) / 2f;
                case Ease.InElastic:
                    return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * ElasticPeriod));
                case Ease.OutElastic:
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * ElasticPeriod)) + 1f;
                case Ease.InOutElastic:
                    return t < 0.5f
                        ? -(float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * ElasticInOutPeriod)) / 2f
                        : (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * ElasticInOutPeriod)) / 2f + 1f;
                case Ease.InBack: return (Back + 1) * t * t * t - Back * t * t;
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return 1f + (Back + 1) * u * u * u + Back * u * u;
                    }
                case Ease.InOutBack:
                    return t < 0.5f
                        ? (float)(Math.Pow(2 * t, 2) * ((BackInOut + 1) * 2 * t - BackInOut)) / 2f
                        : (float)(Math.Pow(2 * t - 2, 2) * ((BackInOut + 1) * (t * 2 - 2) + BackInOut) + 2) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - 2 * t)) / 2f : (1f + OutBounce(2 * t - 1f)) / 2f;
                // Every ease without its own case falls to OutQuad here, not only OutQuad and
                // Unset. DOTween gives its other eases, such as the Flash ones, curves of their
                // own.
                default: return Out(t, 2); // OutQuad, also the default for Unset
            }
        }

        static float In(float t, int power) => (float)Math.Pow(t, power);

        static float Out(float t, int power) => 1f - (float)Math.Pow(1 - t, power);

        static float InOut(float t, int power) =>
            t < 0.5f ? (float)Math.Pow(2, power - 1) * (float)Math.Pow(t, power) : 1f - (float)Math.Pow(-2 * t + 2, power) / 2f;

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}

// Stand-in for DG.Tweening.DOTween (DOTween): creates generic tweens and sequences and controls tweens by target.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Ease given to new tweens (Sequences use Linear).</summary>
        public static Ease defaultEaseType = Ease.OutQuad;

        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Add(s);
            return s;
        }

        /// <summary>Tweens a float from getter() to endValue.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Register(new ValueTweener<float>(getter, setter, endValue, duration, ShortcutExtensions.Lerp));

        /// <summary>Tweens a float from startValue to endValue, only calling setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Register(new ValueTweener<float>(() => startValue, setter, endValue, duration, ShortcutExtensions.Lerp));

        /// <summary>Tweens a rotation to the given Euler angles.</summary>
        public static Tweener To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration) =>
            Register(new RotationTweener(getter, setter, endValue, duration));

        /// <summary>Punches a Vector3 towards `direction` and back, wobbling `vibrato` times a second.</summary>
        public static Tweener Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 direction, float duration,
            int vibrato = 10, float elasticity = 1f) =>
            Register(new PointsTweener(getter, setter, PointsTweener.Punch(direction, duration, vibrato, elasticity), duration));

        /// <summary>Kills every tween whose target is `targetOrId`; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false) => TweenManager.KillAll(targetOrId, complete);


        internal static T Register<T>(T t) where T : Tween
        {
            TweenManager.Add(t);
            return t;
        }
    }
}

// Stand-in for UnityEngine.AnimationCurve (Unity engine): keys evaluated for real (cubic Hermite between keys, wrap modes outside them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Curve = new Keyframe[0];

        public AnimationCurve() { }

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public Keyframe[] keys
        {
            get { return (Keyframe[])Sorted().Clone(); }
            set
            {
                m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return m_Curve.Length; } }

        public Keyframe this[int index] { get { return Sorted()[index]; } }

        private Keyframe[] Sorted()
        {
            if (m_Curve == null) m_Curve = new Keyframe[0];
            for (int i = 1; i < m_Curve.Length; i++)
            {
                if (m_Curve[i].time < m_Curve[i - 1].time)
                {
                    Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
                    break;
                }
            }
            return m_Curve;
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = Sorted();
            if (k.Length == 0) return 0f;
            if (k.Length == 1) return k[0].value;
            float start = k[0].time, end = k[k.Length - 1].time, span = end - start;
            if (time < start) time = Wrap(time, start, span, preWrapMode);
            else if (time > end) time = Wrap(time, start, span, postWrapMode);
            if (time <= start) return k[0].value;
            if (time >= end) return k[k.Length - 1].value;
            int i = 0;
            while (i < k.Length - 2 && time > k[i + 1].time) i++;
            return Segment(k[i], k[i + 1], time);
        }

        private static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f) return start;
            float t = time - start;
            switch (mode)
            {
                case WrapMode.Loop:
                    t = t - (float)Math.Floor(t / span) * span;
                    return start + t;
                case WrapMode.PingPong:
                    float p = t - (float)Math.Floor(t / (2f * span)) * 2f * span;
                    return start + (p > span ? 2f * span - p : p);
                default:
                    return time;
            }
        }

        // Cubic Hermite on the keys' tangents; an infinite tangent holds the first value (a step),
        // a NaN tangent falls back to the straight line between the keys.
        private static float Segment(Keyframe a, Keyframe b, float time)
        {
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt;
            float slope = (b.value - a.value) / dt;
            float m0 = (float.IsNaN(a.outTangent) ? slope : a.outTangent) * dt;
            float m1 = (float.IsNaN(b.inTangent) ? slope : b.inTangent) * dt;
            float s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * m1;
        }
    }
}

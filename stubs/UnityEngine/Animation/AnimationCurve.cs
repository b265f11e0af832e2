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

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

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

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public int AddKey(Keyframe key)
        {
            var list = new List<Keyframe>(Sorted());
            foreach (var k in list)
                if (k.time == key.time) return -1;
            list.Add(key);
            list.Sort((a, b) => a.time.CompareTo(b.time));
            m_Curve = list.ToArray();
            return list.IndexOf(key);
        }

        public int MoveKey(int index, Keyframe key)
        {
            var list = new List<Keyframe>(Sorted());
            list.RemoveAt(index);
            m_Curve = list.ToArray();
            return AddKey(key);
        }

        public void RemoveKey(int index)
        {
            var list = new List<Keyframe>(Sorted());
            list.RemoveAt(index);
            m_Curve = list.ToArray();
        }

        public void SmoothTangents(int index, float weight)
        {
            Keyframe[] k = Sorted();
            if (index <= 0 || index >= k.Length - 1) return;
            float slope = (k[index + 1].value - k[index - 1].value) / (k[index + 1].time - k[index - 1].time);
            k[index].inTangent = slope;
            k[index].outTangent = slope;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }
    }
}

// Stand-in for UnityEngine.Keyframe (Unity engine): a key of an AnimationCurve (time, value, tangents).
namespace UnityEngine
{
    public struct Keyframe
    {
        [SerializeField] private float m_Time;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_InSlope;
        [SerializeField] private float m_OutSlope;
        /// <summary>
        /// Unlike Unity's Keyframe, this stub has no inWeight, outWeight or weightedMode property,
        /// so the stored weights cannot be read.
        /// </summary>
        [SerializeField] private float m_InWeight;
        [SerializeField] private float m_OutWeight;
        [SerializeField] private int m_WeightedMode;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InSlope = inTangent;
            m_OutSlope = outTangent;
            m_InWeight = 1f / 3f;
            m_OutWeight = 1f / 3f;
            m_WeightedMode = 0;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InSlope; } set { m_InSlope = value; } }
        public float outTangent { get { return m_OutSlope; } set { m_OutSlope = value; } }
    }
}

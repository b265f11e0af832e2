// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): a snapshot of a layer's current state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        internal AnimatorStateInfo(string name, float length, float normalizedTime, float speed, bool loop)
        {
            m_Name = name ?? string.Empty;
            this.length = length;
            this.normalizedTime = normalizedTime;
            this.speed = speed;
            this.loop = loop;
        }

        public float normalizedTime { get; }
        public float length { get; }
        public float speed { get; }
        public bool loop { get; }

        // True for the state's own name or its full path ("Base Layer.name").
        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(m_Name) || name == null) return false;
            return name == m_Name || Animator.ShortName(name) == m_Name && name.EndsWith("." + m_Name);
        }
    }
}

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
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get; }
        public int shortNameHash { get { return Animator.StringToHash(m_Name ?? string.Empty); } }
        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + m_Name); } }
        public int nameHash { get { return fullPathHash; } }
        public int tagHash { get { return 0; } }

        // True for the state's own name or its full path ("Base Layer.name").
        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(m_Name) || name == null) return false;
            return name == m_Name || Animator.ShortName(name) == m_Name && name.EndsWith("." + m_Name);
        }

        public bool IsTag(string tag) { return false; }
    }
}

// Stand-in for UnityEngine.PostProcessing.PostProcessingModel (post-processing stack v1): an effect's on/off switch.
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public abstract class PostProcessingModel
    {
        [SerializeField] private bool m_Enabled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                if (value) OnValidate();
            }
        }

        public virtual void OnValidate() { }
    }
}

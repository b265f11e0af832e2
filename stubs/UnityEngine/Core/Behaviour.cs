// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled; MonoBehaviours get OnEnable/OnDisable.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                Lifecycle.Refresh(this);
            }
        }

        public bool isActiveAndEnabled => enabledField && !ReferenceEquals(gameObjectField, null) && gameObjectField.activeInHierarchy;
    }
}

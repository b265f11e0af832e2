// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity engine): one hit of a UI/physics raycaster.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        private GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }

        public BaseRaycaster module;
        public float distance;

        public bool isValid { get { return module != null && gameObject != null; } }

        /// <summary>
        /// Prints only name, module and distance; Unity's version also prints index, depth,
        /// positions and sorting.
        /// </summary>
        public override string ToString()
        {
            return isValid ? "Name: " + gameObject + "\nmodule: " + module + "\ndistance: " + distance : "";
        }
    }
}

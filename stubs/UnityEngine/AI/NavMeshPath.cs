// Stand-in for UnityEngine.AI.NavMeshPath (Unity engine): a path's corners (straight lines on the everywhere-walkable mesh).
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];

        public NavMeshPathStatus status { get; private set; } = NavMeshPathStatus.PathInvalid;

        internal void Set(Vector3[] corners)
        {
            m_Corners = corners;
            status = NavMeshPathStatus.PathComplete;
        }
    }
}

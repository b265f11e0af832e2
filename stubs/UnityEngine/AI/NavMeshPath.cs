// Stand-in for UnityEngine.AI.NavMeshPath (Unity engine): a path's corners (straight lines on the everywhere-walkable mesh).
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];

        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
        public NavMeshPathStatus status { get; private set; } = NavMeshPathStatus.PathInvalid;

        internal void Set(Vector3[] corners)
        {
            m_Corners = corners;
            status = NavMeshPathStatus.PathComplete;
        }

        public int GetCornersNonAlloc(Vector3[] results)
        {
            int n = System.Math.Min(results.Length, m_Corners.Length);
            System.Array.Copy(m_Corners, results, n);
            return n;
        }

        public void ClearCorners()
        {
            m_Corners = new Vector3[0];
            status = NavMeshPathStatus.PathInvalid;
        }
    }
}

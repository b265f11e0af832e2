// Stand-in for UnityEngine.AI.OffMeshLinkData (Unity engine): the link an agent is on (none here).
namespace UnityEngine.AI
{
    public struct OffMeshLinkData
    {
        public Vector3 endPos { get; internal set; }
    }
}

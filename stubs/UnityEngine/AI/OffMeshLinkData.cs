// Stand-in for UnityEngine.AI.OffMeshLinkData (Unity engine): the link an agent is on (none here).
namespace UnityEngine.AI
{
    public struct OffMeshLinkData
    {
        public bool valid { get; internal set; }
        public bool activated { get; internal set; }
        public Vector3 startPos { get; internal set; }
        public Vector3 endPos { get; internal set; }
    }
}

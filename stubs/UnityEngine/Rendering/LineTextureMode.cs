// Stand-in for UnityEngine.LineTextureMode (Unity engine).
namespace UnityEngine
{
    public enum LineTextureMode
    {
        Stretch = 0,
        Tile = 1,
        DistributePerSegment = 2,
        RepeatPerSegment = 3,
    }
}

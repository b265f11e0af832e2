// Stand-in for DG.Tweening.PathType (DOTween): straight segments or a Catmull-Rom curve through the waypoints.
namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom
    }
}

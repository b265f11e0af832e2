// Stand-in for DG.Tweening.LoopType (DOTween): Restart plays every loop from the start, Yoyo plays every other loop backwards.
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }
}

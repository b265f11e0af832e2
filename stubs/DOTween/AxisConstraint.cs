// Stand-in for DG.Tweening.AxisConstraint (DOTween): the only axis a look-at tween may turn around.
namespace DG.Tweening
{
    [System.Flags]
    public enum AxisConstraint
    {
        None = 0,
        X = 2,
        Y = 4,
        Z = 8,
        W = 16
    }
}

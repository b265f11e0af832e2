// Stand-in for DG.Tweening.Core.DOSetter (DOTween): writes the value a tween moves.
namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}

// Stand-in for DG.Tweening.Core.DOGetter (DOTween): reads the value a tween moves.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
}

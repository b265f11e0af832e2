// Stand-in for DG.Tweening.TweenCallback (DOTween): the callbacks a tween calls.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);
}

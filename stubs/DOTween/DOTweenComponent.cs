// Stand-in for DOTween's hidden driver component (DOTween): its Update advances every tween.
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update();
        }
    }
}

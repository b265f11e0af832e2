// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): chained settings and callbacks of a tween.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease == Ease.Unset ? DOTween.defaultEaseType : ease;
            return t;
        }

        /// <summary>Number of loops (-1 forever); set before the tween starts.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.started) t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>isIndependentUpdate: the tween advances on unscaled time (it goes on while Time.timeScale is 0).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onKill = action;
            return t;
        }

        /// <summary>Path tweens: called with the index of each waypoint reached (0 is the start).</summary>
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            if (t != null) t.onWaypointChange = action;
            return t;
        }

        /// <summary>Rotation tweens: useShortest360Route; value tweens: snapping.</summary>
        public static T SetOptions<T>(this T t, bool option) where T : Tweener
        {
            if (t != null && !t.started) t.SetBoolOption(option);
            return t;
        }

        /// <summary>Path tweens: the moving transform keeps looking at `lookAtTransform`.</summary>
        public static T SetLookAt<T>(this T t, Transform lookAtTransform) where T : Tweener
        {
            if (t is PathTweener p) p.lookAt = lookAtTransform;
            else if (t != null) Debug.LogWarning("DOTween: SetLookAt only applies to path tweens");
            return t;
        }
    }
}

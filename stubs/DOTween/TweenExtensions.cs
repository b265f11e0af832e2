// Stand-in for DG.Tweening.TweenExtensions (DOTween): control and state of a tween; a null tween is ignored.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good (calls OnKill); with complete it first jumps to the end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            t.DoKill(complete);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.isPlaying = true;
            return t;
        }

        public static bool IsComplete(this Tween t) => t != null && t.completed;

        /// <summary>A coroutine yield that waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenWait(t);

        sealed class TweenWait : CustomYieldInstruction
        {
            readonly Tween tween;

            public TweenWait(Tween tween) { this.tween = tween; }

            public override bool keepWaiting => tween != null && tween.active && !tween.completed;
        }
    }
}

// Stand-in for DG.Tweening.Tween (DOTween): a timed animation advanced on the player loop, with delay, loops, ease and callbacks.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        /// <summary>Speed of this tween (1 normal); used by a tween that is not inside a Sequence.</summary>
        public float timeScale = 1f;

        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = DOTween.defaultEaseType;
        internal bool unscaled;
        internal bool autoKill = true;
        internal Sequence parent;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool started;
        internal bool startCalled;
        internal bool completed;
        internal float elapsedDelay;
        /// <summary>Time played after the delay, over all loops.</summary>
        internal float elapsed;
        /// <summary>Position rendered in the current loop; -1 before the loop's first render.</summary>
        internal float renderedInLoop = -1f;

        internal TweenCallback onStart, onUpdate, onComplete, onKill;
        internal TweenCallback<int> onWaypointChange;

        internal bool Infinite => loops < 0;

        /// <summary>Delay plus every loop; what the tween takes inside a Sequence.</summary>
        internal float FullDuration => Infinite ? float.PositiveInfinity : delay + Math.Max(0f, duration) * loops;

        /// <summary>Captures the start value; runs once, when the tween first plays after its delay.</summary>
        internal virtual void Startup() { }

        /// <summary>Renders the tween at `position` (0..duration) of one loop.</summary>
        internal abstract void Render(float previous, float position, bool backwards);

        /// <summary>Called when a Restart/Yoyo loop begins again.</summary>
        internal virtual void OnLoopRestart() { }

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        /// <summary>Advances a tween that is not inside a Sequence by dt seconds.</summary>
        internal void Advance(float dt)
        {
            if (!active || !isPlaying || completed) return;
            if (TargetGone) { DoKill(false); return; }
            dt *= timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            Goto(elapsed + dt);
        }

        /// <summary>Used by a Sequence: moves this tween to `local` seconds from where it sits in the Sequence.</summary>
        internal void GotoFromParent(float local)
        {
            if (!active) return;
            float played = local - delay;
            if (played < 0f)
            {
                if (!started) return;
                played = 0f;
            }
            Goto(played);
        }

        /// <summary>Moves to `to` seconds played (after the delay), walking through loop ends and calling callbacks.</summary>
        internal void Goto(float to)
        {
            if (!active) return;
            if (!started)
            {
                started = true;
                if (!SafeRun(Startup)) return;
            }
            if (!startCalled)
            {
                startCalled = true;
                Call(onStart);
                if (!active) return;
            }

            float total = Infinite ? float.PositiveInfinity : Math.Max(0f, duration) * loops;
            if (to < 0f) to = 0f;
            bool end = !Infinite && to >= total;
            if (end) to = total;

            if (duration <= 0f)
            {
                // A zero-length tween renders its end at once.
                int lastLoop = Infinite ? 0 : Math.Max(0, loops - 1);
                RenderLoop(renderedInLoop, 0f, lastLoop);
                end = !Infinite;
            }
            else
            {
                int current = LoopOf(elapsed, total);
                int target = LoopOf(to, total);
                if (target - current > 1000)
                {
                    current = target - 1;
                    renderedInLoop = -1f;
                }
                while (current < target)
                {
                    RenderLoop(renderedInLoop, duration, current);
                    if (!active) return;
                    current++;
                    renderedInLoop = -1f;
                    OnLoopRestart();
                }
                RenderLoop(renderedInLoop, to - current * duration, current);
            }
            elapsed = to;
            if (!active) return;

            Call(onUpdate);
            if (!active) return;
            if (end && !completed)
            {
                completed = true;
                Call(onComplete);
                if (autoKill && parent == null && active) DoKill(false);
            }
        }

        int LoopOf(float time, float total)
        {
            if (!Infinite && time >= total) return Math.Max(0, loops - 1);
            return (int)Math.Floor(time / duration);
        }

        void RenderLoop(float previous, float position, int loop)
        {
            bool backwards = loopType == LoopType.Yoyo && (loop % 2) == 1;
            float d = Math.Max(0f, duration);
            if (backwards)
                Render(previous < 0f ? previous : d - previous, d - position, true);
            else
                Render(previous, position, false);
            renderedInLoop = position;
        }

        /// <summary>Sends the tween to its end and calls OnComplete; no effect on infinite loops.</summary>
        internal void DoComplete()
        {
            if (!active || completed || Infinite) return;
            elapsedDelay = delay;
            Goto(Math.Max(0f, duration) * loops);
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete) DoComplete();
            if (!active) return;
            active = false;
            OnKilled();
            Call(onKill);
        }

        internal virtual void OnKilled() { }

        /// <summary>A nested tween played again by its Sequence's next loop (the start value is kept).</summary>
        internal void ResetForRestart()
        {
            completed = false;
            elapsed = 0f;
            elapsedDelay = 0f;
            renderedInLoop = -1f;
            ResetNested();
        }

        internal virtual void ResetNested() { }

        /// <summary>Puts the value back to where the tween started, without callbacks.</summary>
        internal abstract void Rewind();

        /// <summary>Drops the tween without any callback (Engine.Reset).</summary>
        internal virtual void Drop()
        {
            active = false;
        }

        /// <summary>Calls a callback; an exception in it is logged, as the player loop would.</summary>
        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Runs a step that reads or writes the target; if it throws (a destroyed target...) the tween is killed with a warning.</summary>
        internal bool SafeRun(Action step)
        {
            try
            {
                step();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween's target could not be reached and the tween was killed (" + e.GetType().Name + ": " + e.Message + ")");
                DoKill(false);
                return false;
            }
        }
    }
}

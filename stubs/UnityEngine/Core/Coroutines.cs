// Stand-in for Unity's coroutine scheduler (Unity engine): runs coroutines to their next yield and resumes them in the right phase.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.isDestroyed || !owner.gameObjectField.activeInHierarchy || owner.gameObjectField.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in running.ToArray())
                if (c.owner == (object)owner && !c.done && match(c)) c.done = true;
            running.RemoveAll(c => c.done);
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        internal static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                c.yieldFrame = Engine.CurrentFrame;
                switch (top.Current)
                {
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        c.wait = Coroutine.Wait.Seconds;
                        c.until = Time.time + w.seconds;
                        return;
                    case WaitForFixedUpdate _:
                        c.wait = Coroutine.Wait.FixedUpdate;
                        return;
                    case WaitForEndOfFrame _:
                        c.wait = Coroutine.Wait.EndOfFrame;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        c.wait = Coroutine.Wait.Coroutine;
                        c.awaited = other;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        c.wait = Coroutine.Wait.Async;
                        c.operation = op;
                        return;
                    default:
                        c.wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
            // Coroutines waiting for this one go on at once.
            foreach (var w in running.ToArray())
                if (!w.done && w.wait == Coroutine.Wait.Coroutine && w.awaited == c) Resume(w);
        }

        static void Resume(Coroutine c)
        {
            c.wait = Coroutine.Wait.None;
            c.awaited = null;
            c.operation = null;
            Advance(c);
        }

        // Resumes the coroutines whose wait is over in this phase of the frame.
        internal static void Tick(Coroutine.Wait phase)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done) continue;
                bool due;
                switch (c.wait)
                {
                    case Coroutine.Wait.NextFrame: due = phase == Coroutine.Wait.NextFrame && c.yieldFrame < Time.frameCount; break;
                    case Coroutine.Wait.Seconds: due = phase == Coroutine.Wait.NextFrame && c.yieldFrame < Time.frameCount && Time.time >= c.until; break;
                    case Coroutine.Wait.Async: due = phase == Coroutine.Wait.NextFrame && c.operation.isDone; break;
                    case Coroutine.Wait.Coroutine: due = phase == Coroutine.Wait.NextFrame && c.awaited.done; break;
                    default: due = c.wait == phase; break;
                }
                if (due) Resume(c);
            }
        }
    }
}

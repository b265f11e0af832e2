// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine; the Engine resumes it by what it last yielded.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, FixedUpdate, EndOfFrame, Coroutine, Async }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal int yieldFrame;
        internal float until;
        internal Coroutine awaited;
        internal AsyncOperation operation;

        internal Coroutine() { }
    }
}

// Stand-in for UnityEngine.AsyncOperation (Unity engine): an operation that finishes on a later frame; coroutines can yield it.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> completedHandlers;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        // Scene loads stop at progress 0.9 while this is false, as in Unity.
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            if (isDone) return;
            isDone = true;
            progress = 1f;
            completedHandlers?.Invoke(this);
        }
    }
}

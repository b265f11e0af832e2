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

        // A handler added after completion runs at once, as in Unity.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value?.Invoke(this);
                else completedHandlers += value;
            }
            remove => completedHandlers -= value;
        }

        internal void Complete()
        {
            if (isDone) return;
            isDone = true;
            progress = 1f;
            completedHandlers?.Invoke(this);
        }
    }
}

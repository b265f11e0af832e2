// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): listeners added, removed and invoked for real.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (var d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0)
        {
            // A persistent call of a method that takes nothing (set in the editor) does not get the event's value.
            foreach (var d in Snapshot())
            {
                if (d is UnityAction call) call();
                else ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}

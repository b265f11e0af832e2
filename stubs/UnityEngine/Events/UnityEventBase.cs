// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): the runtime listener list of an event (no persistent listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not part of the serialized event, so Instantiate does not copy them (as in Unity).
        [NonSerialized] private readonly List<Delegate> m_Listeners = new List<Delegate>();

        internal void Add(Delegate listener)
        {
            if (listener != null) m_Listeners.Add(listener);
        }

        // Removes every registration of the same method on the same target, as Unity does.
        internal void Remove(Delegate listener)
        {
            if (listener == null) return;
            m_Listeners.RemoveAll(l => l.Target == listener.Target && l.Method == listener.Method);
        }

        // The listeners as they were when the call began; ones added or removed meanwhile take effect next time.
        internal Delegate[] Snapshot()
        {
            return m_Listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }
    }
}

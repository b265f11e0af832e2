// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): the listener lists of an event: the runtime ones and the
// persistent ones (set in the editor).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not part of the serialized event, so Instantiate does not copy them (as in Unity).
        [NonSerialized] private readonly List<Delegate> m_Listeners = new List<Delegate>();

        // Listeners set in the editor: an object and the name of its method, serialized with the event, so a copy made
        // by Instantiate keeps them, pointed at the copied object when it is part of the copy (as in Unity).
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void Add(Delegate listener)
        {
            if (listener != null) m_Listeners.Add(listener);
        }

        // A method of an object (a scene object or asset), as the editor keeps it: the object and the method's name.
        internal void AddPersistent(Delegate call)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = (Object)call.Target, m_MethodName = call.Method.Name });
        }

        // Removes every registration of the same method on the same target, as Unity does.
        internal void Remove(Delegate listener)
        {
            if (listener == null) return;
            m_Listeners.RemoveAll(l => l.Target == listener.Target && l.Method == listener.Method);
        }

        // The listeners as they were when the call began, the persistent ones first (those whose object is gone are
        // skipped); ones added or removed meanwhile take effect next time.
        internal Delegate[] Snapshot()
        {
            var calls = new List<Delegate>();
            foreach (var call in m_PersistentCalls)
            {
                if (call.m_Target == null) continue;
                var method = call.m_Target.GetType().GetMethod(call.m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null) calls.Add(Delegate.CreateDelegate(typeof(UnityAction), call.m_Target, method));
            }
            calls.AddRange(m_Listeners);
            return calls.ToArray();
        }

        // Runtime listeners only: the persistent ones stay (as in Unity).
        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }

        [Serializable]
        private class PersistentCall
        {
            public Object m_Target;
            public string m_MethodName;
        }
    }
}

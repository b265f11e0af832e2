// Stand-in for UnityEditor.Events.UnityEventTools (Unity editor): a listener set in the editor (a persistent call, kept by
// copies of the object) added to an event.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistent(call);
        }

        // A method that takes nothing, called by an event that passes a value (an event trigger's entry).
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            unityEvent.AddPersistent(call);
        }
    }
}

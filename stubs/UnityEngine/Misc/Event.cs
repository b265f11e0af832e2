// Stand-in for UnityEngine.Event (Unity engine): the IMGUI event being handled; a layout event unless the host sets another.
namespace UnityEngine
{
    public sealed class Event
    {
        private static Event s_Current = new Event();

        static Event()
        {
            Engine.Resetting += () => s_Current = new Event();
        }

        public Event() { type = EventType.Layout; }

        public static Event current
        {
            get { return s_Current; }
            set { s_Current = value ?? new Event(); }
        }

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }

        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
    }
}

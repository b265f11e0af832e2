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

        public Event(Event other)
        {
            type = other.type;
            keyCode = other.keyCode;
            character = other.character;
            mousePosition = other.mousePosition;
            delta = other.delta;
            button = other.button;
            clickCount = other.clickCount;
            modifiers = other.modifiers;
            commandName = other.commandName;
        }

        public static Event current
        {
            get { return s_Current; }
            set { s_Current = value ?? new Event(); }
        }

        public EventType type { get; set; }
        public EventType rawType { get { return type; } }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public EventModifiers modifiers { get; set; }
        public string commandName { get; set; } = string.Empty;

        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag || type == EventType.ContextClick; } }
        public bool isScrollWheel { get { return type == EventType.ScrollWheel; } }
        public bool shift { get { return (modifiers & EventModifiers.Shift) != 0; } }
        public bool control { get { return (modifiers & EventModifiers.Control) != 0; } }
        public bool alt { get { return (modifiers & EventModifiers.Alt) != 0; } }
        public bool command { get { return (modifiers & EventModifiers.Command) != 0; } }

        public void Use() { type = EventType.Used; }

        public static Event KeyboardEvent(string key)
        {
            var e = new Event { type = EventType.KeyDown };
            KeyCode code;
            if (System.Enum.TryParse(key, true, out code)) e.keyCode = code;
            return e;
        }
    }
}

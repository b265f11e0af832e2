// Stand-in for UnityEngine.Input (Unity engine): a device whose keys, buttons, axes and mouse the host sets; the state is taken at each frame start, so Down/Up hold for one frame as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // as the host set it
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        // pressed since the last frame start (so a press and release between two frames still counts)
        static readonly HashSet<KeyCode> tappedKeys = new HashSet<KeyCode>();
        static readonly HashSet<string> tappedButtons = new HashSet<string>();
        static Vector3 mouse;
        static string[] joystickNames = new string[0];

        // taken at frame start: this frame and the one before
        static HashSet<KeyCode> frameKeys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static HashSet<string> frameButtons = new HashSet<string>(), lastButtons = new HashSet<string>();
        static Dictionary<string, float> frameAxes = new Dictionary<string, float>();
        static bool cleared;

        // ---- host API ----

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) { keys.Add(key); tappedKeys.Add(key); }
            else keys.Remove(key);
        }

        /// <summary>A virtual button (Input Manager name such as "Fire1" or "Cancel").</summary>
        public static void SetButton(string buttonName, bool pressed)
        {
            if (pressed) { buttons.Add(buttonName); tappedButtons.Add(buttonName); }
            else buttons.Remove(buttonName);
        }

        /// <summary>A virtual axis (e.g. "Horizontal", "Mouse X"); it keeps the value until set again. GetAxis and GetAxisRaw both answer it.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>In pixels, (0,0) at the bottom left of the screen.</summary>
        public static void SetMousePosition(Vector3 position) => mouse = position;

        public static void SetJoystickNames(params string[] names) => joystickNames = names ?? new string[0];

        /// <summary>Frame start (called by the engine loop): the state set so far becomes this frame's.</summary>
        internal static void NewFrame()
        {
            lastKeys = frameKeys;
            frameKeys = new HashSet<KeyCode>(keys);
            frameKeys.UnionWith(tappedKeys);
            tappedKeys.Clear();
            lastButtons = frameButtons;
            frameButtons = new HashSet<string>(buttons);
            frameButtons.UnionWith(tappedButtons);
            tappedButtons.Clear();
            frameAxes = new Dictionary<string, float>(axes);
            cleared = false;
        }

#pragma warning disable CA2255 // hooks the engine's reset when the assembly loads
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void HookReset() => Engine.Resetting += ResetState;
#pragma warning restore CA2255

        /// <summary>Releases everything (on Engine.Reset); also puts Cursor and Screen back to their defaults.</summary>
        internal static void ResetState()
        {
            keys.Clear(); buttons.Clear(); axes.Clear(); tappedKeys.Clear(); tappedButtons.Clear();
            frameKeys = new HashSet<KeyCode>(); lastKeys = new HashSet<KeyCode>();
            frameButtons = new HashSet<string>(); lastButtons = new HashSet<string>();
            frameAxes = new Dictionary<string, float>();
            mouse = Vector3.zero; joystickNames = new string[0]; cleared = false;
            Cursor.ResetState();
            Screen.ResetState();
        }

        // ---- Unity API ----

        public static bool GetKey(KeyCode key) => !cleared && frameKeys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => !cleared && frameKeys.Contains(key) && !lastKeys.Contains(key);

        public static bool GetKeyUp(KeyCode key) => !cleared && !frameKeys.Contains(key) && lastKeys.Contains(key);

        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));

        public static bool GetButton(string buttonName) => !cleared && frameButtons.Contains(buttonName);

        public static bool GetButtonDown(string buttonName)
            => !cleared && frameButtons.Contains(buttonName) && !lastButtons.Contains(buttonName);

        public static bool GetButtonUp(string buttonName)
            => !cleared && !frameButtons.Contains(buttonName) && lastButtons.Contains(buttonName);

        public static float GetAxis(string axisName) => !cleared && frameAxes.TryGetValue(axisName, out float v) ? v : 0f;

        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        public static bool GetMouseButton(int button) => InRange(button) && GetKey(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => InRange(button) && GetKeyDown(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => InRange(button) && GetKeyUp(KeyCode.Mouse0 + button);

        static bool InRange(int button) => button >= 0 && button <= 6;

        public static Vector3 mousePosition => mouse;

        /// <summary>Any key, mouse button or virtual button pressed this frame.</summary>
        public static bool anyKeyDown
        {
            get
            {
                if (cleared) return false;
                foreach (var k in frameKeys) if (!lastKeys.Contains(k)) return true;
                foreach (var b in frameButtons) if (!lastButtons.Contains(b)) return true;
                return false;
            }
        }

        public static string[] GetJoystickNames() => (string[])joystickNames.Clone();

        /// <summary>Everything reads as released and zero for the rest of this frame; keys still held don't count as newly pressed after it.</summary>
        public static void ResetInputAxes() => cleared = true;

        // Unity's key names: "a", "1", "[1]" (keypad), "up", "left shift", "space", "mouse 0", "joystick 1 button 2"...
        static KeyCode KeyFromName(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left cmd": return KeyCode.LeftCommand;
                case "right cmd": return KeyCode.RightCommand;
                case "enter": return KeyCode.KeypadEnter;
                case "[+]": return KeyCode.KeypadPlus;
                case "[-]": return KeyCode.KeypadMinus;
                case "[*]": return KeyCode.KeypadMultiply;
                case "[/]": return KeyCode.KeypadDivide;
                case "[.]": return KeyCode.KeypadPeriod;
                case "equals": return KeyCode.KeypadEquals;
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9') return KeyCode.Keypad0 + (n[1] - '0');
            string compact = n.Replace(" ", "");
            if (compact.Length > 0 && !char.IsDigit(compact[0]) && Enum.TryParse(compact, true, out KeyCode key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}

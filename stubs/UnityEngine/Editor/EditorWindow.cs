// Stand-in for UnityEditor.EditorWindow (Unity editor): editor windows are objects kept in a list of open windows; nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor
{
    public class EditorWindow : ScriptableObject
    {
        private static readonly List<EditorWindow> s_Open = new List<EditorWindow>();

        static EditorWindow()
        {
            Engine.Resetting += () => s_Open.Clear();
        }

        public Vector2 minSize { get; set; }
        public GUIContent titleContent { get; set; } = new GUIContent();
        public Rect position { get; set; }

        public static bool HasOpenInstances<T>() where T : EditorWindow
        {
            s_Open.RemoveAll(w => w == null);
            foreach (var w in s_Open)
                if (w is T) return true;
            return false;
        }

        // The open window of that type, or a new one (which gets OnEnable as it is created).
        public static T GetWindow<T>(bool utility, string title, bool focus) where T : EditorWindow
        {
            s_Open.RemoveAll(w => w == null);
            foreach (var w in s_Open)
            {
                if (w is T found)
                {
                    if (title != null) found.titleContent = new GUIContent(title);
                    return found;
                }
            }
            var window = CreateInstance<T>();
            if (title != null) window.titleContent = new GUIContent(title);
            s_Open.Add(window);
            return window;
        }

        public void Show() { if (!s_Open.Contains(this)) s_Open.Add(this); }

        public void Close()
        {
            s_Open.Remove(this);
            DestroyImmediate(this);
        }
    }
}

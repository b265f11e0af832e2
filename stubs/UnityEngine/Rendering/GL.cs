// Stand-in for UnityEngine.GL (Unity engine): the pixel matrix (for Graphics.DrawTexture) is kept, pushed and popped.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GL
    {
        private static readonly Stack<Rect?> s_Views = new Stack<Rect?>();

        // The pixel matrix loaded: x from left (rect x) over the width, y from bottom (rect y) over the height; null
        // when none is.
        internal static Rect? pixelView;

        static GL()
        {
            Engine.Resetting += () => { pixelView = null; s_Views.Clear(); };
        }

        public static void PushMatrix() { s_Views.Push(pixelView); }

        public static void PopMatrix()
        {
            if (s_Views.Count > 0) pixelView = s_Views.Pop();
        }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { pixelView = new Rect(left, bottom, right - left, top - bottom); }
    }
}

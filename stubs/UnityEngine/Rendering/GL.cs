// Stand-in for UnityEngine.GL (Unity engine): immediate-mode drawing draws nothing; the matrix stack and the pixel matrix (for Graphics.DrawTexture) are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GL
    {
        private static readonly Stack<Matrix4x4> s_Stack = new Stack<Matrix4x4>();
        private static readonly Stack<Rect?> s_Views = new Stack<Rect?>();

        // The pixel matrix loaded: x from left (rect x) over the width, y from bottom (rect y) over the height; null
        // when none is.
        internal static Rect? pixelView;

        static GL()
        {
            Engine.Resetting += () => { pixelView = null; s_Views.Clear(); s_Stack.Clear(); };
        }

        public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;

        public static void PushMatrix() { s_Stack.Push(modelview); s_Views.Push(pixelView); }

        public static void PopMatrix()
        {
            if (s_Stack.Count > 0) modelview = s_Stack.Pop();
            if (s_Views.Count > 0) pixelView = s_Views.Pop();
        }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { pixelView = new Rect(left, bottom, right - left, top - bottom); }
    }
}

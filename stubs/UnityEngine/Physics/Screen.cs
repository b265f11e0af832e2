// Stand-in for UnityEngine.Screen (Unity engine): a 1920x1080 full-screen display unless SetResolution changes it.
namespace UnityEngine
{
    public static class Screen
    {
        const int DefaultWidth = 1920, DefaultHeight = 1080, RefreshRate = 60;

        public static int width { get; private set; } = DefaultWidth;

        public static int height { get; private set; } = DefaultHeight;

        public static bool fullScreen { get; set; } = true;

        /// <summary>The display's current mode (the one set last).</summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = RefreshRate };

        /// <summary>The modes the display offers, smallest first, each once.</summary>
        public static Resolution[] resolutions
        {
            get
            {
                int[,] modes = { { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 }, { 2560, 1440 }, { 3840, 2160 } };
                var list = new Resolution[modes.GetLength(0)];
                for (int i = 0; i < list.Length; i++)
                    list[i] = new Resolution { width = modes[i, 0], height = modes[i, 1], refreshRate = RefreshRate };
                return list;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width > 0) Screen.width = width;
            if (height > 0) Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void ResetState()
        {
            width = DefaultWidth; height = DefaultHeight; fullScreen = true;
        }
    }
}

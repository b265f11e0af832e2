// Stand-in for UnityEngine.Cursor (Unity engine): holds the lock state and visibility.
namespace UnityEngine
{
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;

        public static bool visible { get; set; } = true;

        internal static void ResetState()
        {
            lockState = CursorLockMode.None;
            visible = true;
        }
    }
}

// Stand-in for UnityEngine.Display (Unity engine): one display.
namespace UnityEngine
{
    public class Display
    {
        public static Display[] displays { get; } = { new Display() };
    }
}

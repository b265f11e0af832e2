// Stand-in for UnityEngine.GUILayoutOption (Unity engine): a layout option (width, height...) of an IMGUI control.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption(string kind, object value)
        {
            Kind = kind;
            Value = value;
        }

        internal string Kind { get; }
        internal object Value { get; }
    }
}

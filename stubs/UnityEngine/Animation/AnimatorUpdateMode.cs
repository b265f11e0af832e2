// Stand-in for UnityEngine.AnimatorUpdateMode (Unity engine).
namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2,
    }
}

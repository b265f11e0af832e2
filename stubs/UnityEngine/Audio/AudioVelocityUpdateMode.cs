// Stand-in for UnityEngine.AudioVelocityUpdateMode (Unity engine).
namespace UnityEngine
{
    public enum AudioVelocityUpdateMode
    {
        Auto = 0,
        Fixed = 1,
        Dynamic = 2,
    }
}

// Stand-in for UnityEngine.RotationDriveMode (Unity engine).
namespace UnityEngine
{
    public enum RotationDriveMode
    {
        XYAndZ = 0,
        Slerp = 1
    }
}

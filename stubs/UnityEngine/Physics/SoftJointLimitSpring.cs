// Stand-in for UnityEngine.SoftJointLimitSpring (Unity engine).
namespace UnityEngine
{
    public struct SoftJointLimitSpring
    {
        public float spring { get; set; }
        public float damper { get; set; }
    }
}

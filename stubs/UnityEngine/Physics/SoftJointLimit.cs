// Stand-in for UnityEngine.SoftJointLimit (Unity engine).
namespace UnityEngine
{
    public struct SoftJointLimit
    {
        public float limit { get; set; }
        public float bounciness { get; set; }
    }
}

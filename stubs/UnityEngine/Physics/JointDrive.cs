// Stand-in for UnityEngine.JointDrive (Unity engine): a drive's spring, damper and force cap.
namespace UnityEngine
{
    public struct JointDrive
    {
        public float positionSpring { get; set; }
        public float positionDamper { get; set; }
        public float maximumForce { get; set; }
    }
}

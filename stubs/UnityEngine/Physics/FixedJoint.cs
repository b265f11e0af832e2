// Stand-in for UnityEngine.FixedJoint (Unity engine): a joint holder.
namespace UnityEngine
{
    public class FixedJoint : Joint
    {
    }
}

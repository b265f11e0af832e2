// Stand-in for UnityEngine.HingeJoint (Unity engine): a joint holder (anchor, axis and the rest are on Joint).
namespace UnityEngine
{
    public class HingeJoint : Joint
    {
    }
}

// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): the clips an animator controller plays (the first is its default state).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}

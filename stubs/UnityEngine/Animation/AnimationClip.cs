// Stand-in for UnityEngine.AnimationClip (Unity engine): length (1 s unless given), frame rate and wrap mode held; no curves are played.
namespace UnityEngine
{
    public sealed class AnimationClip : Motion
    {
        public AnimationClip() { }

        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool looping { get; set; }
        public override bool isLooping { get { return looping || wrapMode == WrapMode.Loop; } }
    }
}

// Stand-in for UnityEngine.AnimatorClipInfo (Unity engine): a clip a layer plays and its weight.
namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip, float weight)
        {
            this.clip = clip;
            this.weight = weight;
        }

        public AnimationClip clip { get; }
        public float weight { get; }
    }
}

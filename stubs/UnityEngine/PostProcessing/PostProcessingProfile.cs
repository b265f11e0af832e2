// Stand-in for UnityEngine.PostProcessing.PostProcessingProfile (post-processing stack v1): the effect models, held.
namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Lacks the real profile's further models, such as vignette, grain and motion blur.
    /// </summary>
    public class PostProcessingProfile : ScriptableObject
    {
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
        public ScreenSpaceReflectionModel screenSpaceReflection = new ScreenSpaceReflectionModel();
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
        public BloomModel bloom = new BloomModel();
        public ColorGradingModel colorGrading = new ColorGradingModel();
    }
}

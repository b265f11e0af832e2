// Stand-in for UnityEngine.PostProcessing.PostProcessingBehaviour (post-processing stack v1): the camera's profile, held; no image is processed.
namespace UnityEngine.PostProcessing
{
    [RequireComponent(typeof(Camera))]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}

// Stand-in for UnityEngine.Projector (Unity engine): projection settings held.
namespace UnityEngine
{
    public sealed class Projector : Behaviour
    {
        public float farClipPlane { get; set; } = 100f;
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 10f;
        public Material material { get; set; }
    }
}

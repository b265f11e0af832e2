// Stand-in for UnityEngine.Canvas (Unity engine): canvas settings held; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public static event WillRenderCanvases willRenderCanvases;

        public delegate void WillRenderCanvases();

        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;

        // Layout is not computed, so bringing canvases up to date only tells who listens.
        public static void ForceUpdateCanvases()
        {
            var handler = willRenderCanvases;
            if (handler != null) handler();
        }
    }
}

// Stand-in for UnityEngine.Canvas (Unity engine): canvas settings held; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public static event WillRenderCanvases willRenderCanvases;

        public delegate void WillRenderCanvases();

        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public int targetDisplay { get; set; }

        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() != null) return false;
                return true;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

        // Layout is not computed, so bringing canvases up to date only tells who listens.
        public static void ForceUpdateCanvases()
        {
            var handler = willRenderCanvases;
            if (handler != null) handler();
        }
    }
}

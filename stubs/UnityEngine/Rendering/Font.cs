// Stand-in for UnityEngine.Font (Unity engine): a font asset; no glyphs.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }

        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
        public bool dynamic { get { return true; } }
        public int fontSize { get { return 16; } }
        public int lineHeight { get { return 19; } }
    }
}

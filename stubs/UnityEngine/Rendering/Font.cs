// Stand-in for UnityEngine.Font (Unity engine): a font asset; no glyphs.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }

        public Material material { get; set; }
        public string[] fontNames { get; set; } = new string[0];
        public bool dynamic { get { return true; } }
        public int fontSize { get { return 16; } }
        public int lineHeight { get { return 19; } }

        public bool HasCharacter(char c) { return true; }
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname); }
        public static string[] GetOSInstalledFontNames() { return new string[0]; }
    }
}

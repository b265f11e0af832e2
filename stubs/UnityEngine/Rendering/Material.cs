// Stand-in for UnityEngine.Material (Unity engine): shader and property values held in dictionaries.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        private HashSet<string> m_Keywords = new HashSet<string>();
        private int m_RenderQueue = -1;

        // The renderer whose own copy this is (see Renderer.material); null for shared materials.
        [System.NonSerialized] internal object m_InstanceOwner;

        // Object.Instantiate copies a material member by member; the copy then takes its own property
        // tables before it reads or writes any, so the two never share values.
        [System.NonSerialized] private Material m_Self;

        // Art placeholder (Resources/bundles) and the default material of a renderer.
        internal Material() : this(Shader.Find("Standard")) { }

        public Material(Shader shader)
        {
            m_Self = this;
            this.shader = shader;
        }

        public Material(Material source)
        {
            m_Self = this;
            CopyPropertiesFromMaterial(source);
            shader = source.shader;
            name = source.name;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        public string[] shaderKeywords
        {
            get { Own(); return new List<string>(m_Keywords).ToArray(); }
            set { Own(); m_Keywords = new HashSet<string>(value ?? new string[0]); }
        }

        /// <summary>
        /// Always one pass here, whatever the shader; Unity gives the number of passes in the
        /// material's shader.
        /// </summary>
        public int passCount { get { return 1; } }

        // The shader's source is not here, so a property exists once a value was given to it
        // (and the main colour and texture always do).
        public bool HasProperty(string name)
        {
            Own();
            return name == "_Color" || name == "_MainTex"
                || m_Floats.ContainsKey(name) || m_Ints.ContainsKey(name) || m_Colors.ContainsKey(name)
                || m_Vectors.ContainsKey(name) || m_Textures.ContainsKey(name);
        }

        public float GetFloat(string name)
        {
            Own();
            float v;
            if (m_Floats.TryGetValue(name, out v)) return v;
            int i;
            return m_Ints.TryGetValue(name, out i) ? i : 0f;
        }

        public void SetFloat(string name, float value) { Own(); m_Floats[name] = value; }

        public Color GetColor(string name)
        {
            Own();
            Color c;
            if (m_Colors.TryGetValue(name, out c)) return c;
            Vector4 v;
            if (m_Vectors.TryGetValue(name, out v)) return new Color(v.x, v.y, v.z, v.w);
            return name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string name, Color value) { Own(); m_Colors[name] = value; m_Vectors.Remove(name); }

        public void SetVector(string name, Vector4 value) { Own(); m_Vectors[name] = value; m_Colors.Remove(name); }

        public Texture GetTexture(string name)
        {
            Own();
            Texture t;
            return m_Textures.TryGetValue(name, out t) ? t : null;
        }

        public void SetTexture(string name, Texture value) { Own(); m_Textures[name] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Own();
            Vector2 v;
            return m_Offsets.TryGetValue(name, out v) ? v : new Vector2(0f, 0f);
        }

        public void SetTextureOffset(string name, Vector2 value) { Own(); m_Offsets[name] = value; }

        public Vector2 GetTextureScale(string name)
        {
            Own();
            Vector2 v;
            return m_Scales.TryGetValue(name, out v) ? v : new Vector2(1f, 1f);
        }

        public void SetTextureScale(string name, Vector2 value) { Own(); m_Scales[name] = value; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            Own();
            m_Floats = new Dictionary<string, float>(mat.m_Floats);
            m_Ints = new Dictionary<string, int>(mat.m_Ints);
            m_Colors = new Dictionary<string, Color>(mat.m_Colors);
            m_Vectors = new Dictionary<string, Vector4>(mat.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(mat.m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(mat.m_Offsets);
            m_Scales = new Dictionary<string, Vector2>(mat.m_Scales);
            m_Keywords = new HashSet<string>(mat.m_Keywords);
            m_RenderQueue = mat.m_RenderQueue;
        }

        private void Own()
        {
            if (ReferenceEquals(m_Self, this)) return;
            m_Self = this;
            m_InstanceOwner = null;
            m_Floats = new Dictionary<string, float>(m_Floats);
            m_Ints = new Dictionary<string, int>(m_Ints);
            m_Colors = new Dictionary<string, Color>(m_Colors);
            m_Vectors = new Dictionary<string, Vector4>(m_Vectors);
            m_Textures = new Dictionary<string, Texture>(m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(m_Offsets);
            m_Scales = new Dictionary<string, Vector2>(m_Scales);
            m_Keywords = new HashSet<string>(m_Keywords);
        }

        private static string Name(int nameID)
        {
            return Shader.IdToName(nameID) ?? ("#" + nameID);
        }
    }
}

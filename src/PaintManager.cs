/*
 * Paints stains onto meshes by stamping brush textures into per-material render textures, and
 * saves and restores those stains. Paint takes a raycast hit and keeps only materials with
 * stain-capable shaders. SetTexture lazily creates a clear mask and normal render texture for
 * each, and Draw stamps the brush at the hit's UV. Painted objects are registered in PaintData,
 * which Save walks to read each mask back as raw bytes keyed by id. The nested save class
 * serializes that result under the manager's global id and rebuilds render textures from it in
 * AfterLoad.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

public class PaintManager : Singleton<PaintManager>
{
    [System.Serializable]
    public class PaintManagerSave : ISaveable
    {
        [System.Serializable]
        public class PaintDataSave
        {
            /// <summary>
            /// This is PaintData.Id, or the Movable's GlobalId when the object has one. Save and
            /// AfterLoad use the same rule.
            /// </summary>
            public int Id;
            /// <summary>
            /// Bytes from GetRawTextureData, or null when the material had no texture in that slot.
            /// </summary>
            public byte[] RawStainMask;
            public byte[] RawStainNormalMask;
            public int StainMaskHeight;
            public int StainMaskWidth;
        }

        public List<PaintDataSave> PDS;

        public void AfterLoad()
        {
            if (PDS == null || PDS.Count == 0)
                return;

            var meshColliders = FindObjectsOfType<PaintData>();
            foreach (var mc in meshColliders)
            {
                // The id is chosen exactly as in Save. Objects with no saved entry keep their
                // current stains.
                var paintDataSave =
                    PDS.Find(x => x.Id == (mc.Movable == null ? mc.Id : mc.Movable.GlobalId));

                if (paintDataSave == null)
                    continue;

                // These textures use the same default constructor as ConvertToTexture2d uses at
                // save time, so bytes read back from a render texture fit their size and layout.
                var texture = new Texture2D(paintDataSave.StainMaskWidth, paintDataSave.StainMaskHeight);
                var normal = new Texture2D(paintDataSave.StainMaskWidth, paintDataSave.StainMaskHeight);

                var renderTexture =
                    new RenderTexture(paintDataSave.StainMaskWidth, paintDataSave.StainMaskHeight, 0,
                        RenderTextureFormat.ARGB32);
                var normalRenderTexture =
                    new RenderTexture(paintDataSave.StainMaskWidth, paintDataSave.StainMaskHeight, 0,
                        RenderTextureFormat.ARGB32);

                // Both masks must be present. Otherwise this object is left untouched.
                if (paintDataSave.RawStainMask != null && paintDataSave.RawStainNormalMask != null)
                {
                    texture.LoadRawTextureData(paintDataSave.RawStainMask);
                    normal.LoadRawTextureData(paintDataSave.RawStainNormalMask);

                    texture.Apply();
                    normal.Apply();

                    // Blit copies the decoded pixels into ARGB32 render textures, the same kind
                    // SetTexture draws into, so painting can continue on a restored stain.
                    Graphics.Blit(texture, renderTexture);
                    Graphics.Blit(normal, normalRenderTexture);

                    mc.StainMask = renderTexture;
                    mc.StainNormalMask = normalRenderTexture;

                    mc.Initialize();
                }
            }
        }

        public void BeforeSave()
        {
        }

        /// <summary>
        /// Serializes a fresh Save snapshot of the singleton under the manager's GlobalId and
        /// always reports that data was produced.
        /// </summary>
        public bool BinaryData(out int id, out byte[] data)
        {
            data = LanleTix.Utils.ObjectToByteArray(Me.Save());
            id = Me.GlobalId;
            return true;
        }

        /// <summary>
        /// If there is no entry for GlobalId, PDS stays as it was, and AfterLoad returns early when
        /// it is null or empty.
        /// </summary>
        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
            byte[] t = null;

            if (data.TryGetValue(Me.GlobalId, out t))
            {
                var loadedSave = LanleTix.Utils.ByteArrayToObject<PaintManagerSave>(t);
                PDS = loadedSave.PDS;
            }
        }
    }

    /// <summary>
    /// Holds every object painted so far. SetTexture adds to it and Save iterates it. Init and
    /// ReInit replace it with an empty list.
    /// </summary>
    public List<PaintData> PaintData;
    [SerializeField] private BrushData _clearBrush;
    private Material _clearMaterial;
    [SerializeField] private BrushData _drawBrush;
    private Material _drawMaterial;
    private ParticleSystem _editorParticles;

    private RaycastHit _hit;
    [SerializeField] private LayerMask _layer;
    [SerializeField] private LayerMask _multiLayer;

    [SerializeField] private ParticleSystem _splashParticles;

    [SerializeField] private ParticleSystem _stainParticles;

    [SerializeField]
    [Header("Particles only for tests in editor")]
    private ParticleSystem
        _stainParticlesEditor;

    [SerializeField] private ParticleSystem _stainParticlesProduct;
    private Shader _standardWithMask;

    public BrushData DefaultBrushData => Resources.Load<BrushData>("BrushData/b_Test");

    public PaintManagerSave GetPaintManagerSave => new PaintManagerSave();

    /// <summary>
    /// int.MinValue marks an id not yet requested. The first read fetches one from SaveLoadManager
    /// and caches it.
    /// </summary>
    private int _globalId = int.MinValue;

    public int GlobalId
    {
        get
        {
            if (_globalId == int.MinValue)
                _globalId = SaveLoadManager.Me.GetGlobalId();

            return _globalId;
        }
    }

    public LayerMask PaintLayers => _multiLayer;

    public ParticleSystem SplashParticles
    {
        get
        {
            // Logs the missing reference but still returns null, so callers must cope with it.
            if (_splashParticles == null)
            {
                Debug.LogError("Paint data manager, should have attached splash particles.");
            }

            return _splashParticles;
        }
    }

    public void AddPaintData(PaintData data)
    {
        // The Contains check keeps each object registered once, since SetTexture can call this on
        // every stroke.
        if (!PaintData.Contains(data))
            PaintData.Add(data);
    }

    public Texture2D ConvertToTexture2d(Texture texture)
    {
        // Returns null for a Texture2D as well as for null. GetTextureData casts a Texture2D
        // directly instead of converting it.
        if (texture == null || texture is Texture2D)
            return null;

        var texture2D = new Texture2D(texture.width, texture.height);
        // Any other texture is treated as a RenderTexture, and the cast throws if it is not one.
        var rt = (RenderTexture) texture;
        // ReadPixels copies from the active render texture, so that must be set first. It is left
        // active afterwards.
        RenderTexture.active = rt;
        texture2D.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        texture2D.Apply();

        return texture2D;
    }

    public void CreateStainParticles(Vector3 postion, Vector3 direction, BrushData brushData,
        ParticlesType type = ParticlesType.Fluid)
    {
        // Fluid selects the regular stain particles and any other type selects the product
        // particles, placed at the position and facing the direction.
        var p = Instantiate(type == ParticlesType.Fluid ? _stainParticles : _stainParticlesProduct, postion,
            Quaternion.LookRotation(direction));
        var b = p.GetComponent<Brush>();
        var main = p.main;

        // Start speed scales with the current throw force. For example, a force of 3 gives six
        // times the prefab's speed.
        main.startSpeedMultiplier *= KitchenInput.Me.ThrowForce * 2f;

        if (brushData != null)
            b.Data = brushData;
        // The instance is destroyed one second after its start lifetime, so its last particles
        // have time to finish.
        Destroy(p.gameObject, p.main.startLifetimeMultiplier + 1);
    }

    public void Paint(RaycastHit hit, BrushData brush, Vector3 origin, Vector3 direction,
        Color? customColor = null)
    {
        // Ignore missed object.
        var collider = hit.collider;

        if (collider == null)
            return;

        var meshCollider = collider as MeshCollider;

        var data = collider.GetComponent<PaintData>();

        // A MeshCollider is required because RaycastHit.textureCoord is only filled in for mesh
        // colliders. PaintData must also be present with a renderer.
        if (!IsCorrectHit(meshCollider, data))
            return;

        var renderer = data.Renderer;

        // Renderer.materials returns this renderer's own material instances, so stains do not
        // spread to other objects that share the asset.
        var materials = renderer.materials.Where(x => IsCorrectShader(x));

        foreach (var material in materials)
        {
            // When data carries a Mesh, it is swapped for its Clone and the ray is cast again on
            // _layer, so the hit and UV used below come from that new hit.
            if (data.Mesh != null)
                // Then we object is cloned from parent.
            {
                data = data.Clone();
                Raycast(out hit, _layer, origin, direction);
            }

            SetTexture(hit, renderer, data, brush, material, customColor);
        }
    }

    public void RemovePaintData(PaintData data)
    {
        if (PaintData.Contains(data))
            PaintData.Remove(data);
    }

    [ContextMenu("Reset all materials")]
    public void ResetAllMaterials()
    {
        var alphaMask = Resources.Load<Texture>("BrushData/Alpha");
        var normalMask = Resources.Load<Texture>("BrushData/sauces_n");

        // This works on sharedMaterial, so the reset reaches every renderer using that material
        // asset.
        foreach (var data in PaintData)
        {
            var renderer = data.GetComponent<Renderer>();
            var material = renderer.sharedMaterial;

            material.SetFloat("_StainOpacity", 0.65f);
            material.SetTexture("_StainMaskMap", alphaMask);
            material.SetTexture("_StainMaskNormalMap", null);
            material.SetFloat("_StainMaskNormal", 0.5f);
            material.SetFloat("_StainMaskNormalFill", 0.3f);
            material.SetTexture("_StainMaskNormalFillMap", normalMask);
            material.SetFloat("_StainMaskSmooth", 0.3f);

            // Brightness and contrast are set only on materials that use one of the stain shaders.
            if (IsCorrectShader(material))
            {
                material.SetFloat("_StainMaskBrightness", 1.25f);
                material.SetFloat("_StainMaskContrast", 1f);
            }
        }
    }

    public PaintManagerSave Save()
    {
        var pd = new PaintManagerSave();
        pd.PDS = new List<PaintManagerSave.PaintDataSave>();
        try
        {
            // Only materials exposing _StainMaskMap are saved. Width and height come from the mask
            // texture and are reused for the normal map on load.
            foreach (var data in PaintData)
                if (data.StainMaterial.HasProperty("_StainMaskMap"))
                {
                    var texture = data.StainMaterial.GetTexture("_StainMaskMap");
                    var normal = data.StainMaterial.GetTexture("_StainMaskNormalMap");

                    var paintDataSave = new PaintManagerSave.PaintDataSave();
                    paintDataSave.Id = data.Movable == null ? data.Id : data.Movable.GlobalId;
                    paintDataSave.RawStainMask = GetTextureData(texture);
                    paintDataSave.RawStainNormalMask = GetTextureData(normal);
                    paintDataSave.StainMaskWidth = texture.width;
                    paintDataSave.StainMaskHeight = texture.height;

                    pd.PDS.Add(paintDataSave);
                }
        }
        catch (System.Exception)
        {
            // Any exception throws away partial results, so the save holds either every entry or
            // none.
            pd = new PaintManagerSave();
            pd.PDS = new List<PaintManagerSave.PaintDataSave>();
            Debug.LogError("Error during saving in PaintManager.");
        }

        return pd;
    }

    protected override void Init()
    {
        base.Init();

        PaintData = new List<PaintData>();
        // Shaders are found by name, and Shader.Find returns null when a shader is not included in
        // the build.
        _drawMaterial = new Material(Shader.Find("Custom/DrawTexture"));
        _clearMaterial = new Material(Shader.Find("Custom/ClearTexture"));

        _standardWithMask = Shader.Find("StandardWithMask");
    }

    protected override void ReInit()
    {
        base.ReInit();
        // Clears the registry but keeps the materials and shader created in Init.
        PaintData = new List<PaintData>();
    }

    private RenderTexture CreateClearRenderTexture(PaintData data, bool normal = false)
    {
        // The texture is square at Resolution and uses ARGB32, the same format AfterLoad restores
        // into.
        var rt = new RenderTexture(data.Resolution, data.Resolution, 0, RenderTextureFormat.ARGB32);

        if (normal)
        {
            // A single texel of (0.5, 0.5, 1) is a flat tangent-space normal, which Blit stretches
            // over the whole target. The stain mask instead starts black, meaning no stain.
            var bumpTexture = new Texture2D(1, 1);
            bumpTexture.SetPixel(0, 0, new Color(.5f, .5f, 1f));
            bumpTexture.Apply();
            Graphics.Blit(bumpTexture, rt);
        }
        else
        {
            Graphics.Blit(Texture2D.blackTexture, rt);
        }

        return rt;
    }

    private void Draw(RenderTexture texture, float posX, float posY, PaintData data, BrushData brush,
        Material paintMaterial, bool drawNormal = false)
    {
        if (texture == null)
            return;

        var multiplier = data.Multiplier;
        var resolution = data.Resolution;
        // With MaskBrushSize 100 the offset is 1. Using multiplier 2 and a 64-pixel mask gives x =
        // posX - 128 and width 256, so the quad is centred on the hit. A larger brush size gives a
        // bigger stamp.
        var offset = 101f - brush.MaskBrushSize;

        var alphaMask = drawNormal ? brush.MaskNormal : brush.MaskTexture;

        var wid = alphaMask.width;
        var hei = alphaMask.height;

        var x = posX - wid / (offset / multiplier);
        // Y is flipped because UV v grows upward, while the pixel matrix below puts 0 at the top.
        var y = texture.height - posY - hei / (offset / multiplier);

        var width = wid / (offset / multiplier * 0.5f);
        var height = hei / (offset / multiplier * 0.5f);
        var rect = new Rect(x, y, width, height);

        // DrawTexture renders into the active render texture. The pushed pixel matrix limits the
        // projection to this one draw, and active is cleared afterwards.
        RenderTexture.active = texture;

        GL.PushMatrix();
        GL.LoadPixelMatrix(0, resolution, resolution, 0);

        // Draw quad (brush texture).
        Graphics.DrawTexture(rect, alphaMask, paintMaterial);

        GL.PopMatrix();

        RenderTexture.active = null;
    }

    private byte[] GetTextureData(Texture texture)
    {
        if (texture == null)
            return null;

        var texture2D = texture as Texture2D;

        if (texture2D == null)
            texture2D = ConvertToTexture2d(texture);

        // Returns the texture's raw bytes in its own format and mip layout, which AfterLoad later
        // feeds back through LoadRawTextureData.
        return texture2D.GetRawTextureData();
    }

    private bool IsCorrectHit(MeshCollider meshCollider, PaintData data)
    {
        return (meshCollider != null && data != null && data.Renderer != null);
    }

    private bool IsCorrectShader(Material material)
    {
        if (material.shader.name == "StandardWithMask" || IsProductsShader(material))
            return true;

        return false;
    }

    private bool IsProductsShader(Material material)
    {
        if (material.shader.name == "Custom/Product Single Stage Shader" ||
            material.shader.name == "Custom/Product Triple Stage Shader")
            return true;

        return false;
    }

    private void Raycast(out RaycastHit hit, LayerMask layer, Vector3 origin, Vector3 direction)
    {
        Physics.Raycast(origin, direction, out hit, float.PositiveInfinity, layer);
    }

    private void SetTexture(RaycastHit hit, Renderer renderer, PaintData data, BrushData brush, Material material,
        Color? customColor = null)
    {
        if (brush == null)
            return;

        if (material.GetTexture("_StainMaskMap") == null || material.GetTexture("_StainMaskNormalMap") == null)
        {
            // The clone's parent is registered rather than the clone, so Save records the original
            // object.
            AddPaintData(data.ClonedObjectParent == null ? data : data.ClonedObjectParent);

            var rt = CreateClearRenderTexture(data);
            var rt_2 = CreateClearRenderTexture(data, true);

            material.SetTexture("_StainMaskMap", rt);
            material.SetTexture("_StainMaskNormalMap", rt_2);
        }

        // textureCoord runs from 0 to 1 and is scaled to mask pixels. For example, (0.25, 0.5) at
        // resolution 512 becomes (128, 256).
        var pixelUV = hit.textureCoord;
        pixelUV.y *= data.Resolution;
        pixelUV.x *= data.Resolution;

        var tempVector = hit.textureCoord;
        tempVector.y *= 64;
        tempVector.x *= 64;

        var paintMaterial = brush.Type == BrushType.Draw ? _drawMaterial : _clearMaterial;

        if (paintMaterial.HasProperty("_Color"))
            paintMaterial.SetColor("_Color", (brush.BrushColor * customColor) ?? brush.BrushColor);

        var maskTexture = material.GetTexture("_StainMaskMap");
        var normalTexture = material.GetTexture("_StainMaskNormalMap");

        // Both the mask and the normal map get a stamp at the same pixel. The second stamp uses
        // the brush's normal mask as its shape.
        Draw((RenderTexture) maskTexture, pixelUV.x, pixelUV.y, data, brush, paintMaterial);
        Draw((RenderTexture) normalTexture, pixelUV.x, pixelUV.y, data, brush, paintMaterial, true);
    }

    private void Update()
    {
    }
}

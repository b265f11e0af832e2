/*
 * Binds an object's stain render textures to its material and registers it with the PaintManager
 * singleton. Initialize does both; Clear resets the textures and unregisters, and OnDestroy
 * unregisters too. Clone builds one temporary unparented copy with a mesh collider on the
 * "Paintable" layer. Update keeps it on the original's position and rotation, and it is destroyed
 * after a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PaintData will be used to assign parameters to component and let him access PaintManager
/// </summary>
public class PaintData : MonoBehaviour
{
    public int Id;

    [Header("Setup if it's non-static object")]
    public Mesh Mesh;

    [Header("Set true if should disable original collider during painting")]
    public bool ShouldDisableCollider;

    public RenderTexture StainMask;
    [HideInInspector]
    public RenderTexture StainNormalMask;

    [SerializeField]
    [Header("Should be power of 2")]
    private int _resolution = 1024;

    [SerializeField]
    private float _multiplier = 1;

    private PaintData _clonedObject;

    /// <summary>
    /// Filled lazily by the Renderer getter. Copy can point it at another object's renderer, so a
    /// clone then edits the original's material.
    /// </summary>
    private Renderer renderer;

    public MeshCollider Collider { get; private set; }
    public PaintData ClonedObjectParent { get; private set; }
    public IMovable Movable { get; private set; }
    public Renderer Renderer {
        get
        {
            if (renderer == null)
                renderer = GetComponent<Renderer>();
            return renderer;
        }
        set => renderer = value;
    }
    /// <summary>
    /// Accessing Renderer.material gives this renderer its own material instance, so changes here
    /// do not reach other objects sharing the asset.
    /// </summary>
    public Material StainMaterial => Renderer.material;
    /// <summary>
    /// Only evenness is tested: 2048 stays 2048, while an odd value such as 1023 falls back to
    /// 1024.
    /// </summary>
    public int Resolution => _resolution % 2 == 0 ? _resolution : 1024;
    /// <summary>
    /// Uses the raw _resolution. For example, multiplier 2 at resolution 2048 gives 2*2 = 4, and a
    /// non-positive multiplier gives 1.
    /// </summary>
    public float Multiplier => _multiplier > 0 ? _multiplier * (_resolution / 1024f) : 1;
    public Texture2D ConvertedMask => LanleTix.Singleton<PaintManager>.Me.ConvertToTexture2d(Renderer.material.GetTexture("_StainMaskMapLowRes"));

    private void Awake()
    {
        // IMovable is searched on this object and its parents.
        Movable = GetComponentInParent<IMovable>();
        Collider = GetComponent<MeshCollider>();
    }

    public void Initialize()
    {
        if (StainMaterial == null)
        {
            Debug.LogErrorFormat("Stain material is null on {0}", gameObject.name);
            return;
        }
        LanleTix.Singleton<PaintManager>.Me.AddPaintData(this);

        // The stain masks are bound to the material only after a successful registration.
        StainMaterial.SetTexture("_StainMaskMap", StainMask);
        StainMaterial.SetTexture("_StainMaskNormalMap", StainNormalMask);
    }

    private void Update()
    {
        // The clone follows position and rotation only; its scale is fixed when it is created.
        if (_clonedObject != null)
        {
            _clonedObject.transform.position = transform.position;
            _clonedObject.transform.rotation = transform.rotation;
        }
    }

    /// <summary>
    /// Clone current PaintData as a copy (non-movable, static object)
    /// This function is used to check, if objects is in paint collision space (before merging)
    /// </summary>
    public PaintData Clone()
    {
        // Repeat calls return the existing clone. After it is destroyed, the field compares equal
        // to null and a new clone is built.
        if (_clonedObject == null)
        {
            var clonedGameObject = new GameObject();
            var paintData = clonedGameObject.AddComponent<PaintData>();

            // Approximates world scale as the product of local scales up the hierarchy, ignoring
            // rotation. For example, parent 2 and child 0.5 give 1.
            Vector3 requiredLocalScale = transform.localScale;
            for (var parent = transform.parent; parent != null; parent = parent.transform.parent)
                requiredLocalScale = Vector3.Scale(requiredLocalScale, parent.transform.localScale);
            clonedGameObject.transform.localScale = requiredLocalScale;

            clonedGameObject.AddComponent<MeshFilter>().mesh = Mesh;
            clonedGameObject.AddComponent<MeshCollider>().sharedMesh = Mesh;
            clonedGameObject.layer = LayerMask.NameToLayer("Paintable");

            // Copy fills the new component from this one and returns it. ClonedObjectParent then
            // links the clone back to its source.
            _clonedObject = paintData.Copy(this);
            _clonedObject.ClonedObjectParent = this;

            // While the clone exists, the original's MeshCollider is switched off so rays meet
            // only the clone.
            if (ShouldDisableCollider)
                Collider.enabled = false;

            // After one second the collider is restored and the clone object destroyed.
            StartCoroutine(WaitTime(1f, () =>
            {
                if (ShouldDisableCollider)
                    Collider.enabled = true;
                Destroy(clonedGameObject);
            }));
        }
        return _clonedObject;
    }

    public PaintData Copy(PaintData paintData)
    {
        // Mesh, ShouldDisableCollider and the collider are not copied; the Renderer is shared, not
        // duplicated.
        Id = paintData.Id;
        StainMask = paintData.StainMask;
        StainNormalMask = paintData.StainNormalMask;
        Renderer = paintData.Renderer;
        _resolution = paintData._resolution;
        _multiplier = paintData._multiplier;
        return this;
    }

    private IEnumerator WaitTime(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

    [ContextMenu("Clear stains")]
    public void Clear()
    {
        if (Renderer == null || Renderer.materials.Length == 0)
            return;

        // The "BrushData/Alpha" texture must exist under a Resources folder for the stain map to
        // reset.
        Texture alpha = Resources.Load<Texture>("BrushData/Alpha");
        Renderer.material.SetTexture("_StainMaskMap", alpha);
        Renderer.material.SetTexture("_StainMaskMapLowRes", null);
        Renderer.material.SetTexture("_StainMaskNormalMap", null);
        // Unregisters so the manager no longer paints this object until Initialize is called
        // again.
        LanleTix.Singleton<PaintManager>.Me.RemovePaintData(this);
    }

    private void OnDestroy()
    {
        // Also unregisters on destroy, so the manager does not keep a destroyed object.
        LanleTix.Singleton<PaintManager>.Me.RemovePaintData(this);
    }
}

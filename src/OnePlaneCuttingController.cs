/*
 * Feeds a cross-section shader with a cutting plane: every frame, the plane's world normal (its
 * local -Z) and its position, raised on world Y by baseOffset plus offset, go into this renderer's
 * own material instance. Start moves the inspector offset into baseOffset and zeroes offset, so
 * offset then acts as an extra shift on top. Controllers with a clipCamera register in
 * WaterClipCamera's shared list and build a black second material, which SetOtherMaterial swaps in
 * and RevertMaterial swaps back out.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnePlaneCuttingController : MonoBehaviour
{
    public Transform plane;
    public Camera clipCamera;

    private Vector3 normal;
    private Vector3 position;
    public Renderer rend;

    public float offset;

    private Material myMaterial;
    private Material otherMaterial;
    private float baseOffset;

    void Awake()
    {
        rend = GetComponent<Renderer>();
        // Reading .material gives this renderer its own instance, so the SetVector calls do not
        // affect other renderers that share the asset.
        myMaterial = rend.material;
    }

    void Start()
    {
        normal = plane.transform.TransformVector(new Vector3(0, 0, -1));
        position = plane.transform.position;

        UpdateShaderProperties();
        if (clipCamera != null)
        {
            WaterClipCamera.OnePlaneCuttingControllers.Add(this);
            otherMaterial = new Material(Shader.Find("CrossSection/OnePlaneBSP"));
            otherMaterial.color = Color.black;
            otherMaterial.SetColor("_CrossColor", Color.black);
        }

        baseOffset = offset;
        offset = 0;
    }

    void Update()
    {
        UpdateShaderProperties();
    }

    private void UpdateShaderProperties()
    {
        normal = plane.transform.TransformVector(new Vector3(0, 0, -1));
        position = plane.transform.position + new Vector3(0, baseOffset + offset, 0);
        
        myMaterial.SetVector("_PlaneNormal", normal);
        myMaterial.SetVector("_PlanePosition", position);
    }

    /// <summary>
    /// Requires clipCamera to have been set at Start, since otherMaterial is created only then.
    /// </summary>
    public void SetOtherMaterial(OnePlaneCuttingController other)
    {
        otherMaterial.SetVector("_PlaneNormal", other.normal);
        otherMaterial.SetVector("_PlanePosition", new Vector3(other.position.x, other.position.y - 0.001f, other.position.z));
        rend.material = otherMaterial;
    }

    public void RevertMaterial()
    {
        rend.material = myMaterial;
    }

    private void OnDestroy()
    {
        if (clipCamera != null)
        {
            WaterClipCamera.OnePlaneCuttingControllers.Remove(this);
        }
    }
}

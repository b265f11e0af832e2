/*
 * Swaps a UI Image to a material built from the Custom/UIOutline shader and scales its
 * RectTransform. It can later put back the original material and scale. The originals are cached
 * by the image's instance ID the first time it is outlined.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public struct UIOutlineCachedData
{
    public Material Material;
    public Vector3 Scale;

    public UIOutlineCachedData(Material material, Vector3 scale)
    {
        Material = material;
        Scale = scale;
    }
}

public class UIOutlineController
{
    private Dictionary<int, UIOutlineCachedData> cachedData;

    private readonly Shader outlineShader;

    public UIOutlineController()
    {
        outlineShader = Shader.Find("Custom/UIOutline");
        cachedData = new Dictionary<int, UIOutlineCachedData>();
    }

    public Material AddOutline(GameObject target, UIOutlineData data)
    {
        var image = target.GetComponent<Image>();

        if (image != null)
            return AddOutline(image, data);

        return null;
    }
    
    public Material AddOutline(Image target, UIOutlineData data)
    {
        UIOutlineCachedData cd = new UIOutlineCachedData(target.material, target.rectTransform.localScale);
        AddMaterialToCache(target.GetInstanceID(), cd);

        // Every call builds a new material. Because the cache keeps only the first original,
        // repeated calls stack the scale. Example: scale 1 with data.Scale 1.1 gives 1.1, a second
        // call gives 1.21, and RemoveOutline restores 1.
        var mat = new Material(outlineShader);
        mat.SetColor("_OutlineColor", data.OutlineColor);
        mat.SetFloat("_Scale", data.Scale);
        mat.SetFloat("_Thickness", data.Thickness);
        mat.SetFloat("_Blur", data.Blur);
        mat.SetFloat("_Intensity", data.Intensity);

        RectTransform rt = target.rectTransform;
        rt.localScale *= data.Scale;

        return target.material = mat;
    }

    public void RemoveOutline(GameObject target)
    {
        var image = target.GetComponent<Image>();
        if (image != null)
            RemoveOutline(image);
    }
    
    public void RemoveOutline(Image target)
    {
        // For an image that was never outlined, the cache returns the default struct, a null
        // material and a zero scale.
        UIOutlineCachedData data = GetDataFromCache(target.GetInstanceID());
        target.material = data.Material;
        target.rectTransform.localScale = data.Scale;
    }

    void AddMaterialToCache(int id, UIOutlineCachedData data)
    {
        // Only the first entry per ID is kept, and it stays after removal, so the pre-outline
        // material and scale remain recorded.
        if (!cachedData.ContainsKey(id))
        {
            cachedData.Add(id, data);
        }
    }

    UIOutlineCachedData GetDataFromCache(int id)
    {
        if (cachedData.ContainsKey(id))
        {
            return cachedData[id];
        }

        return default(UIOutlineCachedData);
    }
}

using UnityEngine;

/// <summary>
/// Typical class that holds 2 RenderTextures
/// </summary>
public class MaskData
{
    /// <summary>
    /// Holds a stain mask texture and its matching normal texture.
    /// </summary>
    public MaskData(RenderTexture texture, RenderTexture normal)
    {
        Texture = texture;
        Normal = normal;
    }

    public RenderTexture Texture { get; set; }
    public RenderTexture Normal { get; set; }
}

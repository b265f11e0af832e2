using UnityEngine;

/// <summary>
/// BrushData, that is used to setup brush parameters
/// </summary>
public class BrushData : ScriptableObject
{
    public BrushType Type;
    public Texture2D MaskTexture;
    public Texture2D MaskNormal;
    /// <summary>
    /// Defaults to white.
    /// </summary>
    public Color BrushColor = Color.white;

    /// <summary>
    /// Inspector range is 0 to 100.
    /// </summary>
    [Range(0, 100)]
    public float MaskBrushSize;
}

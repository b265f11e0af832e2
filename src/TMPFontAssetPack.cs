using System;
using TMPro;

/// <summary>
/// The TextMesh Pro font used for one script family, e.g. "Latin", "Chinese" or "Korean".
/// </summary>
[Serializable]
public class TMPFontAssetPack
{
    public string Language;
    public TMP_FontAsset SansFont;
}

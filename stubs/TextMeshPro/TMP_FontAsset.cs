// Stand-in for TMPro.TMP_FontAsset (TextMesh Pro): a font asset, held by name only.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }
}

// Stand-in for TMPro.TMP_ColorGradient (TextMesh Pro): a colour gradient asset holding its four corner colours.
using UnityEngine;

namespace TMPro
{
    public class TMP_ColorGradient : ScriptableObject
    {
    }
}

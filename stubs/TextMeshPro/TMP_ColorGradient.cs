// Stand-in for TMPro.TMP_ColorGradient (TextMesh Pro): a colour gradient asset holding its four corner colours.
using UnityEngine;

namespace TMPro
{
    public class TMP_ColorGradient : ScriptableObject
    {
        public Color topLeft = Color.white;
        public Color topRight = Color.white;
        public Color bottomLeft = Color.white;
        public Color bottomRight = Color.white;
    }
}

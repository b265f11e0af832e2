// Stand-in for AmplifyColorEffect (Amplify Color): the colour-grading camera effect's look-up texture and blend, held; nothing is drawn.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
    public Texture LutTexture;
    /// <summary>0 shows the look-up texture fully, 1 not at all.</summary>
    public float BlendAmount;
}

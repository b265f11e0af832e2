using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the mistakes window: the icon of the product at fault and the frame drawn around the
/// cell when the pad selects it.
/// </summary>
public class GUIMistakeElement : MonoBehaviour
{
    public Image MistakeImg;
    public Image Frame;
}

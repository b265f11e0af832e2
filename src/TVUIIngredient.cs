using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ingredient row of the TV recipe panel: product icon and name.
/// </summary>
public class TVUIIngredient : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private Text label;

    public void FillData(Sprite sprite, string name)
    {
        if (icon != null)
        {
            icon.sprite = sprite;
            icon.enabled = sprite != null;
        }
        if (label != null)
        {
            label.text = name;
        }
    }
}

/*
 * Holds the sprites, colors and bar image that arrow switchers use for normal and highlighted
 * drawing.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUISettingsStylesheet : MonoBehaviour
{
    public Sprite barSprite;
    public Sprite normalBackground;
    public Sprite highlightedBackground;

    public Color normalTextColor;
    public Color errorTextColor;
    public Color normalBarColor;
    public Color highlightedColor;
    public Image barImage;
}

using System;
using UnityEngine;

/// <summary>
/// Pair of text colours for a button that can be shown selected or not.
/// </summary>
[Serializable]
public class ButtonColorSet
{
    public Color normalColor = Color.white;
    public Color selectedColor = Color.white;
}

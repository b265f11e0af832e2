using System;
using UnityEngine;

/// <summary>
/// Pair of sprites for a button that can be shown selected or deselected.
/// </summary>
[Serializable]
public class ButtonSpriteSet
{
    public Sprite Selected;
    public Sprite Deselected;
}

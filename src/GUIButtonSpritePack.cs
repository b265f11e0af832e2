/*
 * Serializable holder for the sprite that GUIButton.SwapSprites puts on its button image.
 */
using System;
using UnityEngine;

[Serializable]
public class GUIButtonSpritePack
{
    public Sprite normal;
}

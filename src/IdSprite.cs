using System;
using UnityEngine;

/// <summary>
/// One entry of an IdSpriteDictionary: a sprite and the id it is looked up by.
/// </summary>
[Serializable]
public class IdSprite
{
    public int Id;
    public Sprite Sprite;
}

/*
 * Serializable wrapper that puts a sprite pack's normal sprite on a UI button's image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GUIButton
{
	public Button button;
	
	public void SwapSprites(GUIButtonSpritePack sp)
	{
		button.image.sprite = sp.normal;
	}
}

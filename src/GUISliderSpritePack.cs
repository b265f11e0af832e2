/*
 * Serializable set of three sprites that GUISlider.SwapSprites assigns to a slider's images.
 */
using System;
using UnityEngine;

[Serializable]
public class GUISliderSpritePack
{
	public Sprite background;

	public Sprite filled;

	public Sprite handle;
}

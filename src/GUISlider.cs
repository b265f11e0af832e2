/*
 * Serializable bundle of a UI slider's parts; SwapSprites restyles the background, fill and handle
 * from one sprite pack.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GUISlider
{
	public Slider slider;
	
	public Image background;
	
	public Image fill;
	
	public Image handle;
	
	public void SwapSprites(GUISliderSpritePack sp)
	{
		background.sprite = sp.background;
		fill.sprite = sp.filled;
		handle.sprite = sp.handle;
	}
}

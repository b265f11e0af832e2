/*
 * Plain value holder for outline settings: colour, scale, thickness, blur and intensity, each set
 * by the constructor.
 */
using UnityEngine;

public struct UIOutlineData
{
	public Color OutlineColor;
	public float Scale;
	public float Thickness;
	public float Blur;
	public float Intensity;

	public UIOutlineData(Color outlineColor, float scale, float thickness, float blur, float intensity)
	{
		this.OutlineColor = outlineColor;
		this.Scale = scale;
		this.Thickness = thickness;
		this.Blur = blur;
		this.Intensity = intensity;
	}
}

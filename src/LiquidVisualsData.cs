/*
 * Value type that pairs a color with a FluidData asset.
 */
using UnityEngine;

public struct LiquidVisualsData
{
	public Color Color;

	public FluidData Data;

	public LiquidVisualsData(Color color, FluidData data)
	{
		Color = color;
		Data = data;
	}
}

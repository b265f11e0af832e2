/*
 * Asset type that holds one fluid's settings: an id, a fluid type, and float values for wave
 * tiling and speed, refraction, depth transparency and shore fading.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FluidData", menuName = "FluidData")]
public class FluidData : ScriptableObject
{
	public int Id;

	public FluidType FluidType;

	public float SmallWavesTiling;

	public float LargeWavesTiling;

	public float OffsetSmallBigSmall;

	public float OffsetSmallBigSmallBig;

	public float SmallWavesSpeed;

	public float LargeWavesSpeed;

	public float Refraction;

	public float DepthTransparency;

	public float ShoreFade;

	public float ShoreTransparency;
}

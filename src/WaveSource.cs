using UnityEngine;

/// <summary>
/// A point that disturbs a water surface; inputIntensity is how strongly it pushes the surface
/// (0 stops it).
/// </summary>
public class WaveSource : MonoBehaviour
{
    public int inputIntensity = 1;
}

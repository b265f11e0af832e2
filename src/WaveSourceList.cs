using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wave sources a water surface takes its ripples from.
/// </summary>
public class WaveSourceList : MonoBehaviour
{
    public List<WaveSource> sources = new List<WaveSource>();

    /// <summary>
    /// Takes a source out of the list, e.g. before it is destroyed.
    /// </summary>
    public void RemoveStep(WaveSource source)
    {
        sources.Remove(source);
    }
}

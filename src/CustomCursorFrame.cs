/*
 * Sets a per-frame duration, in sub-frames, for cursor animation frames.
 */
using UnityEngine;

public class CustomCursorFrame : MonoBehaviour {

    /// <summary>
    /// Zero or negative means the display uses its default frame length.
    /// </summary>
    public int frameCount = -1;
}

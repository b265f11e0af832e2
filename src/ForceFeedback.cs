/*
 * Drives the rumble motors of the first XInput gamepad. It can set a strength once, or run a timed
 * impulse through a coroutine that reapplies the strength every frame.
 */
using System.Collections;
using UnityEngine;
using XInputDotNetPure;

public class ForceFeedback : MonoBehaviour
{
    private int lastVibrationID = 0;
    /// <summary>
    /// This is the id of the impulse allowed to keep running. Starting a new impulse overwrites it,
    /// so an older coroutine sees the mismatch, leaves its loop and stays away from the motors.
    /// </summary>
    private int currentVibrationID = 0;

    public void Vibration(float force)
    {
        Vibration(force, force);
    }

    /// <summary>
    /// Only values above 1 are clamped, so 1.4 becomes 1. Negative values pass through unchanged.
    /// </summary>
    public void Vibration(float heavy, float light)
    {
        // Set the vibration.
        // heavy = low frequence
        // light = high frequence
        SetXInputVibration(heavy > 1f ? 1f : heavy, light > 1f ? 1f : light);
    }

    private void SetXInputVibration(float heavy, float light)
    {
        GamePad.SetVibration(PlayerIndex.One, heavy, light);
    }

    public void Impulse(float heavy, float light, float time)
    {
        StartCoroutine(VibrateForTime(heavy, light, time));
    }

    public void Impulse(float force, float time)
    {
        Impulse(force, force, time);
    }

    private IEnumerator VibrateForTime(float heavy, float light, float time)
    {
        // Unscaled time keeps the duration in real seconds even when Time.timeScale is changed or
        // zero.
        var endTime = Time.unscaledTime + time;

        var id = ++lastVibrationID;
        currentVibrationID = id;

        while (Time.unscaledTime < endTime && currentVibrationID == id)
        {
            Vibration(heavy, light);
            yield return null;
        }

        // Only the impulse that is still current stops the motors, so an interrupted impulse never
        // cuts off its replacement.
        if (currentVibrationID == id)
            Vibration(0f);
    }
}

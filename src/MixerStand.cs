/*
 * Tracks whether the mixer runs and plays its start, loop and end sounds; StartBlend and StopBlend
 * act only on a real state change and only when the matching callback is assigned, calling it
 * before the audio.
 */
using System;
using UnityEngine;
using DarkTonic.MasterAudio;

public class MixerStand : WorkStand
{
    [Header("MixerStand")]
    public Action OnSwitchOn;

    public Action OnSwitchOff;

    [HideInInspector]
    public bool IsRunning = false;

    public override void Awake()
    {
        base.Awake();
    }

    public void StartBlend()
    {
        if (IsRunning || OnSwitchOn == null)
        {
            return;
        }

        IsRunning = true;

        OnSwitchOn();

        MasterAudio.PlaySound3DAtTransformAndForget("Mixer", transform, 1f, null, 0f, "SFX_Foodprocessor_Start");
        MasterAudio.PlaySound3DAtTransformAndForget("Mixer", transform, 1f, null, 0f, "SFX_Foodprocessor_Loop");
    }

    public void StopBlend()
    {
        if (!IsRunning || OnSwitchOff == null)
        {
            return;
        }

        IsRunning = false;

        OnSwitchOff();

        // Stops every sound on this transform, the loop included, before the end sound plays.
        MasterAudio.StopAllSoundsOfTransform(transform);

        MasterAudio.PlaySound3DAtTransformAndForget("Mixer", transform, 1f, null, 0f, "SFX_Foodprocessor_End");
    }
}

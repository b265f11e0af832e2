/*
 * Plays the Wasted sound through MasterAudio whenever it appears, and exposes the most recently
 * awakened instance as Me.
 */
using DarkTonic.MasterAudio;
using System;
using UnityEngine;

public class WastedAnimation : BWAnimation
{
    public static WastedAnimation Me { get; private set; }
    // Use this for initialization
    private void Awake()
    {
        Me = this;
    }
    public override void Appear(Action onComplete = null)
    {
        base.Appear(onComplete);

        MasterAudio.PlaySoundAndForget("Wasted");
    }
}

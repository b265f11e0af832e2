/*
 * A spawn point that acts as a switch-driven heater. The switch's on and off events toggle flame
 * and smoke emission and tween the indicator's emission colour. Its value event sets Heat to value
 * times power and raises OnHeat. Awake connects these handlers, and HeatSounds is subscribed to
 * OnHeat only when a switch is assigned. The one-shot and looping sounds therefore follow whether
 * Heat is above zero.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using LanleTix;
using SoundGroupVariation = DarkTonic.MasterAudio.SoundGroupVariation;

public class HeaterSpawnPoint : SpawnPoint, IHeater
{
    public Switch sw;
    public float power;
    public ParticleSystem flame;
    public ParticleSystem smoke;

    public Renderer lightIndicator;

    public string onHeatSound;
    public string onHeatLoopedSound;

    /// <summary>
    /// Per-instance material taken from Renderer.material in Awake, so colour tweens change only
    /// this heater's indicator; it stays null when no indicator renderer is assigned.
    /// </summary>
    private Material lightIndicatorMaterial;
    private Tweener lightIndicatorTween;
    private SoundGroupVariation variation;
    public float Heat { get; private set; }
    public event Action<bool> OnHeat;

    public override void Awake()
    {
        base.Awake();
        if (lightIndicator != null)
        {
            lightIndicatorMaterial = lightIndicator.material;
        }
        if (sw != null)
        {
            sw.OnSwitchOn += Sw_OnSwitchOn;
            sw.OnSwitchOff += Sw_OnSwitchOff;
            sw.OnSwitchValue += Sw_OnSwitchValue;
            OnHeat += HeatSounds;
        }
    }

    private void HeatSounds(bool on)
    {
        if (on && !string.IsNullOrEmpty(onHeatSound))
        {
            MasterAudio.PlaySound3DAtTransformAndForget(onHeatSound, transform);
        }

        if (on)
        {
            // If the loop from an earlier heat-on is still playing, possibly mid fade-out, it is
            // faded back to full volume over one second instead of a second loop being started.
            if (variation != null && variation.IsPlaying)
            {
                variation.FadeToVolume(1.0f, 1.0f);
            }
            else
            {
                var playSoundResult = MasterAudio.PlaySound3DAtTransform(onHeatLoopedSound, transform);
                if (playSoundResult != null && playSoundResult.ActingVariation != null)
                {
                    variation = playSoundResult.ActingVariation;
                }
            }
        }
        else
        {
            if (variation != null)
            {
                // Heat-off fades the loop but keeps the reference, so the next heat-on checks
                // IsPlaying before deciding whether to reuse it.
                variation.FadeOutNow();
            }
        }
    }

    private void Sw_OnSwitchValue(float obj)
    {
        // Example: switch value 0.5 with power 200 gives Heat 100 and OnHeat(true); value 0 gives
        // Heat 0 and OnHeat(false).
        Heat = obj * power;
        if (OnHeat != null) OnHeat(Heat > 0);
    }

    private void Sw_OnSwitchOff()
    {
        // flame and smoke are used without null checks, so both must be assigned whenever a switch
        // is.
        flame.EnableEmission(false);
        smoke.EnableEmission(false);
        ChangeLightInicatorColor(Color.black);
    }

    private void Sw_OnSwitchOn()
    {
        flame.EnableEmission(true);
        smoke.EnableEmission(true);
        ChangeLightInicatorColor(Color.white);
    }

    private void ChangeLightInicatorColor(Color color)
    {
        // Returns early without a material or when its shader lacks _EmissionColor, so heaters
        // without an indicator still switch.
        if (lightIndicatorMaterial == null || !lightIndicatorMaterial.HasProperty("_EmissionColor"))
        {
            return;
        }

        // The running tween is killed first, so a quick on-off sequence does not leave two tweens
        // driving the same colour.
        lightIndicatorTween.Kill();
        lightIndicatorTween = lightIndicatorMaterial.DOColor(color, "_EmissionColor", 0.1f);
    }
}

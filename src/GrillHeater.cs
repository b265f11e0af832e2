/*
 * A grill heat source. Switching on or off kills the running tweens and moves heatLevel toward 1
 * over heatOnTime or toward 0 over heatOffTime. The first switch-on creates the warm-air particle
 * through QualityManager; later toggles only turn its emission on or off.
 */
using UnityEngine;

using DG;
using DG.Tweening;
using UnityEngine;
using System;
using UnityEngine.UI;
using LanleTix;

public class GrillHeater : Tool, IHeater
{
    [Header("GrillHeater")]
    public Switch sw;
    [SerializeField] Transform _particleSpawn;
    public Renderer rend;
    Material mat;

    Tweener materialTween;
    Tweener levelTween;

    bool turnedOn;
    float heatLevel;

    public float heatOnTime;
    public float heatOffTime;
    public float heatMin;
    public float heatMax;
    private QualityVFXController _vFxController;
    ParticleSystem _particle;

    public event Action<bool> OnHeat;

    public float Heat
    {
        get
        {
            // Example: heatMin 100, heatMax 200 and heatLevel 0.5 give 150. Off returns 0 at once,
            // even while heatLevel is still tweening down.
            return turnedOn ? Mathf.Lerp(heatMin, heatMax, heatLevel) : 0;
        }
    }

    void Awake()
    {
        mat = rend.material;

        if (sw != null)
        {
            sw.OnSwitchOn += Sw_OnSwitchOn;
            sw.OnSwitchOff += Sw_OnSwitchOff;
        }
    }

    private void Sw_OnSwitchOff()
    {
        turnedOn = false;
        _particle.EnableEmission(false);

        materialTween.Kill();
        levelTween.Kill();

        // turnedOn is already false here, so the emission fades to black.
        materialTween = mat.DOColor(turnedOn ? Color.white : Color.black, "_EmissionColor", 0.1f);
        levelTween = DOTween.To(x =>
        {
            heatLevel = x;
        }, heatLevel, 0, heatOffTime);
        if (OnHeat != null)
            OnHeat(false);
    }

    private void Sw_OnSwitchOn()
    {
        turnedOn = true;
        // The particle is created only once, on the first switch-on.
        if (_vFxController == null)
        {
            _vFxController = Singleton<QualityManager>.Me.GetVFX(VFXType.GrillWarmAir);
            _particle = Singleton<QualityManager>.Me.CreateAndPlayParticle(_vFxController, _particleSpawn != null ? _particleSpawn : transform);
        }
        _particle.EnableEmission(true);

        materialTween.Kill();
        levelTween.Kill();

        materialTween = mat.DOColor(turnedOn ? Color.white : Color.black, "_EmissionColor", 0.1f);
        levelTween = DOTween.To(x =>
        {
            heatLevel = x;
        }, heatLevel, 1, heatOnTime);
        if (OnHeat != null)
            OnHeat(true);
    }
}

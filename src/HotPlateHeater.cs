/*
 * A tool whose Heat is the switch value itself. When the value reaches exactly 1, it creates the
 * warm-air particle through QualityManager on first use, tweens the indicator emission to white
 * and enables emission. A value below 1 tweens the indicator to black and disables emission.
 * OnHeat then reports whether the value is above zero.
 */
using System;
using DG.Tweening;
using UnityEngine;
using LanleTix;

public class HotPlateHeater : Tool, IHeater
{
    [Header("HotPlateHeater")]
    public Switch sw;
    [SerializeField]
    private Transform _particleSpawn;

    private QualityVFXController _vFxController;
    private ParticleSystem _particle;

    public Renderer lightIndicator;

    private Material lightIndicatorMaterial;
    private Tweener lightIndicatorTween;

    public float Heat {
        get { return sw.Value; }
    }

    public event Action<bool> OnHeat;

    public override void Awake()
    {
        base.Awake();
        // lightIndicator and sw must be assigned, since both are dereferenced unconditionally.
        lightIndicatorMaterial = lightIndicator.material;
        sw.OnSwitchValue += Sw_OnSwitchValue;
    }

    private void Sw_OnSwitchValue(float obj)
    {
        if (obj == 1)
        {
            if (_vFxController == null)
            {
                _vFxController = Singleton<QualityManager>.Me.GetVFX(VFXType.HotPlateWarmAir);
                _particle = Singleton<QualityManager>.Me.CreateAndPlayParticle(_vFxController, _particleSpawn != null ? _particleSpawn : transform);
            }

            lightIndicatorTween.Kill();
            lightIndicatorTween = lightIndicatorMaterial.DOColor(Color.white, "_EmissionColor", 0.1f);
            _particle.EnableEmission(true);
        }

        // A value strictly between 0 and 1 shows the off indicator, yet OnHeat still reports true.
        if (obj < 1)
        {
            lightIndicatorTween.Kill();
            lightIndicatorTween = lightIndicatorMaterial.DOColor(Color.black, "_EmissionColor", 0.1f);
            _particle.EnableEmission(false);
        }

        if (OnHeat != null) OnHeat(obj > 0);
    }
}

/*
 * Drives a light from nearby floor fires. Each frame it asks FireManager for the floor fires
 * within RangeToSenseFire, scales intensity by the share of them that burn, and shakes its
 * position to flicker. With nothing burning it fades out over SprinklersWorkingTime and then
 * disables the light.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Light))]
public class FireLight : MonoBehaviour
{
    public float RangeToSenseFire;
    public float MaxIntensity;
    private Light _light;
    private Tweener _shakePositionTweener;
    private Tweener _lightIntensityTweener;

    private void Awake()
    {
        _light = GetComponent<Light>();
    }

    private void Start()
    {
        FireManager.Me.Register(this);
        SetLight(false);
    }

    public void Update()
    {
        if (FireManager.Me.OverallBurnHeat == 0f)
        {
            SetLight(false);
            return;
        }

        List<Fire> firesInRange = FireManager.Me.GetFiresInRange(transform.position, RangeToSenseFire);
        int firesBurning = firesInRange.Count(x => x.IsBurning);

        if (firesBurning == 0)
        {
            SetLight(false);
            return;
        }

        SetLight(true);

        // Example: one of four nearby fires burning, with MaxIntensity 2, gives intensity 0.5.
        _light.intensity = firesBurning * MaxIntensity / firesInRange.Count;

        // shake light to imitate flicker
        if (_shakePositionTweener == null)
        {
            // Only one shake runs at a time; the completion callback clears the field so a later
            // frame can start the next one.
            _shakePositionTweener = transform.DOShakePosition(0.1f, 0.25f, 10, 90f, false).OnComplete(() =>
            {
                _shakePositionTweener = null;
            });
        }
        
    }

    /// <summary>
    /// Turning the light on is immediate. Turning it off starts a fade only when no fade is
    /// running, so calling with false every frame does not restart the fade.
    /// </summary>
    public void SetLight(bool value)
    {
        if (value)
        {
            _light.enabled = value;
        }
        else if (!value && _lightIntensityTweener == null)
        {
            var data = FireManager.Me.Data;
            _lightIntensityTweener = _light.DOIntensity(0f, data.SprinklersWorkingTime).OnComplete(()=> 
            {
                _light.enabled = value;
                _lightIntensityTweener = null;
            });
        }
    }

    private void OnDestroy()
    {
        FireManager.Me.Unregister(this);
    }
}

/*
 * An oven heat source with a value switch and a door switch. Heat is the value switch's reading
 * only while the oven is heating and the doors are shut. FrySound handles the OnHeat events: it
 * sets isHeating, the indicator light, the fan sound and the emission. If the main door is
 * destroyed, the oven binds to its replacement.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class GasOvenHeater : Tool, IHeater
{
    [Header("GasOvenHeater")]
    public Switch swValue;
    public Switch swDoor;
    public DoorDestruction mainDoor;

    public bool isHeating;
    public bool doorsOpened;

    public Renderer ovenRenderer;
    public Renderer lightIndicator;
    private Material lightIndicatorMaterial;
    private Tweener lightIndicatorTween;
    SoundGroupVariation variation;

    public float Heat
    {
        get
        {
            if (!isHeating || doorsOpened) return 0;
            return swValue.Value;
        }
    }

    public event System.Action<bool> OnHeat;

    public override void Awake()
    {
        base.Awake();

        lightIndicatorMaterial = lightIndicator.material;

        swValue.OnSwitchOn += () => OnHeat(true);
        swValue.OnSwitchOff += () => OnHeat(false);

        swDoor.OnSwitchOn += onDoorClose;
        swDoor.OnSwitchOff += onDoorOpen;
        OnHeat += FrySound;

        mainDoor.onDoorDestroy += OnMainDoorDestroy;
    }

    void onDoorOpen()
    {
        // FrySound(false) clears isHeating, so the value is saved and restored; the light is
        // turned back on to show the oven is still on while the door is open.
        var tempState = isHeating;
        doorsOpened = true;
        FrySound(false);
        isHeating = tempState;
        if (isHeating)
        {
            SwitchLight(true);
        }
    }

    void onDoorClose()
    {
        doorsOpened = false;
        if (isHeating)
        {
            FrySound(true);
        }
    }

    void SwitchLight(bool on)
    {
        lightIndicatorTween = lightIndicatorMaterial.DOColor(on ? Color.white : Color.black, "_EmissionColor", 0.1f);
    }

    void FrySound(bool on)
    {
        isHeating = on;
        lightIndicatorTween.Kill();
        SwitchLight(on);

        // With the doors open, switching on changes only the flag and the light: no fan sound and
        // no emission.
        if (doorsOpened && on) return;      

        var mat = ovenRenderer.material;

        if (on)
        {
            // A fan sound that is still playing fades back up; otherwise a new one starts.
            if (variation != null && variation.IsPlaying)
            {
                variation.FadeToVolume(1f, 1f);
            }
            else
            {
                var result = MasterAudio.PlaySound3DAtTransform("OvenFan", transform);
                variation = result != null ? result.ActingVariation : null;
            }

            mat.SetFloat("_EmissionToggle", 1);
        }
        else
        {
            if (variation != null)
            {
                variation.FadeOutNow();
            }

            mat.SetFloat("_EmissionToggle", 0);
        }

        ovenRenderer.material = mat;
    }

    /// <summary>
    /// The replacement must carry Door and DoorDestruction; subscribing again means later
    /// replacements are followed too.
    /// </summary>
    private void OnMainDoorDestroy(GameObject wd)
    {
        swDoor = wd.GetComponent<Door>();
        mainDoor = wd.GetComponent<DoorDestruction>();
        mainDoor.onDoorDestroy += OnMainDoorDestroy;

        swDoor.OnSwitchOn += onDoorClose;
        swDoor.OnSwitchOff += onDoorOpen;
    }
}

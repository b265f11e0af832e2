/*
 * Reports oven heat as 1 while the mode switch is non-zero and the door is closed, else 0, and
 * raises OnHeat only when that on or off state flips. Each switch handler reads Heat before and
 * after changing its field and compares the two. FrySound, subscribed in Awake, starts the fan
 * sound and emission on heat and stops them without heat. When the door is destroyed, the oven
 * listens to the Door and DoorDestruction found on the object passed with the event.
 */
using System;
using System.Diagnostics;
using DarkTonic.MasterAudio;
using UnityEngine;

public class OvenHeater : Tool, IHeater
{
    [Header("OvenHeater")]
    public Switch swMode;
    public Switch swDoor;
    public DoorDestruction mainDoor;

    private int swValueMode;
    private bool swDoorOpen;

    public Renderer ovenRenderer;

    private SoundGroupVariation variation;

    public OvenHeater()
    {
    }

    /// <summary>
    /// For example mode 2 with the door closed gives 1, and opening the door gives 0.
    /// </summary>
    public float Heat
    {
        get
        {
            if (swValueMode == 0 || swDoorOpen)
                return 0;

            else
                return 1;
        }
    }

    public event Action<bool> OnHeat;

    public override void Awake()
    {
        base.Awake();
        swMode.OnSwitchMode += SwMode_OnSwitchMode;
        swDoor.OnSwitchOn += SwDoor_OnSwitchOn;
        swDoor.OnSwitchOff += SwDoor_OnSwitchOff;
        mainDoor.onDoorDestroy += OnMainDoorDestroy;

        // Subscribing here means OnHeat always has a handler after Awake.
        OnHeat += FrySound;
    }

    private void FrySound(bool on)
    {
        // Renderer.material is this renderer's own instance, so the toggle affects only this oven.
        Material rendMat = ovenRenderer.material;
        if (on)
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("OvenFan", transform, 1f, null, 0f, null, false, false);
            rendMat.SetFloat("_EmissionToggle", 1f);
        }
        else
        {
            if (variation != null)
                variation.FadeOutNow();
            rendMat.SetFloat("_EmissionToggle", 0f);
            DarkTonic.MasterAudio.MasterAudio.StopAllSoundsOfTransform(transform);
        }
        ovenRenderer.material = rendMat;
    }

    private void SwDoor_OnSwitchOff()
    {
        // Door switch off means the door is open; if the mode is 0 heat is 0 both before and
        // after, so no event fires.
        bool prevHeat = Heat > 0f;
        swDoorOpen = true;
        bool currHeat = Heat > 0f;

        if (prevHeat != currHeat)
            OnHeat(currHeat);
    }

    private void SwDoor_OnSwitchOn()
    {
        bool prevHeat = Heat > 0f;
        swDoorOpen = false;
        bool currHeat = Heat > 0f;

        if (prevHeat != currHeat)
            OnHeat(currHeat);
    }

    private void SwMode_OnSwitchMode(int obj)
    {
        bool prevHeat = Heat > 0f;
        swValueMode = obj;
        bool currHeat = Heat > 0f;

        if (prevHeat != currHeat)
            OnHeat(currHeat);
    }

    private void OnMainDoorDestroy(GameObject wd)
    {
        // Also subscribes to the destroy event of the object passed in, so later replacements are
        // followed the same way.
        swDoor = wd.GetComponent<Door>();
        mainDoor = wd.GetComponent<DoorDestruction>();
        mainDoor.onDoorDestroy += OnMainDoorDestroy;
        swDoor.OnSwitchOn += SwDoor_OnSwitchOn;
        swDoor.OnSwitchOff += SwDoor_OnSwitchOff;
    }
}

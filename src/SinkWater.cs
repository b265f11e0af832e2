/*
 * Runs a sink tap from two switches. Every on or off event recomputes the water temperature from
 * both switch modes and passes it to the fluid transporter. Flow, particles and looping sound
 * start only when the summed mode reaches exactly 1. They stop only when it returns to 0.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using LanleTix;
public class SinkWater : Tool
{
    [Header("SinkWater")]
    public Switch swLeftMode;
    public Switch swRightMode;
    public float quantityPerSphere;
    public VirtualProductTransporter fluid;
    QualityVFXController _ssfFluid;
    private float waterTemperature = 0;
    public override void Awake()
    {
        swRightMode.OnSwitchOn += Sw_OnSwitchOn;
        swRightMode.OnSwitchOff += Sw_OnSwitchOff;
        swLeftMode.OnSwitchOn += Sw_OnSwitchOn;
        swLeftMode.OnSwitchOff += Sw_OnSwitchOff;
    }

    private void ChangeTemeperature()
    {
        if (swLeftMode.Mode + swRightMode.Mode == 0)
        {
            waterTemperature = 0;
        }
        else
        {
            // The temperature is the warm temperature weighted by the left switch's share of the
            // summed mode, clamped between the starting fluid temperature and 100. Left 1 with
            // right 1 gives half the warm temperature. Left 0 with right 1 gives 0, which the
            // clamp raises to the starting temperature.
            waterTemperature = Mathf.Clamp(((swLeftMode.Mode * Constants.Me.fluidInfos.sinkWarmWaterTemperature) / (swLeftMode.Mode + swRightMode.Mode)), Constants.Me.fluidInfos.StartingFluidsTemperature, 100f);
        }
        if (fluid != null)
        {
            fluid.SetTemperature(waterTemperature);
        }
    }

    /// <summary>
    /// Moves the particle start point to the transporter's current position after the tap has
    /// rotated.
    /// </summary>
    public void ChangeWaterStartPoint()
    {
        if (fluid != null)
        {
            fluid.particleStartPosition = fluid.transform.position;
        }
    }
    void Sw_OnSwitchOn()
    {
        ChangeTemeperature();
        if ((swLeftMode.Mode + swRightMode.Mode) == 1)
        {
            if (_ssfFluid == null)
            {
                _ssfFluid = QualityManager.Me.GetVFX(VFXType.WaterSink);
            }
            // Product group 1 is added on start and removed by Clear when the sink turns off.
            fluid.currentProducts.Add(ProductsManager.Me.GetProductGroup(1).stats.CloneToPartStats(1), 1);
            fluid.SetParticle(_ssfFluid, fluid.transform, -1f, quantityPerSphere, waterTemperature);
            MasterAudio.PlaySound3DAtTransform("Water_Running_Start", this.transform);
            // The loop is delayed by 4.4 s so that it follows the start sound.
            MasterAudio.PlaySound3DAtTransform("Water_Running_Loop", this.transform, 1, null, 4.4f);
        }
    }

    void Sw_OnSwitchOff()
    {
        ChangeTemeperature();
        if ((swLeftMode.Mode + swRightMode.Mode) == 0)
        {
            fluid.StopCreate();
            fluid.currentProducts.Clear();
            MasterAudio.StopAllSoundsOfTransform(this.transform);
            MasterAudio.PlaySound3DAtTransform("Water_Running_End", this.transform);
        }
    }
}

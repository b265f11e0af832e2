/*
 * Squirts soap for a fixed time when its switch is turned on. Awake wires the switch events and
 * finds or adds a VirtualProductTransporter. Pouring continues only while the switch mode is
 * nonzero. Switching on loads one product, starts particles and sound, and moves the switch to its
 * on position. A coroutine sets the mode back to 0 after particleTime, which ends pouring through
 * the predicate. Switching off stops the transporter, the switch animation and the sound.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

public class SoapDispenser : MonoBehaviour
{
    public Switch sw;
    public Vector3 onPosition;
    public Vector3 offPosition;
    public GameObject particlesToSet;
    public Transform startPoint;
    public float particleTime;
    public float quantityPerSphere;
    public int productId;
    VirtualProductTransporter transporter;
    QualityVFXController _ssfFluid;
    private void Awake()
    {
        sw.OnSwitchOn += Sw_OnSwitchOn;
        sw.OnSwitchOff += Sw_OnSwitchOff;
        transporter = gameObject.GetComponent<VirtualProductTransporter>();
        if (transporter == null)
        {
            transporter = gameObject.AddComponent<VirtualProductTransporter>();
        }
        transporter.DoPourPredicate = () => sw.Mode != 0;
    }

    void Sw_OnSwitchOn()
    {
        if (_ssfFluid == null)
        {
            _ssfFluid = QualityManager.Me.GetVFX(VFXType.Soap);
        }
        // Clearing first means the transporter carries only this one product, even after repeated
        // presses.
        transporter.currentProducts.Clear();
        transporter.currentProducts.Add(ProductsManager.Me.GetProductGroup(productId).stats.CloneToPartStats(productId, true, 0.2f), 1f);
        transporter.SetParticle(_ssfFluid, startPoint, -1f, quantityPerSphere, Constants.Me.fluidInfos.StartingFluidsTemperature);
        // Each switch-on starts its own timer; any one of them finishing sets the mode back to 0.
        StartCoroutine(Stop());
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("Soap", this.transform);
        sw.transform.DOLocalMove(onPosition, 0.1f);
    }
    private IEnumerator Stop()
    {
        yield return new WaitForSeconds(particleTime);
        sw.Mode = 0;
    }
    void Sw_OnSwitchOff()
    {
        transporter.StopCreate();
        sw.transform.DOLocalMove(offPosition, 0.1f);
        DarkTonic.MasterAudio.MasterAudio.StopAllOfSound("Soap");
    }
}

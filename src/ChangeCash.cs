/*
 * Event action that adds a cash amount from event data to the player's profit as soon as it is
 * initialized.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ChangeCash : BaseCsimEventAction
{
    public float F_CashMod;

    public override void Initialize(CsimEventAction cEvent)
    {
        F_CashMod = cEvent.GetFloatPropertyValue("F_CashMod");
        // Base.Initialize is not called, so initialized stays false. The cash change happens here,
        // once, instead of in Update.
        EndAction();
    }

    public override void EndAction()
    {
        PlayerStats.Me.ChangeCash(F_CashMod, PlayerStats.CashType.PROFIT);
        IsFinished = true;
    }
}

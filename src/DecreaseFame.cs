/*
 * Event action that sets the player's fame to a percentage of the current fame level's minimum
 * fame.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class DecreaseFame : BaseCsimEventAction
{
    public float F_FamePercantage;

    public override void Initialize(CsimEventAction cEvent)
    {
        F_FamePercantage = cEvent.GetFloatPropertyValue("F_FamePercantage");
        EndAction();
    }

    public override void EndAction()
    {
        // The assignment is absolute. With a minFame of 500 and F_FamePercantage 40, fame becomes
        // floor(500 * 0.4) = 200, whatever it was before.
        PlayerStats.Me.fame = Mathf.FloorToInt(Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel).minFame * (F_FamePercantage / 100));
    }
}

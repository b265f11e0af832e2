/*
 * Event action that recalculates the fame level from current fame. If the level changed, it
 * applies the new level and resets fame to a percentage of the next level's minimum.
 */
using UnityEngine;


public class IncreaseFame : BaseCsimEventAction
{
    public float F_FamePercantage;

    public override void Initialize(CsimEventAction cEvent)
    {
        F_FamePercantage = cEvent.GetFloatPropertyValue("F_FamePercantage");
        // Base.Initialize is skipped and EndAction runs right away, so the change happens at
        // initialization.
        EndAction();
    }

    public override void EndAction()
    {
        int startFameLevel = PlayerStats.Me.fameLevel;
        // The level is derived from the fame value, so it can be lower or higher than the stored
        // fameLevel.
        int fl = Constants.Me.GetFameLevelNumber(PlayerStats.Me.fame);
        
        if (fl != startFameLevel)
        {
            var fi = Constants.Me.GetFameLevelInfo(fl);
            PlayerStats.Me.ChangeFameLevel(fi, true);

            // If fl is 3, level 4's minFame is 2000 and F_FamePercantage is 25, fame becomes
            // floor(2000 * 0.25) = 500.
            PlayerStats.Me.fame = Mathf.FloorToInt(Constants.Me.GetFameLevelInfo(fl + 1).minFame *
                                                   (F_FamePercantage / 100));
        }

        if (fl > startFameLevel)
        {
            Debug.Log("LEVEL UP: " + PlayerStats.Me.fameLevel);
        }

        IsFinished = true;
    }
}

/*
 * Event action that moves the player up one fame level. It then sets fame to that level's floor
 * plus a tenth of the next level's floor.
 */
using UnityEngine;

public class AwardStar : BaseCsimEventAction
{
    FameInfo newFi = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel - 1);

    /// <summary>
    /// Marking the action initialized here means the base Update will call EndAction on its first
    /// tick, even if Initialize is never called.
    /// </summary>
    private AwardStar()
    {
        initialized = true;
    }
    
    public override void EndAction()
    {
        var newFameLevel = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel + 1);
        PlayerStats.Me.ChangeFameLevel(newFameLevel, true);
        var nextFameLevel = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel + 1);
        // Fame is changed by a delta that lands on the target value. With a new minFame of 1000, a
        // next minFame of 2000 and current fame 900, the target is 1000 + 200 = 1200, so
        // ChangeFame receives 300.
        PlayerStats.Me.ChangeFame(Mathf.FloorToInt(newFameLevel.minFame + nextFameLevel.minFame * 0.1f) - PlayerStats.Me.fame);

        IsFinished = true;
    }
}

/*
 * Grants money, fame, cooking points and fame levels through PlayerStats, and skips any amount
 * that is zero or negative, except money in set mode.
 */
using UnityEngine;

public class CSTSGrantResources : MonoBehaviour, ICookSchoolTaskSetupOrFinaleElement, ICookSchoolTaskSetupElement
{
    /// <summary>
    /// When true, money replaces the cash even if it is zero or negative; when false, money is
    /// added only if it is positive.
    /// </summary>
    [Tooltip("Set - true, Add - false")]
    public bool SetOrAddMoney;
    
    public int money;

    public int fame;

    public int cookPoints;

    public int fameLevels;

    public int perkPoints;

    public bool atTaskFinish;

    public bool AtFinale => atTaskFinish;

    public void Apply()
    {
        if (SetOrAddMoney)
        {
            PlayerStats.Me.ForceSetCash(money);
        }
        else
        {
            if (money > 0)
            {
                PlayerStats.Me.ChangeCash(money, PlayerStats.CashType.GODDEVIT);
            }
        }

        if (fame > 0)
        {
            PlayerStats.Me.ChangeFame(fame);
        }

        if (cookPoints > 0)
        {
            PlayerStats.Me.AddCookingPoints(cookPoints);
        }

        if (fameLevels > 0)
        {
            for (int i = 0; i < fameLevels; i++)
            {
                UpFameLevel();
            }
        }
    }

    /// <summary>
    /// Raises fame to the next level's minimum plus half of that level's width, then records the
    /// new level. For example, if the next level's minFame is 100, the one after is 200, and fame
    /// is 60, the change is 40 + ceil(100 * 0.5) = 90. From level fameInfos.Count - 1 upward, a
    /// flat 25 over the minimum is used instead. Each call reads the current fameLevel and fame, so
    /// repeated calls climb one level at a time.
    /// </summary>
    private void UpFameLevel()
    {
        var newFameData = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel + 1);
        var nextMegaNewFameData = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel + 2);
        if (newFameData.level <= Constants.Me.fameInfos.Count - 2)
        {
            PlayerStats.Me.ChangeFame(newFameData.minFame - PlayerStats.Me.fame + Mathf.CeilToInt((nextMegaNewFameData.minFame - newFameData.minFame) * 0.5f));
        }
        else
        {
            PlayerStats.Me.ChangeFame(newFameData.minFame - PlayerStats.Me.fame + 25);
        }
        
        PlayerStats.Me.ChangeFameLevel(newFameData, true);
    }
}

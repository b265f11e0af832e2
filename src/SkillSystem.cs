/*
 * Holds the skill point balance and the lists of perks and skills, which the singleton's static
 * methods look up by ID or type. Skills are bought with points through BasicSkill.Upgrade and
 * refunded by ResetAllSkills; perks are unlocked separately. SaveYourself captures points, skill
 * levels, perk save cells and bought perk IDs in a SkillSystemSave. That object's AfterLoad writes
 * them back onto the live objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using LanleTix;

public class SkillSystem : Singleton<SkillSystem>
{
    #region Public fields

    /// <summary>
    /// A skill's level runs from 0 (locked) up to this value.
    /// </summary>
    public const int MaxUpgradeLvL = 3;
    public const int SkillpointsPerkID = 7777;

    [Header("Main Values")]
    public int SkillPoints;
    public bool CanUnlockPerk;

    #endregion Public fields

    #region Private fields

    /// <summary>
    /// Filled in the Inspector or, by ImportPerksAndSkills, from the holder objects. The static
    /// lookups assume SkillSystem.Me is set and these lists are populated.
    /// </summary>
    [Header("Main References")]
    [SerializeField] private List<BasicPerk> perks;
    [SerializeField] private List<BasicSkill> skills;

    #endregion Private fields

    #region Public Classes

    public class SkillSystemSave : ISaveable
    {
        #region Public fields

        [SerializeField]
        public int[] PerksUpgradeLevel;
        public int SkillsPoint;
        public int ResetCounts = 1;
        /// <summary>
        /// Pairs of skill ID and upgrade level.
        /// </summary>
        public List<KeyValuePair<int, int>> Skills;
        public List<BasicPerk.BasicPerkSaveCell> Perks;
        public List<int> BoughtPerks;

        #endregion Public fields

        #region Public methods

        public void AfterLoad()
        {
            SkillSystem.Me.SkillPoints = SkillsPoint;
            SkillSystem.Me.SetResetCounts(ResetCounts);
            LoadSkillsAndPerksLists();

            // A save without bought perks keeps the current list; otherwise the loaded list object
            // itself becomes the live list.
            if (BoughtPerks != null)
            {
                SkillSystem.Me.boughtPerks = BoughtPerks;
            }
        }

        public void BeforeSave()
        {
        }

        public bool BinaryData(out int id, out byte[] data)
        {
            // This save has no binary payload, so it reports false with empty outputs.
            data = null;
            id = int.MinValue;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }

        #endregion Public methods

        #region Private methods

        private void LoadSkillsAndPerksLists()
        {
            if (Skills != null)
            {
                // Levels are applied with ForceSetUpgrade, so no points are spent and no upgrade
                // events fire. An unknown ID makes List.Find return null; the exception is caught
                // and logged, and the remaining entries still load.
                for (int i = 0; i < Skills.Count; i++)
                { //SkillID vs SkillLVL
                    try
                    {
                        SkillSystem.GetSkill(Skills[i].Key).ForceSetUpgrade(Skills[i].Value);
                    }
                    catch { Debug.LogError("Skill with ID: " + Skills[i].Key + " does't exist"); }
                }
            }

            if (Perks != null)
            {
                foreach (var p in Perks)
                {
                    try
                    {
                        // Each cell restores its own perk; a failure is logged with the cell's ID
                        // and loading continues with the next one.
                        p.AfterLoad();
                    }
                    catch
                    {
                        Debug.LogError("Perk with ID: " + p.ID + " does't exist");
                    }
                }
            }
        }

        #endregion Private methods
    }

    #endregion Public Classes

    #region Public properties

    public int ResetCount
    {
        get
        {
            return resetCounts;
        }
    }

    #endregion Public properties

    #region Private fields

    /// <summary>
    /// Starts at 1 and grows by one on each ResetAllSkills.
    /// </summary>
    private int resetCounts = 1;
    private List<int> boughtPerks = new List<int>();
    public GameObject PerksHolder;

    public GameObject SkillsHolder;

    #endregion Private fields

    #region Public methods

    public void AddPointsOnNewFameLevel()
    {
        // Grants the same amount as skipping a perk choice, SkillPointsRewardOnSkip, 3 by default.
        SkillPoints += SkillPointsRewardOnSkip;
    }

    /// <summary>
    /// Refunds, for each skill, the cost of every level it has passed. With costs [1, 2, 3], a
    /// level-2 skill returns 1 + 2 = 3 points. Levels drop to 0 through ForceSetUpgrade, so no
    /// events fire.
    /// </summary>
    public void ResetAllSkills()
    {
        int returnedSkillPoints = 0;
        foreach (var sk in skills)
        {
            for (int i = 0; i < sk.UpgradeLevel; i++)
            {
                returnedSkillPoints += (int)sk.SkillPointsCost[i];
            }
            sk.ForceSetUpgrade(0);
        }
        resetCounts++;

        SkillPoints += returnedSkillPoints;
    }

    /// <summary>
    /// The same sum that ResetAllSkills would refund, computed without changing any state.
    /// </summary>
    public int GetSpentSkillPoints()
    {
        int returnedSkillPoints = 0;
        foreach (var sk in skills)
        {
            for (int i = 0; i < sk.UpgradeLevel; i++)
            {
                returnedSkillPoints += (int)sk.SkillPointsCost[i];
            }
        }

        return returnedSkillPoints;
    }


    public void SkipChoosePerk()
    {
        SkillPoints += SkillPointsRewardOnSkip;
    }

    public int SkillPointsRewardOnSkip = 3;

    /// <summary>
    /// Drops all OnLevelUpgrade handlers on every listed skill.
    /// </summary>
    public void ClearAllUpgradeEventsInSkills()
    {
        foreach (var skill in skills)
        {
            skill.ClearUpgradeEvent();
        }
    }

    #endregion Public methods

    #region Private methods

    private void ImportPerksAndSkills()
    {
        // Replaces both serialized lists with the BasicPerk and BasicSkill components found on the
        // holder objects.
        perks = PerksHolder.GetComponents<BasicPerk>().ToList();
        skills = SkillsHolder.GetComponents<BasicSkill>().ToList();
    }

    #endregion Private methods

    public void SaveBoughtPerkID(int id)
    {
        // IDs are appended without a duplicate check.
        boughtPerks.Add(id);
    }

    /// <summary>
    /// Scans the whole list and keeps the last match. Subclasses of T also match, so with several
    /// candidates the last one wins; the result is null if none matches.
    /// </summary>
    public static T GetPerk<T>() where T : BasicPerk
    {
        BasicPerk retValue = null;
        foreach (var p in SkillSystem.Me.perks)
        {
            if (p is T) retValue = p;
        }
        return retValue as T;
    }
    /// <summary>
    /// Returns the first perk with the ID, or null when none has it.
    /// </summary>
    public static BasicPerk GetPerk(int id)
    {
        return SkillSystem.Me.perks.Find(x => x.ID == id);
    }

    /// <summary>
    /// Matches the exact type only, unlike GetPerk&lt;T&gt;; if several match, the last one wins.
    /// </summary>
    public static BasicPerk GetPerk(Type type)
    {
        BasicPerk retValue = null;
        foreach (var p in SkillSystem.Me.perks)
        {
            if (p.GetType().Equals(type)) retValue = p;
        }
        return retValue;
    }

    /// <summary>
    /// Works like GetPerk&lt;T&gt;: subclasses of T count, and the last match is returned.
    /// </summary>
    public static T GetSkill<T>() where T : BasicSkill
    {
        BasicSkill retValue = null;
        foreach (var p in SkillSystem.Me.skills)
        {
            if (p is T) retValue = p;
        }

        return retValue as T;
    }

    /// <summary>
    /// Matches the exact runtime type only, and the last match wins.
    /// </summary>
    public static BasicSkill GetSkill(Type type)
    {
        BasicSkill retValue = null;
        foreach (var p in SkillSystem.Me.skills)
        {
            if (p.GetType().Equals(type)) retValue = p;
        }

        return retValue;
    }
    /// <summary>
    /// Returns the first skill with the ID, or null; save loading relies on that null when an ID is
    /// unknown.
    /// </summary>
    public static BasicSkill GetSkill(int id)
    {
        return SkillSystem.Me.skills.Find(x => x.ID == id);
    }

    public List<BasicPerk> GetAllPerks()
    {
        // Returns a new list without null entries.
        return perks.FindAll(x => x != null).ToList();
    }

    public List<int> GetBoughtPerksIDs()
    {
        // Returns the live list itself, so callers' changes affect the saved IDs.
        return boughtPerks;
    }

    public List<BasicSkill> GetAllSkills()
    {
        return skills.FindAll(x => x != null).ToList();
    }
    public List<BasicSkill> GetAllSkillsOnLevel(int level)
    {
        // Lists non-null skills at exactly the given level; level 0 lists the skills that are
        // still locked.
        return skills.FindAll(x => x != null).Where(x => x.UpgradeLevel == level).ToList();
    }
    public List<BasicPerk> GetAllAvailbleToUnlockPerks()
    {
        // Perks use the experience level as their gate, while skills use the fame level; only
        // perks that are still locked are listed.
        return perks.FindAll(x => x.MinimalLvL <= PlayerStats.Me.expLevel && !x.IsUnlock);
    }
    public List<BasicSkill> GetAllAvailbleToUpgradeSkills()
    {
        // Skills the fame level allows that are still below the top level.
        return skills.FindAll(x => x.MinimalFameLevel <= PlayerStats.Me.fameLevel && x.UpgradeLevel < SkillSystem.MaxUpgradeLvL);
    }

    public List<BasicPerk> GetAllAccessiblePerks()
    {
        return perks.FindAll(x => x.MinimalLvL <= PlayerStats.Me.expLevel);
    }
    public List<BasicSkill> GetAllAccessibleSkills()
    {
        return skills.FindAll(x => x.MinimalFameLevel <= PlayerStats.Me.fameLevel);
    }
    public List<BasicPerk> GetAllUnlockedPerks()
    {
        return perks.FindAll(x => x.IsUnlock == true);
    }
    public List<BasicSkill> GetAllUnlockedSkills()
    {
        return skills.FindAll(x => x.IsUnlock == true);
    }

    /// <summary>
    /// Sets every skill to the top level without spending points or raising events.
    /// </summary>
    public void UpgradeAllSkills()
    {
        foreach (var skill in skills)
        {
            skill.ForceSetUpgrade(MaxUpgradeLvL);
        }
    }

    public void UnlockAllPerks()
    {
        foreach (var perk in perks)
        {
            perk.Unlock();
        }
    }

    /// <summary>
    /// The value argument is not used; the count is always set to 1.
    /// </summary>
    public void SetResetCounts(int value)
    {
        //Hack
        resetCounts = 1;
    }

    public ISaveable SaveYourself()
    {
        // A fresh snapshot; BoughtPerks refers to the live list rather than a copy.
        SkillSystemSave save = new SkillSystemSave();
        save.SkillsPoint = SkillPoints;
        save.ResetCounts = resetCounts;
        save.Skills = new List<KeyValuePair<int, int>>();
        save.Perks = new List<BasicPerk.BasicPerkSaveCell>();
        save.BoughtPerks = boughtPerks;
        //Save skills
        foreach (var s in skills)
        {
            save.Skills.Add(new KeyValuePair<int, int>(s.ID, s.UpgradeLevel));
        }

        //Save perks
        foreach (var p in perks)
        {
            var ps = p.GetSaveCell();
            // The ID is stamped on each cell after GetSaveCell, and OnSave runs on the cell before
            // it is added.
            ps.ID = p.ID;
            ps.OnSave();
            save.Perks.Add(ps);
        }

        return save;
    }
}

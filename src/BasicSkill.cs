/*
 * Gives a perk an upgrade level from 0 (locked) to SkillSystem.MaxUpgradeLvL. The level indexes
 * MainValues for the skill's effect and SkillPointsCost for the price of the next step. Upgrade
 * spends the skill system's points and notifies OnLevelUpgrade, and so does the UpgradeLevel
 * setter. ForceSetUpgrade changes the level silently and is what loading and resets use.
 * PrepareDescription fills a localized text with the values of all three levels and highlights the
 * current one.
 */
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

public class BasicSkill: BasicPerk
{
    // 3 upgrade levels + 0 lvl
    private int upgradeLevel;
    public event levelUpgrade OnLevelUpgrade;
    /// <summary>
    /// Upgrade does nothing while the player's fame level is below this value; the default is -1.
    /// </summary>
    public int MinimalFameLevel = -1;


    public delegate void levelUpgrade(int lvl);
    /// <summary>
    /// Indexed by level. Entry 0 is the level-0 effect and entries 1 to 3 are shown in
    /// descriptions, so at least four entries are needed.
    /// </summary>
    public List<float> MainValues = new List<float>();
    /// <summary>
    /// Entry n is the price of going from level n to n+1; ResetAllSkills refunds the first
    /// UpgradeLevel entries.
    /// </summary>
    public List<float> SkillPointsCost = new List<float>();

    public int SkillPointsForNextLevel { get => (int)SkillPointsCost[upgradeLevel]; }

    public bool IsUnlock { get { return upgradeLevel > 0; } }
    public int UpgradeLevel
    {
        get { return upgradeLevel; }
        set
        {
            // Handlers run before the field is assigned, so they can see the new level only
            // through the argument.
            if (OnLevelUpgrade != null) OnLevelUpgrade(value);
            upgradeLevel = value;
        }
    }
    public void Upgrade()
    {
        if (upgradeLevel == SkillSystem.MaxUpgradeLvL) return;//lvl Max

        // Too few points or too low a fame level makes the call silently do nothing.
        if (SkillSystem.Me.SkillPoints < SkillPointsCost[upgradeLevel]) return;

        if (PlayerStats.Me.fameLevel < MinimalFameLevel) return;

        // For example, at level 1 with costs [1, 2, 3] and 5 points, 2 points are spent, leaving
        // 3, and the level becomes 2.
        SkillSystem.Me.SkillPoints -= (int)SkillPointsCost[upgradeLevel];
        AchievementsManager.Me.ExecuteEvent(AchievementsManager.Action.SpendSP, (int)SkillPointsCost[upgradeLevel]);

        upgradeLevel++;
        // The platform achievement is unlocked only on the step that reaches the top level.
        if (upgradeLevel == SkillSystem.MaxUpgradeLvL)
        {
            TelteVel.GamingPlatformManager.Achievements.UnlockAchievement("MAX_SKILL");
        }

        if (OnLevelUpgrade != null) OnLevelUpgrade(upgradeLevel);
    }
    public void ClearUpgradeEvent()
    {
        OnLevelUpgrade = null;
    }

    public void ForceSetUpgrade(int LvL)
    {
        // Sets the level without checking points or fame and without raising OnLevelUpgrade;
        // values above the maximum are ignored.
        if (LvL < SkillSystem.MaxUpgradeLvL + 1) upgradeLevel = LvL; 
    }

    public enum FloatToStringFormatOption
    {
        None, Percent, Multiplication
    }
    public virtual string GetDescription(bool inScreenGUI)
    {
        return PrepareDescription(inScreenGUI, FloatToStringFormatOption.Percent);
    }

    protected string PrepareDescription(bool inScreenGUI, FloatToStringFormatOption formatOption)
    {
        string Value = Localization.Get(LocalizationDescriptionKey);
        string[] valuesString = new string[SkillSystem.MaxUpgradeLvL];
        // Levels 1 to 3 fill valuesString[0..2]. Level 0 has no slot, so nothing is highlighted
        // while the skill is locked.
        for (int i = 1; i <= SkillSystem.MaxUpgradeLvL; i++)
        {
            switch (formatOption)
            {
                case FloatToStringFormatOption.None:
                    valuesString[i-1] = MainValues[i].ToString();
                    break;
                case FloatToStringFormatOption.Percent:
                    // With the Percent format, 0.25 is written as "25%"; the Multiplication format
                    // writes 2 as "2x".
                    valuesString[i-1] = string.Format("{0:0%}",MainValues[i]);
                    break;
                case FloatToStringFormatOption.Multiplication:
                    valuesString[i-1] = string.Format("{0:0x}", MainValues[i]);
                    break;
                default:
                    break;
            }

            // The current level's value is coloured green, and it is also underlined when drawn by
            // the in-screen GUI.
            if (i == upgradeLevel)
            {
                valuesString[i-1] = valuesString[i-1].FormatColor(RecipeDescriptions.RecipeDescription.Colors[RecipeDescriptions.TextColor.Green]);
                if (inScreenGUI) { valuesString[i-1] = valuesString[i-1].FormatUnderline(); }

            }
        }

        // MainValues of 0.1, 0.2 and 0.3 at levels 1 to 3 give "10%/20%/30%", which replaces the
        // {0} placeholder of the localized text.
        string sumValues = valuesString[0] + "/" + valuesString[1] + "/" + valuesString[2];
        Value = string.Format(Value, sumValues);
        return Value;
    }
}

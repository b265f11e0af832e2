/*
 * Base component for perks. It holds a perk's ID, its unlock state and its localization keys, and
 * raises OnPerkUnlock whenever that state is set to true. Unlock is the gameplay path and also
 * reports an achievement outside sandbox. ForceSetUnlock and the nested save cell restore the
 * state by ID through SkillSystem.
 */
using System;
using UnityEngine;
using TelteVel;

public abstract class BasicPerk : MonoBehaviour
{
    public int ID = -1;
    private bool isUnlock;
    public bool IsUnlock
    {
        get
        {
            return isUnlock;
        }
        // Only a true value raises OnPerkUnlock, and it does so on every such set, including
        // restores through ForceSetUnlock.
        private set
        {
            isUnlock = value;
            if (isUnlock && OnPerkUnlock != null)
                OnPerkUnlock();
        }
    }
    public bool RecommendedForNewbies;
    public bool EnabledInSandbox = true;
    public int MinimalLvL = -1;
    public Action OnPerkUnlock;
    [SerializeField]
    private string customLocalizationKey;

    public string LocalizationKey
    {
        get
        {
            // Without a custom key the full type name is used, namespace included, and the
            // description key appends _desc to it.
            if(string.IsNullOrEmpty(customLocalizationKey))
                return GetType().ToString() ;
            else
                return customLocalizationKey;
        }
    }
    public string LocalizationDescriptionKey
    {
        get
        {
            return LocalizationKey+"_desc";
        }
    }

    public Sprite Icon;
    /// <summary>
    /// This hides UnityEngine.Object.name only when accessed through a BasicPerk reference; through
    /// a Component or Object reference the engine object name is returned.
    /// </summary>
    public new string name
    {
        get
        {
            return Localization.Get(LocalizationKey);
        }
    }

    public void Unlock()
    {
        // A repeated call only logs, so neither the achievement nor OnPerkUnlock happens twice.
        if (IsUnlock)
        {
            Debug.LogError("Perk with ID: " + ID + " is already unlocked");
            return;
        }
        
        if (!SandboxManager.Me.IsSandBox)
        {
            GamingPlatformManager.Achievements.UnlockAchievement("PERK_BUY");
        }
        IsUnlock = true;
    }

    public void ForceSetUnlock(bool value)
    {
        IsUnlock = value;
    }


    public virtual BasicPerkSaveCell GetSaveCell()
    {
        // The base cell takes this perk's ID. OnSave and AfterLoad look up the perk by that ID.
        var saveCell = new BasicPerkSaveCell { ID = ID };
        return saveCell;
    }

    public virtual string GetDescription()
    {
        return Localization.Get(LocalizationDescriptionKey);
    }

    [Serializable]
    public class BasicPerkSaveCell
    {
        public int ID;
        public bool IsUnlock;

        public virtual void OnSave()
        {
            IsUnlock = SkillSystem.GetPerk(ID).IsUnlock;
        }
        public virtual void AfterLoad()
        {
            // Restoring through ForceSetUnlock skips the achievement but still raises OnPerkUnlock
            // for unlocked perks.
            SkillSystem.GetPerk(ID).ForceSetUnlock(IsUnlock);
        }
    }
}

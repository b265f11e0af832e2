/*
 * Gives a perk a daily use flag. Subclasses call PerkUsed when they run, and the game's next-day
 * event clears the flag again for unlocked perks. Each change raises an optional callback, and the
 * flag is stored in a dedicated save cell and restored from it.
 */
using System;
using UnityEngine;

public class OncePerDayPerk : BasicPerk
{
    #region Public delegates

    public Action OnPerkUsed;
    public Action OnPerkReset;

    #endregion Public delegates

    #region Public fields

    public bool WasUsed;

    #endregion Public fields

    #region Public methods

    public override BasicPerkSaveCell GetSaveCell()
    {
        return new OncePerDayPerkSaveCell
        {
            ID = this.ID,
                IsUnlock = this.IsUnlock,
                alredyUsedToday = this.WasUsed
        };
    }

    public virtual void Start()
    {
        // The daily reset is wired only once Start has run; the handler is not unsubscribed here.
        GameManager.Me.OnNextDay += ResetUsage;
    }

    #endregion Public methods

    #region Protected methods

    protected virtual void ResetUsage()
    {
        // A locked perk keeps its flag and raises no reset callback.
        if (IsUnlock == false)
        {
            return;
        }
        WasUsed = false;
        if (OnPerkReset != null)
        {
            OnPerkReset();
        }
    }

    protected void PerkUsed()
    {
        WasUsed = true;
        if (OnPerkUsed != null)
        {
            OnPerkUsed();
        }
    }

    #endregion Protected methods

    #region Public Classes

    [Serializable]
    public class OncePerDayPerkSaveCell : BasicPerk.BasicPerkSaveCell
    {
        #region Public fields

        public bool alredyUsedToday;

        #endregion Public fields

        #region Public methods

        public override void AfterLoad()
        {
            // Finds the live perk by its saved ID. If the ID is missing or the perk is not a
            // OncePerDayPerk, p is null; the resulting exception is caught and logged by
            // SkillSystemSave.
            OncePerDayPerk p = SkillSystem.GetPerk(ID) as OncePerDayPerk;
            p.ForceSetUnlock(IsUnlock);
            p.ForceSetWasUSed(alredyUsedToday);
        }

        public override void OnSave()
        {

        }

        #endregion Public methods
    }

    #endregion Public Classes

    public void ForceSetWasUSed(bool value)
    {
        // Only true is applied, through PerkUsed so that OnPerkUsed fires; false leaves the
        // current flag unchanged.
        if (true == value)
        {
            PerkUsed();
        }
    }
}

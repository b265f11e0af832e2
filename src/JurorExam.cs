/*
 * Event action for the juror exam. The player cooks a dish that must reach a star threshold to
 * earn the next fame level. Initialize picks the threshold, which a Contacts perk can override,
 * and draws a random juror hour. Update announces the juror time, then follows the assigned recipe
 * with a reminder, order info and a follow-up waiter message. When the recipe reaches ENDED,
 * EndAction scores the newest history entry: a pass raises fame into the next level, a fail sets
 * fame to a fraction of that level's minimum. Either way the fame change is written back into the
 * history entry.
 */
using UnityEngine;

public class JurorExam : BaseCsimEventAction
{
    public float F_MinStars;
    public float F_MinStarsWithPerkContacts;
    public string S_OneMinuteReminderEvent;
    public string S_DishOrderInfo;
    public string S_DishTimeInfo;
    public string S_DishReminder;
    public float JurorClockTime;
    
    [HideInInspector] public bool reminderShowed = false;
    [HideInInspector] public bool orderShowed = false;
    [HideInInspector] public bool timedShowed = false;
    [HideInInspector] public bool orderReminded = false;
    
    /// <summary>
    /// The constructor already reads PlayerStats.Me, so PlayerStats must exist before this action
    /// is created.
    /// </summary>
    public JurorExam()
    {
        PlayerStats.Me.jurorToAppear = false;
        needsRecipe = true;
    }

    private float JurorTimeOffset => JurorClockTime - TimeManager.Me.GetServeTimeStart();
    /// <summary>
    /// The hour offset is turned into seconds and scaled by the time acceleration. A juror hour of
    /// 14, a serve start of 12 and an acceleration of 60 give 2 / 60 * 3600 = 120.
    /// </summary>
    public float JurorOffsetInGameSeconds => JurorTimeOffset / TimeManager.Me.TimeAcceleration * 60 * 60;
    public override void Initialize(CsimEventAction cEvent)
    {
        base.Initialize(cEvent);
         // With the Contacts perk unlocked, the threshold comes from PerksConstants and the event
         // data value is ignored.
         if (SkillSystem.GetPerk<Contacts>().IsUnlock)
        {
            F_MinStars = PerksConstants.Me.MinStars;
        }
        else
        {
            F_MinStars = cEvent.GetFloatPropertyValue("F_MinStars");
        }
        S_DishOrderInfo = cEvent.GetStringPropertyValue("S_DishOrderInfo");
        S_DishTimeInfo = cEvent.GetStringPropertyValue("S_DishTimeInfo");
        S_OneMinuteReminderEvent = cEvent.GetStringPropertyValue("S_OneMinuteReminderEvent");
        S_DishReminder = cEvent.GetStringPropertyValue("S_DishReminder");
        initialized = true;
        RandomizeJurorTime();
    }

    void RandomizeJurorTime()
    {
        // The drawn hour is floored to a whole number, so the juror always arrives on the hour.
        JurorClockTime =  Mathf.FloorToInt(Random.Range(Constants.Me.JurorHourMin, Constants.Me.JurorHourMax));
    }
    
    public override void Update(float pTime)
    {
        if (!initialized)
            return;

        // On the first initialized tick the hours left are announced. With a JurorClockTime of 14
        // and an hour of 11, the message gets "3h".
        if (!this.timedShowed)
        {
            EventsManager.Me.CreateIntercomCustomEvent(S_DishTimeInfo, Intercom.Speaker.Manager,
                Intercom.Attitude.Neutral, new[] {(JurorClockTime - TimeManager.Me.Hour) + "h"});
            this.timedShowed = true;
        }

        if (this.assignedRecipe != null)
        {
            // The reminder fires when 60 or fewer seconds remain before the recipe's scheduled
            // time. On that tick the else branch is skipped, and it runs again from the next tick.
            if ((this.assignedRecipe.time - RecipesManager.Me.ServeTime) <= 60 && !this.reminderShowed)
            {
                EventsManager.Me.CreateIntercomCustomEvent(S_OneMinuteReminderEvent, Intercom.Speaker.Manager,
                    Intercom.Attitude.Neutral);
                this.reminderShowed = true;
            }
            else
            {
                if (this.assignedRecipe.started && this.assignedRecipe.recipe.timeStage == Recipe.RecipeTimeStage.STARTED && !this.orderShowed)
                {
                    // The threshold is sent halved, so an F_MinStars of 7 is shown as "3.5".
                    EventsManager.Me.CreateIntercomCustomEvent(S_DishOrderInfo, Intercom.Speaker.Waiter, Intercom.Attitude.Neutral, new []{ (this.F_MinStars / 2f).ToString()});
                    this.orderShowed = true;
                }
                
                // The follow-up message needs more than 60 seconds of cooking while still in the
                // STARTED stage.
                if (this.assignedRecipe.started && this.assignedRecipe.recipe.timeStage == Recipe.RecipeTimeStage.STARTED && this.assignedRecipe.recipe.currentTime > 60 && !this.orderReminded)
                {
                    EventsManager.Me.CreateIntercomCustomEvent(S_DishReminder, Intercom.Speaker.Waiter, Intercom.Attitude.Neutral);
                    this.orderReminded = true;
                }
                
                // This check does not require started to be true.
                if (this.assignedRecipe.recipe.timeStage == Recipe.RecipeTimeStage.ENDED)
                {
                    Debug.Log("RECIPE HAS BEEN GIVEN OUT");
                    EndAction();
                }
            }
            
        }

    }

    public override void EndAction()
    {
        // The newest history entry is taken as the exam dish. An empty recipesHistory throws here.
        var recipeHistory = PlayerStats.Me.recipesHistory[PlayerStats.Me.recipesHistory.Count - 1];
        var level = PlayerStats.Me.fameLevel + 1;
        var startFame = PlayerStats.Me.fame;
        if (recipeHistory.stars >= F_MinStars)
        {
            Debug.Log("CONGRATS YOU JUST EARNED A STAR");
            EventsManager.Me.CreateIntercomCustomEvent("EVENT_FAME_EXAM_SUCCESS", Intercom.Speaker.Manager,
                Intercom.Attitude.Neutral);
            var newFameLevel = Constants.Me.GetFameLevelInfo(level);
            int newFame = newFameLevel.minFame;
            // The bonus is based on the next level's minimum when fameInfos has an entry at level
            // + 1. With a minFame of 1000, a next minFame of 2000 and an add of 0.1, the new fame
            // is 1200. At the top level the bonus is based on the level's own minimum instead.
            if (Constants.Me.fameInfos.Count > level + 1)
            {
                newFame += Mathf.FloorToInt(Constants.Me.GetFameLevelInfo(level + 1).minFame * Constants.Me.JurorPassedNextLevelFameAdd);
            }
            else
            {
                newFame += Mathf.FloorToInt(newFame * Constants.Me.JurorPassedNextLevelFameAdd);
            }
            // The fame info returned by ChangeFame is then passed to ChangeFameLevel, so the level
            // follows the new fame value.
            var fi = PlayerStats.Me.ChangeFame(newFame - PlayerStats.Me.fame);
            PlayerStats.Me.ChangeFameLevel(fi, true);
        }
        else
        {
            
            // On a fail, fame is set to a fraction of the target level's minimum. With 1000 and
            // 0.9, fame becomes 900.
            int newFame = Mathf.FloorToInt(Constants.Me.GetFameLevelInfo(level).minFame * Constants.Me.JurorFailedLevelPercentage);
            PlayerStats.Me.ChangeFame(newFame - PlayerStats.Me.fame);
            EventsManager.Me.CreateIntercomCustomEvent("EVENT_FAME_EXAM_FAILED", Intercom.Speaker.Manager,
                Intercom.Attitude.Neutral);
        }

        // The delta is measured from the fame captured before scoring, so it records the full
        // change on either branch.
        recipeHistory.fameDelta = PlayerStats.Me.fame - startFame;
        recipeHistory.scoredByJuror = true;
        
        AchievementsManager.Me.ExecuteEvent(AchievementsManager.Action.DishInspector, null);

        IsFinished = true;
    }
}

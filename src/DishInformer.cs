/*
 * Event action that follows one assigned dish and sends waiter intercom messages as it moves
 * through its stages. Update posts the start message, a one-minute warning and an overtime
 * message, each guarded by its own flag so it appears once. When the recipe reaches ENDED,
 * EndAction reads the newest entry in the recipe history and picks a fail, refund or success
 * message. A recipe must be assigned through BaseCsimEvent.SetRecipe before anything is shown.
 */
using UnityEngine;

public class DishInformer: BaseCsimEventAction
{

    public string S_DishStart;
    public string S_DishOneMinue;
    public string S_DishSuccess;
    /// <summary>
    /// S_DishRefund is read from the event data in Initialize.
    /// </summary>
    public string S_DishRefund;
    public string S_DishFail;
    public string S_DishOvertime;
    
    bool reminderShowed = false;
    bool orderShowed = false;
    bool timedShowed = false;
    bool orderReminded = false;
    bool overtimeShowed = false;
    
    public override void Initialize(CsimEventAction cEvent)
    {
        base.Initialize(cEvent);
        S_DishStart = cEvent.GetStringPropertyValue("S_DishStart");
        S_DishOneMinue = cEvent.GetStringPropertyValue("S_DishOneMinue");
        S_DishSuccess = cEvent.GetStringPropertyValue("S_DishSuccess");
        S_DishRefund = cEvent.GetStringPropertyValue("S_DishRefund");
        S_DishFail = cEvent.GetStringPropertyValue("S_DishFail");
        S_DishOvertime = cEvent.GetStringPropertyValue("S_DishOvertime");
        // Setting needsRecipe makes the owning event forward its recipe here and count this action
        // in RequiresRecipe.
        needsRecipe = true;
        initialized = true;
    }

    public override void Update(float pTime)
    {
        if (!initialized)
            return;

        // Until a recipe is assigned, Update does nothing and the action never finishes.
        if (this.assignedRecipe != null)
        {
           if (this.assignedRecipe.started && this.assignedRecipe.recipe.timeStage == Recipe.RecipeTimeStage.STARTED && !this.orderShowed)
           {
               EventsManager.Me.CreateIntercomCustomEvent(S_DishStart, Intercom.Speaker.Waiter,
                   Intercom.Attitude.Neutral);
               this.orderShowed = true;
           }
           
           // This warning does not check the time stage. With an estimatedTime of 300 and a
           // currentTime of 245, 55 seconds remain, which is below 60, so the warning fires.
           if (this.assignedRecipe.started && this.assignedRecipe.recipe.estimatedTime - this.assignedRecipe.recipe.currentTime < 60 && !this.orderReminded)
           {
               EventsManager.Me.CreateIntercomCustomEvent(S_DishOneMinue, Intercom.Speaker.Waiter,
                   Intercom.Attitude.Negative);
               this.orderReminded = true;
           }
           
           if (this.assignedRecipe.started && this.assignedRecipe.recipe.timeStage == Recipe.RecipeTimeStage.OVERTIME && !this.overtimeShowed)
           {
               EventsManager.Me.CreateIntercomCustomEvent(S_DishOvertime, Intercom.Speaker.Waiter,
                   Intercom.Attitude.Negative);
               this.overtimeShowed = true;
           }
           
           // Unlike the checks above, this one does not require started to be true.
           if (this.assignedRecipe.recipe.timeStage == Recipe.RecipeTimeStage.ENDED)
           {
               
               EndAction();
           }
        }
    }

    public override void EndAction()
    {
        // This assumes the newest history entry belongs to this dish. An empty recipesHistory
        // makes the index -1 and throws ArgumentOutOfRangeException.
        var recipeHistory = PlayerStats.Me.recipesHistory[PlayerStats.Me.recipesHistory.Count - 1];

        // Failure is checked first, so a failed dish never gets the refund message. A dish whose
        // stars are at or below DishRefundLevel gets the refund message even when no refund was
        // flagged.
        if (recipeHistory.failed)
        {
            EventsManager.Me.CreateIntercomCustomEvent(S_DishFail, Intercom.Speaker.Waiter,
                Intercom.Attitude.Negative);
        }
        else if(recipeHistory.refundNeeded || recipeHistory.stars <= Constants.Me.DishRefundLevel)
        {
            EventsManager.Me.CreateIntercomCustomEvent(S_DishRefund, Intercom.Speaker.Waiter,
                Intercom.Attitude.Negative);
        }
        else 
        {
            EventsManager.Me.CreateIntercomCustomEvent(S_DishSuccess, Intercom.Speaker.Waiter,
                Intercom.Attitude.Positive);
            // Experience is flagged only on the success branch.
            // BaseCsimEvent.ShouldGrantExperience reads this flag.
            grantExperience = true;
        }
        
        base.EndAction();
    }

}

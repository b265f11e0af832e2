/*
 * Analytics event for an order brought out at the checkout stand. Initialize needs an EventData
 * and reads the recipe id, stars, fame and experience deltas, time, taste, realization and final
 * scores from its RecipeHistory, plus the game version. Each value is keyed for both services.
 * Send forwards the record to the base dispatcher, and the parameterless Initialize throws.
 */
using System;

public class OrderInfoEvent : AnalyticsEvent, IAnalyticsEvent
{
    AnalyticsEventData eventData;

    public void Initialize()
    {
        throw new NotSupportedException("OrderInfoEvent requires event data");
    }

    public void Initialize(object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        // A payload of the wrong type becomes null here and throws InvalidCastException.
        var eventData = value as EventData;

        if (eventData == null)
        {
            throw new InvalidCastException("Incorrect cast type");
        }

        this.eventData = new AnalyticsEventData
        {
            AnalyticsKey = "OrderInfoEvent",
            DeltaDNAKey = "orderInfoEvent",
            Data = new System.Collections.Generic.Dictionary<string[], object[]>
                {
                    {new string[]{"recipe_id", "recipeId"}, new object[]{eventData.RecipeHistory.ID}},
                    {new string[]{"recipe_stars", "recipeStars"}, new object[]{eventData.RecipeHistory.stars}},
                    {new string[]{"recipe_fame", "recipeFame"}, new object[]{eventData.RecipeHistory.fameDelta}},
                    {new string[]{"recipe_experience", "recipeExperience"}, new object[]{eventData.RecipeHistory.expDelta}},
                    {new string[]{"recipe_time", "recipeTime"}, new object[]{eventData.RecipeHistory.time}},
                    {new string[]{"recipe_taste_score", "recipeTasteScore"}, new object[]{eventData.RecipeHistory.tasteScore}},
                    {new string[]{"recipe_realization_score", "recipeRealizationScore"}, new object[]{eventData.RecipeHistory.realizationScore}},
                    {new string[]{"recipe_final_score", "recipeFinalScore"}, new object[]{eventData.RecipeHistory.finalScore}},
                    {new string[]{"game_version", "gameVersion"}, new object[] { VersionCheck.Version }}
                }
        };
    }

    public void Send(AnalyticsEventType analyticsEventType = AnalyticsEventType.All, Action callback = null)
    {
        SendEvent(eventData, analyticsEventType, callback);
    }

    internal class EventData
    {
        public RecipeHistory RecipeHistory { internal get; set; }

        public PlayerStats PlayerStats { internal get; set; }
    }
}

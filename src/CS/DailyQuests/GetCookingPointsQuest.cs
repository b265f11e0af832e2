namespace CS.DailyQuests
{

    /// <summary>
    /// Represents quest of getting some cooking points during the day
    /// </summary>
    public class GetCookingPointsQuest : BaseDailyQuest
    {
        /// <summary>
        /// Amount of cooking points with whom quest should be completed
        /// </summary>
        public float CookingPointsTogain;

        public override bool CheckIfCompleted()
        {
            // The OR-assignment keeps the quest completed once reached, even if points later drop.
            Completed |= PlayerStats.Me.DailyCP >= CookingPointsTogain;

            return base.CheckIfCompleted();
        }

        /// <summary>
        /// Get description returning formatted quest desrciption
        /// </summary>
        /// <returns>Formatted quest desciption string</returns>
        public override string GetDescription()
        {
            // The description template must contain a {0} placeholder for the required points.
            return string.Format(base.GetDescription(), CookingPointsTogain);
        }

        /// <summary>
        /// Method initializing class fields with data from the DailyQuest - needs to be called after construction of BaseDailyQuest object
        /// </summary>
        /// <param name="dailyQuestData">Quest data object</param>
        public override void Initialize(DailyQuest dailyQuestData)
        {
            base.Initialize(dailyQuestData);
            // Reads FloatParams[0]; the quest data must hold at least one float parameter.
            CookingPointsTogain = dailyQuestData.FloatParams[0];
        }

    }
}

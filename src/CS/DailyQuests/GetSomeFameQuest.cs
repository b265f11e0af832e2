namespace CS.DailyQuests
{
    /// <summary>
    /// Quest defining whenther player needs to get some fame during the day
    /// </summary>
    public class GetSomeFameQuest : BaseDailyQuest
    {

        public override bool CheckIfCompleted()
        {
            // Only a positive daily fame total counts; zero does not.
            Completed |= PlayerStats.Me.DailyFame > 0;

            return base.CheckIfCompleted();
        }
    }

}

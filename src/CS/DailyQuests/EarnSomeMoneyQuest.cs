using System.Linq;

namespace CS.DailyQuests
{

    /// <summary>
    /// Quest defining whenther player needs to earn some money (whatever money it is)
    /// </summary>
    public class EarnSomeMoneyQuest : BaseDailyQuest
    {

        public override bool CheckIfCompleted()
        {
            // Sums every daily cash entry, so gains and losses net out; a total of exactly zero
            // does not complete.
            Completed |= PlayerStats.Me.DailyCash.Sum(d => d.Value) > 0;

            return base.CheckIfCompleted();
        }

    }
}

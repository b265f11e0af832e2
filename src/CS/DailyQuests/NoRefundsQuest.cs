using UnityEngine;

namespace CS.DailyQuests
{
    /// <summary>
    /// Represents quest of no refunding during whole day
    /// </summary>
    public class NoRefundsQuest : InverseCompletionDailyQuest
    {

        public NoRefundsQuest() { }

        public override void StartQuest()
        {
            // Subscribes before base.StartQuest, which resets the quest to its completed-on-start
            // state.
            GUIKitchen.Me.finalWindow.OnRefund += FailRefund;
            base.StartQuest();
        }

        /// <summary>
        /// Method quest to failed state on refund
        /// </summary>
        private void FailRefund()
        {
            // Here true marks failure, and the handler unsubscribes after the first refund.
            Completed = true;
            GUIKitchen.Me.finalWindow.OnRefund -= FailRefund;
        }
    }
}

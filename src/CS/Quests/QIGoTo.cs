using UnityEngine;

namespace CS.Quests
{
	/// <summary>
	/// Quest task whose completion is decided by CSQCGoTo; this class only shows it.
	/// </summary>
	public class QIGoTo : QuestItem
	{
		// Called by QC on setup
		public void Init(CSQCGoTo condition)
		{
			// Subscribes directly to the condition; nothing here ever removes the subscription.
			condition.OnFinish += Finish;
			Init();
		}

		protected override void ReloadDescription(string lang)
		{
			string complete = Done ? CompleteState(1, 1) : string.Empty;
			string description = Localization.Get("quest_go_to") + complete;
			base.ReloadDescription(description);
		}

		/// <summary>
		/// Called by <see cref="CSQCGoTo"/>
		/// </summary>
		public void Finish()
		{
			UpdateQuest(1);
		}
	}
}

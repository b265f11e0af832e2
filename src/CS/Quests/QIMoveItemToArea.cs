using UnityEngine;

namespace CS.Quests
{
	/// <summary>
	/// Quest task finished by CSQCObjectInArea once the object is inside the area.
	/// </summary>
	public class QIMoveItemToArea : QuestItem
	{
		// Called by QC on setup
		public void Init(CSQCObjectInArea condition)
		{
			condition.OnFinish += Finish;
			Init();
		}

		protected override void ReloadDescription(string lang)
		{
			string complete = Done ? CompleteState(1, 1) : string.Empty;
			string description = Localization.Get("quest_move_item") + complete;
			base.ReloadDescription(description);
		}

		/// <summary>
		/// Called by <see cref="CSQCObjectInArea"/>
		/// </summary>
		public void Finish()
		{
			UpdateQuest(1);
		}
	}
}

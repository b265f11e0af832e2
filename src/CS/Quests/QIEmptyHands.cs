/*
 * Reports one unit to UpdateQuest for every ActionsManager.OnDrop event while registered. The
 * description is the localized text for the stored questId.
 */
using UnityEngine;

namespace CS.Quests
{
	public class QIEmptyHands : QuestItem
	{
		[SerializeField] [ReadOnly] private string questId;

		protected override void ReloadDescription(string lang)
		{
			// Until Done the text has no completion mark; once Done it shows CompleteState(1, 1).
			string complete = Done ? CompleteState(1, 1) : string.Empty;
			string description = Localization.Get(questId) + complete;
			base.ReloadDescription(description);
		}

		protected override void RegisterObject()
		{
			base.RegisterObject();
			ActionsManager.OnDrop += OnDrop;
		}

		protected override void UnregisterObject()
		{
			base.UnregisterObject();
			ActionsManager.OnDrop -= OnDrop;
		}

		// Called by QC on setup
		public void Init(string questId)
		{
			this.questId = questId;
			Init();
		}

		private void OnDrop()
		{
			UpdateQuest(1);
		}
	}
}

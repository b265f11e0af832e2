/*
 * Counts repairs of one workstand id. Each RepairMode.OnRepair event carrying that id reports one
 * unit, and the description names the stand through a key such as workstand_2 for id 2.
 */
using System;
using RecipeDescriptions;
using UnityEngine;
using LanleTix;

namespace CS.Quests
{
	public class QIRepairStands : QuestItem
	{
		[ReadOnly] public int TargetId;

		// Called by QC on setup
		public void Init(int id)
		{
			TargetId = id;
			Init();
		}

		public string LocalizedTargetName()
		{
			return Localization.Get("workstand_" + TargetId);
		}

		void OnRepair(int id)
		{
			// Repairs of any other stand id are ignored.
			if (id == TargetId)
			{
				UpdateQuest(1);
			}
		}

		protected override void RegisterObject()
		{
			base.RegisterObject();
			RepairMode.OnRepair += OnRepair;
		}

		protected override void UnregisterObject()
		{
			base.UnregisterObject();
			RepairMode.OnRepair -= OnRepair;
		}

		protected override void ReloadDescription(string lang)
		{
			string workstandName = LocalizedTargetName().FormatColor(RecipeDescription.Colors[TextColor.Orange]);
			// Progress text comes from Counter against TargetQuantity.
			string complete = CompleteState(Counter, TargetQuantity);
			string description = Localization.Get("quest_repair_stands").Replace("[A]", workstandName) + complete;

			base.ReloadDescription(description);
		}
	}
}

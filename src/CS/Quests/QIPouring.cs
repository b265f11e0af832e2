/*
 * Holds a pouring goal: the product id, the fluid key and the fluid mass set by Init. The
 * description shows the localized fluid name and the formatted mass, both in orange, plus a
 * completion mark once Done.
 */
using RecipeDescriptions;
using UnityEngine;
using LanleTix;

namespace CS.Quests
{
	public class QIPouring : QuestItem
	{
		[SerializeField] [ReadOnly] private string productId;
		[SerializeField] [ReadOnly] private string fluidId;
		[SerializeField] [ReadOnly] private float fluidMass;

		// Called by QC on setup
		public void Init(string product, string fluid, float mass)
		{
			productId = product;
			fluidId = fluid;
			fluidMass = mass;
			Init();
		}


		string LocalizedTargetName()
		{
			return Localization.Get(fluidId);
		}

		protected override void ReloadDescription(string lang)
		{
			string fluidName = LocalizedTargetName().FormatColor(RecipeDescription.Colors[TextColor.Orange]);
			string mass = PresentationUtils.GetProductCountString(fluidMass, true, false).FormatColor(RecipeDescription.Colors[TextColor.Orange]);
			string complete = Done ? CompleteState(1, 1) : string.Empty;

			// [A] becomes the fluid name and [B] the mass in parentheses.
			string description = Localization.Get("quest_pour").Replace("[A]", fluidName).Replace("[B]", "(" + mass + ")") + complete;

			base.ReloadDescription(description);
		}
	}
}

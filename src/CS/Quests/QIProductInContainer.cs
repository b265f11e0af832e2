/*
 * Holds a goal of putting a product into a container. Init keeps the raw product id for the
 * ProductsManager lookup and builds localization keys; for example, container 3 and product 7 give
 * container_3 and product_7.
 */
using RecipeDescriptions;
using UnityEngine;
using LanleTix;

namespace CS.Quests
{
	public class QIProductInContainer : QuestItem
	{
		[SerializeField] [ReadOnly] private string productId;
		[SerializeField] [ReadOnly] private string containerId;
		private int pId;
		private int cId;
		[SerializeField] [ReadOnly] private float productMass;

		// Called by QC on setup
		public void Init(int containerId, int productId, float productMass)
		{
			pId = productId;
			cId = containerId;
			this.containerId = "container_" + containerId;
			this.productId = "product_" + productId;
			this.productMass = productMass;
			Init();
		}
		
		protected override void ReloadDescription(string lang)
		{
			string product = Localization.Get(productId).FormatColor(RecipeDescription.Colors[TextColor.Orange]);
			string container = Localization.Get(containerId).FormatColor(RecipeDescription.Colors[TextColor.Orange]);
			// The amount text comes from the product group looked up by the raw id, together with
			// the required mass.
			string productCount = PresentationUtils.GetProductCountString(LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(pId), productMass);
			string complete = Done ? CompleteState(1, 1) : string.Empty;

			// [A] is the product name, [B] the amount in parentheses and [C] the container name,
			// followed by the completion mark once Done.
			string description = Localization.Get("quest_add_product_to_container").Replace("[A]", product).Replace("[B]", "(" + productCount + ")").Replace("[C]", container) + complete;

			base.ReloadDescription(description);
		}
	}
}

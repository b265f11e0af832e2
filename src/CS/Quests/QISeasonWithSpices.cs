/*
 * Builds the localized description of a quest item that asks for a spice to be added, with the
 * spice name and mass shown in orange, and appends a completion tag once the item is done.
 */
using UnityEngine;

using RecipeDescriptions;

using LanleTix;

namespace CS.Quests {
  public class QISeasonWithSpices : QuestItem {
    [SerializeField] [ReadOnly] private string productId;
    [SerializeField] [ReadOnly] private string spiceId;
    [SerializeField] [ReadOnly] private float spiceMass;

    /// <summary>
    /// Stores the values before calling the base Init, which runs the first description build one
    /// frame later, after these fields are set.
    /// </summary>
    public void Init(string product, string spice, float mass) {
      productId = product;
      spiceId = spice;
      spiceMass = mass;
      Init();
    }

    private string LocalizedTargetName() {
      return Localization.Get(spiceId);
    }

    protected override void ReloadDescription(string lang) {
      var ingredientName = LocalizedTargetName().FormatColor(RecipeDescription.Colors[TextColor.Orange]);
      var ingredientMass = PresentationUtils.GetProductCountString(spiceMass, false, true, string.Empty).FormatColor(RecipeDescription.Colors[TextColor.Orange]);
      var completeState = Done ? CompleteState() : string.Empty;

      // "[A]" becomes the spice name and "[B]" the formatted mass inside parentheses.
      var description = Localization.Get("quest_season").Replace("[A]", ingredientName).Replace("[B]", "(" + ingredientMass + ")") + completeState;
      base.ReloadDescription(description);
    }
  }
}

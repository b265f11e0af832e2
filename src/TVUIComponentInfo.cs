using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One component row of the TV recipe panel: its name and what the dish needs for it.
/// </summary>
public class TVUIComponentInfo : MonoBehaviour
{
    [SerializeField] private Text title;
    [SerializeField] private Text description;

    /// <summary>
    /// Builds the row from the recipe's own component data. Each quality requirement gives one
    /// tip; the modified tips are those of an order whose modifiers change component qualities
    /// (empty otherwise).
    /// </summary>
    public void SetData(DishComponent component, out List<string> normalQualityTips, out List<string> modifiedQualityTips)
    {
        normalQualityTips = new List<string>();
        modifiedQualityTips = new List<string>();

        SetTitle(Localization.Get("component_" + component.ID));

        foreach (DishComponentQualityRequirements requirement in component.qualityRequirements)
        {
            normalQualityTips.Add(Tip(requirement));
        }

        bool modified = component.recipe != null && component.recipe.recipeModifiers != null && component.recipe.recipeModifiers.modifyComponentsQualities;
        if (modified)
        {
            modifiedQualityTips.AddRange(normalQualityTips);
        }

        SetDescription(string.Join("\n", normalQualityTips.ToArray()));
    }

    /// <summary>
    /// Builds the row from a hand-written description: the localized text of the given key.
    /// </summary>
    public void SetData(string descriptionID)
    {
        SetTitle(string.Empty);
        SetDescription(Localization.Get(descriptionID));
    }

    /// <summary>
    /// Product name, then its cooking goals (a table row each) and serving temperature when those are scored.
    /// </summary>
    private static string Tip(DishComponentQualityRequirements requirement)
    {
        StringBuilder tip = new StringBuilder(Localization.Get("product_" + requirement.productID));
        if (requirement.technical && requirement.cookingType != null)
        {
            foreach (GoodnessTypeValue cooking in requirement.cookingType)
            {
                tip.Append(", ").Append(Localization.Get("cooking_" + cooking.goodnesType));
            }
        }
        if (requirement.temperature)
        {
            tip.Append(", ").Append(Mathf.RoundToInt(requirement.goodTemperature)).Append("\u00b0C");
        }
        return tip.ToString();
    }

    private void SetTitle(string text)
    {
        if (title != null)
        {
            title.text = text;
            title.gameObject.SetActive(!string.IsNullOrEmpty(text));
        }
    }

    private void SetDescription(string text)
    {
        if (description != null)
        {
            description.text = text;
        }
    }
}

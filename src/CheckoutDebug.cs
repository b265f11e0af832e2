/*
 * Shows a debug breakdown of a recipe's scoring in a Unity UI text view. SetAllInformation stores
 * the recipe and fills the component dropdown with one entry per dish component, plus a trailing
 * final-score entry, then calls ChangeDishComponent. Picking a component runs getDCInfo, which
 * rebuilds the static DebugToSet list of five text pages; ChangeQualityType then shows the page
 * that the quality dropdown selects. Picking the trailing entry shows recipe-level totals instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheckoutDebug : MonoBehaviour
{
    public GameObject DebugWindow;
    public GameObject TextPrefab;
    public GameObject TextParent;
    public Dropdown dishcomponentDropdown;
    public Dropdown qualityScoreDropdown;
    public Text textObject;
    public ScrollRect scrollRect;
    /// <summary>
    /// OnDisable destroys everything in this list and then replaces it with a new empty list.
    /// </summary>
    private List<GameObject> createdObjects = new List<GameObject>();
    /// <summary>
    /// Kept in the same order as the component dropdown's options, so a dropdown value below Count
    /// addresses a component and the value equal to Count is the final-score entry.
    /// </summary>
    private List<DishComponent> components = new List<DishComponent>();
    private Recipe _recipe;

    private int currentDC = 0;

    /// <summary>
    /// Scrolls the view back to the top, since a verticalNormalizedPosition of 1 is the top. It
    /// then shows either the selected component's pages or the recipe totals. Example: with three
    /// components, values 0 to 2 load a component and value 3 is the final-score entry.
    /// </summary>
    public void ChangeDishComponent()
    {
        currentDC = dishcomponentDropdown.value;
        scrollRect.verticalNormalizedPosition = 1f;
        if (currentDC < components.Count)
        {
            getDCInfo(components[currentDC]);
            ChangeQualityType();
        }
        else
        {
                // Only the final-score option reaches this branch. It reads the scores straight
                // from _recipe, so SetAllInformation must have run first.
                var rawSummary =
                $"Taste SCORE: {_recipe.QualityScore}" +
                $"\nUnwanted products penalty : {_recipe.QuantityPenalty}" +
                $"\nRealization SCORE: {_recipe.RealizationScore}" +
                $"\nOverall SCORE: {_recipe.Score}" +
                $"\n";

            textObject.text = rawSummary;
        }


    }

    /// <summary>
    /// Shows the DebugToSet page at the quality dropdown's index, and does nothing while the
    /// final-score entry is selected. Valid indices are 0 to 4, because getDCInfo adds exactly five
    /// pages.
    /// </summary>
    public void ChangeQualityType()
    {
        scrollRect.verticalNormalizedPosition = 1f;
        if (currentDC < components.Count)
        {
            textObject.text = DebugToSet[qualityScoreDropdown.value];
        }
    }

    /// <summary>
    /// Passing false for clearComponents keeps the previous components and options and appends the
    /// new recipe's after them. Every call adds another final-score option after its components.
    /// </summary>
    public void SetAllInformation(Recipe recipe, bool clearComponents = true)
    {
        _recipe = recipe;

        if (clearComponents)
        {
            components.Clear();
            DebugToSet.Clear();
            dishcomponentDropdown.ClearOptions();
        }

        foreach (var dc in recipe.dishComponents)
        {
            components.Add(dc);

            var option = new Dropdown.OptionData();
            option.text = recipe.ID.ToString() + " : " + dc.ID.ToString();

            dishcomponentDropdown.options.Add(option);

        }
        var finalScore = new Dropdown.OptionData();

        finalScore.text = "FinalScore: ";
        dishcomponentDropdown.options.Add(finalScore);

        // Refreshes the text for the dropdown's current value, so the view matches the new data at
        // once.
        ChangeDishComponent();

    }

    /// <summary>
    /// Static, so every CheckoutDebug instance shares and overwrites the same pages. The order is:
    /// 0 overview and parts, 1 thermal log, 2 taste log, 3 technical log, 4 temperature log. This
    /// order is what the quality dropdown's indices select.
    /// </summary>
    public static List<string> DebugToSet = new List<string>();

    public void getDCInfo(DishComponent dc)
    {
        DebugToSet.Clear();
        string textToSet = string.Empty;

        textToSet += $" <color=green>Actual component ID:</color> {dc.ID}";
        textToSet += $" \nComponent Score Weight: {dc.componentQualityWeight}";
        textToSet += ($"\n\n  <color=red>Score:</color>\n");
        ComponentDetailedScore scoreDetailedStats;
        // Quality modifiers apply only when the recipe has a modifiers object with
        // modifyComponentsQualities set. A null modifiers object counts as false.
        textToSet += $" Total Quality Score: {dc.GetQualityScore(out scoreDetailedStats , _recipe.recipeModifiers != null ? _recipe.recipeModifiers.modifyComponentsQualities : false)}";


        var rawSummary =
            $" \nTaste score: {dc.FinalTasteScore}" +
            $"\nThermal score: {dc.FinalThermalScore}" +
            $"\nTechnical score: {dc.FinalTechnicalScore}" +
            $"\nTemperature score: {dc.FinalTemperatureScore}";

        textToSet += rawSummary;

        var weights =
            $"\n\nQualityScoreWeights: " +
            $"\nTaste - {dc.tasteScoreWeight}" +
            $"\nThermal - {dc.thermalScoreWeight}" +
            $"\nTechnical - {dc.technicalScoreWeight}" +
            $"\nTemperature - {dc.temperatureScoreWeight}";

        textToSet += weights;


        textToSet += "\n___________________________________________________________________________________";


        textToSet += ("\n\n  Parts: \n");

        // For each required product, lists the owners whose ID matches and the fluids whose
        // productID matches. When neither matches, it writes a red "Product not found" line,
        // localized through the "product_" key instead.
        foreach (var element in dc.qualityRequirements)
        {

            bool productFound = false;

            var dcselected = dc.currentOwners.FindAll(x => x.ID == element.productID);

            foreach (var currentOwner in dcselected)
            {
                productFound = true;
                textToSet += ($"    -{Localization.Get(currentOwner)}");
                textToSet += ($"     with: ");
                textToSet += ($"      Quantity: {currentOwner.Quantity}\n");
                textToSet += ($"      Temperature: {currentOwner.Temperature}\n");
                textToSet += ($"      Temperature Level: {currentOwner.TemperatureRange}\n\n");
            }

            var dcSelectedFluids = dc.ownerFluids.FindAll(x => x.productID == element.productID);

            foreach (ProductPartStats flData in dcSelectedFluids)
            {
                productFound = true;
                textToSet += ($"    -{Localization.Get(flData)}");
                textToSet += ($"     with: ");
                textToSet += ($"      Quantity: {flData.quantity}\n");
                // Each fluid line shows the temperature of the recipe's final container fluids
                // rather than a value per fluid.
                textToSet += ($"      Temperature: {dc.recipe.finalContainer.FluidsTemperature} \n");
            }

            if (productFound)
            {
                continue;
            }

            textToSet += $"    -Product not found: <color=red>{ Localization.Get("product_" + element.productID)} </color>";
        }
        DebugToSet.Add(textToSet);

        textToSet = string.Empty;

        textToSet += $"   <color=brown>Thermal - {dc.FinalThermalScore}</color>";
        textToSet += dc.ThermalLog;

        DebugToSet.Add(textToSet);

        textToSet = string.Empty;

        textToSet += $"   <color=brown>Taste - {dc.FinalTasteScore} </color>";
        textToSet += dc.TasteLog;

        DebugToSet.Add(textToSet);

        textToSet = string.Empty;

        textToSet += $"   <color=brown>Technical - {dc.FinalTechnicalScore}</color>\n";
        textToSet += dc.TechnicalLog;

        DebugToSet.Add(textToSet);

        textToSet = string.Empty;

        textToSet += $"   <color=brown>Temperature - {dc.FinalTemperatureScore}</color>\n\n";
        textToSet += dc.TemperatureLog;
        DebugToSet.Add(textToSet);

    }

    /// <summary>
    /// Only hides the debug window and sets no text.
    /// </summary>
    public void SetText()
    {
        DebugWindow.SetActive(false);
    }

    /// <summary>
    /// Destroys every object tracked in createdObjects and starts a fresh list.
    /// </summary>
    void OnDisable()
    {
        foreach (var obj in createdObjects)
        {
            Destroy(obj);
        }
        createdObjects = new List<GameObject>();
    }


}

/// <summary>
/// Holds the worst component in each score category plus the unwanted product IDs;
/// Recipe.QualityScore fills it once.
/// </summary>
public class RecipeMistakesData
{
    public ComponentDetailedScore worstTasteComponent;
    public ComponentDetailedScore worstTechnicalComponent;
    public ComponentDetailedScore worstTemperatureComponent;
    public int[] unwantedProductsIDs;
}

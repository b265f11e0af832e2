/// <summary>
/// Kind of utensil; TypeIconsBank keeps its icons in this order.
/// </summary>
public enum UtensilCategory
{
    Slicing,
    Frying,
    Baking,
    Grill,
    Plate,
    Other
}

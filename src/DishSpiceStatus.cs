/// <summary>
/// Spice verdict of a dish component; the value indexes DishComponent.spiceFuckups.
/// </summary>
public enum DishSpiceStatus
{
    bland,
    semiBland,
    perfectspicy,
    toospicy,
    overspicy,
    normal
}

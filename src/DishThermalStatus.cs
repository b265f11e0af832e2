/// <summary>
/// Thermal verdict of a dish component; the value indexes DishComponent.thermalGoodnessFuckups.
/// </summary>
public enum DishThermalStatus
{
    raw,
    semiRaw,
    perfectthermal,
    toomuch,
    overmuch,
    normal
}

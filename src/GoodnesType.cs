/// <summary>
/// Ways a product is cooked. ThermalGoodness averages over every member, so the count matters.
/// </summary>
public enum GoodnesType
{
    THERMAL,
    ThermalBaking,
    ThermalFrying,
    ThermalGrilled,
    ThermalDeepFrying,
    ThermalBoiling,
    ThermalMicrowave
}

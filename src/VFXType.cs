/// <summary>
/// Visual effects that have a quality-dependent controller.
/// </summary>
public enum VFXType
{
    FireMovable,
    FireFloor,
    GrillWarmAir,
    HotPlateWarmAir,
    WaterSink,
    Soap,
    PourWater
}

/// <summary>
/// Effects quality a VFX controller belongs to. The value is compared with the preset's Effects
/// level; Universal controllers are used at every level.
/// </summary>
public enum QualityVFX
{
    Custom = 0,
    Full = 1,
    FullPainting = 2,
    Universal = 3
}

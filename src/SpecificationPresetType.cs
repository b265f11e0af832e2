/// <summary>
/// Hardware part a specification preset describes.
/// </summary>
public enum SpecificationPresetType
{
    GPU,
    CPU
}

/// <summary>
/// A device whose blades cut what touches them while it mixes.
/// </summary>
public interface IProductPartMixer
{
    bool MixActive { get; }
}

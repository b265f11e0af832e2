/// <summary>
/// An object that plays its own sound when used.
/// </summary>
public interface SoundGenerator
{
    void PlaySound();
}

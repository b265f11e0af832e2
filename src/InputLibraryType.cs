/// <summary>
/// Which devices an input query listens to.
/// </summary>
public enum InputLibraryType
{
    BOTH,
    KEYBOARD,
    JOYSTICK
}

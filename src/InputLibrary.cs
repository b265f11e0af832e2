/// <summary>
/// Input device family the icons and readings follow. GUISettings casts the joystick setting
/// (JoystickType) straight to this, so both share numbering; KEYBOARD is the start value.
/// </summary>
public enum InputLibrary
{
    KEYBOARD = 0,
    X360 = 1,
    XONE = 2,
    PS4 = 3,
    PC = 4
}

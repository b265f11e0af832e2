/// <summary>
/// Joystick setting stored in PlayerPrefs ("inputLibrary"). 0 keeps the detected library; other
/// values are cast to InputLibrary, so GAMEPAD (an XInput pad) matches InputLibrary.X360.
/// </summary>
public enum JoystickType
{
    AUTO = 0,
    GAMEPAD = 1
}

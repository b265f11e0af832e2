/// <summary>
/// How a switch reports changes: by value or by mode.
/// </summary>
public enum SwitchType
{
    VALUE,
    MODE
}

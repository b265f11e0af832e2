/// <summary>
/// How a switch is used, for the cursor shown over it; the default (Toggle) shows a toggle switch.
/// </summary>
public enum SwitchUsage
{
    Toggle = 0,
    Press,
    Switch
}

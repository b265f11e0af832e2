/// <summary>
/// How the input library is chosen: any device, XInput pads only, or detected from the pad's name.
/// </summary>
public enum DetectInputLibrary
{
    Both,
    XInput_Only,
    MANUAL
}

/// <summary>
/// Switch mode of a door: 0 (off) is closed, 1 is open.
/// </summary>
public enum DoorMode
{
    CLOSED = 0,
    OPEN = 1
}

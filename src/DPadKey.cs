/// <summary>
/// Directions of the pad's d-pad.
/// </summary>
public enum DPadKey
{
    Left,
    Right,
    Down,
    Up
}

/// <summary>
/// Gravity in the kitchen.
/// </summary>
public enum GravityState
{
    Normal,
    NoGravity
}

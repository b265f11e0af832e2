/// <summary>
/// Marks a stand that takes over the input while it is the locked stand, so clicks in the kitchen
/// are ignored.
/// </summary>
public interface IInputLocking
{
}

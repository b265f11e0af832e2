/// <summary>
/// Marks movables that are meant to be held and worked with in the hand.
/// </summary>
public interface IHandable
{
}

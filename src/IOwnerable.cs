/// <summary>
/// An object that belongs to a stand (the work stand or the player it lies on).
/// </summary>
public interface IOwnerable
{
    Stand Owner { get; set; }
}

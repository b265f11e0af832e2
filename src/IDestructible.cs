/// <summary>
/// A kitchen fixture that an explosion can destroy at once.
/// </summary>
public interface IDestructible
{
    void Destruct();
}

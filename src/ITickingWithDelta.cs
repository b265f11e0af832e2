/// <summary>
/// An object advanced by its owner with the time passed since the last tick.
/// </summary>
public interface ITickingWithDelta
{
    void Tick(float dt);
}

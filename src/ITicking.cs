/// <summary>
/// An object TickTock advances once per tick instead of it having its own Update.
/// </summary>
public interface ITicking
{
    void Tick();
}

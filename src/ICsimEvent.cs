/// <summary>
/// An action of a restaurant event: set up from its asset entry, updated with time until it ends.
/// </summary>
public interface ICsimEvent
{
    void Initialize(CsimEventAction cEvent);

    void Update(float pTime);

    void EndAction();
}

using LanleTix;

/// <summary>
/// Holds the kitchen's gravity mode; tutorials and pouring check it to handle the no-gravity
/// event.
/// </summary>
public class PhysicManager : Singleton<PhysicManager>
{
    public GravityState GravityState;
}

// Stand-in for UnityEngine.EventSystems.AbstractEventData (Unity engine): an event that can be marked used.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }
}

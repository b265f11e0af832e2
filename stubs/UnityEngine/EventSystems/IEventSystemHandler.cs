// Stand-in for UnityEngine.EventSystems.IEventSystemHandler (Unity engine): base of the event handler interfaces.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}

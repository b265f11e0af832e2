// Stand-in for UnityEngine.EventSystems.IMoveHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }
}

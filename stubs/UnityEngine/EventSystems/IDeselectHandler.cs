// Stand-in for UnityEngine.EventSystems.IDeselectHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }
}

// Stand-in for UnityEngine.EventSystems.IDragHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

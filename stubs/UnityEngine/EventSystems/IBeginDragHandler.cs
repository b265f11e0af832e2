// Stand-in for UnityEngine.EventSystems.IBeginDragHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}

// Stand-in for UnityEngine.EventSystems.IEndDragHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

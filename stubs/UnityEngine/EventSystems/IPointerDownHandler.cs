// Stand-in for UnityEngine.EventSystems.IPointerDownHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

// Stand-in for UnityEngine.EventSystems.IScrollHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}

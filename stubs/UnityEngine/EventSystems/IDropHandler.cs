// Stand-in for UnityEngine.EventSystems.IDropHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}

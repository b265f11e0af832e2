// Stand-in for UnityEngine.EventSystems.IPointerUpHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

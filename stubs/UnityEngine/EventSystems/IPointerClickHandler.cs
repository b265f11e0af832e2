// Stand-in for UnityEngine.EventSystems.IPointerClickHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

// Stand-in for UnityEngine.EventSystems.IPointerExitHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

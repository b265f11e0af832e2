// Stand-in for UnityEngine.EventSystems.IPointerEnterHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}

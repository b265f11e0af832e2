// Stand-in for UnityEngine.EventSystems.IInitializePotentialDragHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }
}

// Stand-in for UnityEngine.EventSystems.IUpdateSelectedHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface IUpdateSelectedHandler : IEventSystemHandler
    {
        void OnUpdateSelected(BaseEventData eventData);
    }
}

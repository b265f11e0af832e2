// Stand-in for UnityEngine.EventSystems.ICancelHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }
}

// Stand-in for UnityEngine.EventSystems.ISelectHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}

// Stand-in for UnityEngine.EventSystems.ISubmitHandler (Unity engine).
namespace UnityEngine.EventSystems
{
    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }
}

// Stand-in helper for Steamworks.NET: what SteamAPI.RunCallbacks delivers a callback or call result to.
namespace Steamworks
{
    internal interface ICallbackTarget
    {
        bool Accepts(object data);
        void Deliver(object data, bool ioFailure);
    }
}

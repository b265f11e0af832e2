// Stand-in for Steamworks.CallResult<T> (Steamworks.NET): waits for one asynchronous call; SteamAPI.RunCallbacks hands it the call's result.
namespace Steamworks
{
    public sealed class CallResult<T> : ICallbackTarget, ICallResultTarget
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate func;
        ulong handle;

        CallResult(APIDispatchDelegate func) { this.func = func; }

        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T>(func);

        /// <summary>Waits for hAPICall (a call set before and not answered yet is dropped).</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            lock (SteamDispatcher.Sync)
            {
                if (func != null) this.func = func;
                handle = hAPICall.m_SteamAPICall;
                SteamDispatcher.Register(this);
            }
        }

        ulong ICallResultTarget.Handle => handle;

        void ICallResultTarget.Clear() => handle = 0;

        bool ICallbackTarget.Accepts(object data) => data is T;

        void ICallbackTarget.Deliver(object data, bool ioFailure) => func?.Invoke((T)data, ioFailure);
    }
}

// Stand-in for Steamworks.Callback<T> (Steamworks.NET): a registered handler called by SteamAPI.RunCallbacks for every callback of type T.
namespace Steamworks
{
    public sealed class Callback<T> : ICallbackTarget
    {
        public delegate void DispatchDelegate(T param);

        readonly DispatchDelegate func;

        Callback(DispatchDelegate func) { this.func = func; }

        /// <summary>Registers func; it stays registered also when the returned object is dropped.</summary>
        public static Callback<T> Create(DispatchDelegate func)
        {
            var c = new Callback<T>(func);
            SteamDispatcher.Register(c);
            return c;
        }

        bool ICallbackTarget.Accepts(object data) => data is T;

        void ICallbackTarget.Deliver(object data, bool ioFailure) => func?.Invoke((T)data);
    }
}

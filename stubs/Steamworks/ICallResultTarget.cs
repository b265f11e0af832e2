// Stand-in helper for Steamworks.NET: a CallResult's pending call handle.
namespace Steamworks
{
    internal interface ICallResultTarget
    {
        ulong Handle { get; }
        void Clear();
    }
}

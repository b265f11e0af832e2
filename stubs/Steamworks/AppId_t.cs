// Stand-in for Steamworks.AppId_t (Steamworks.NET): an app or DLC id.
namespace Steamworks
{
    /// <summary>
    /// Has none of the explicit uint conversions or the CompareTo that Steamworks.NET's AppId_t
    /// offers.
    /// </summary>
    public struct AppId_t : System.IEquatable<AppId_t>
    {
        public static readonly AppId_t Invalid = new AppId_t(0);

        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }

        public static bool operator ==(AppId_t a, AppId_t b) => a.m_AppId == b.m_AppId;
        public static bool operator !=(AppId_t a, AppId_t b) => a.m_AppId != b.m_AppId;
        public bool Equals(AppId_t other) => m_AppId == other.m_AppId;
        public override bool Equals(object other) => other is AppId_t a && a.m_AppId == m_AppId;
        public override int GetHashCode() => m_AppId.GetHashCode();
        public override string ToString() => m_AppId.ToString();
    }
}

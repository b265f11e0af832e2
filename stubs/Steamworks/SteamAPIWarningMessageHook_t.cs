// Stand-in for Steamworks.SteamAPIWarningMessageHook_t (Steamworks.NET): receives the platform's warning messages.
using System.Text;

namespace Steamworks
{
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);
}

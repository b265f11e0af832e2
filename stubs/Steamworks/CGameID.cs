// Stand-in for Steamworks.CGameID (Steamworks.NET): a game id made from an app id.
namespace Steamworks
{
    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(ulong gameId) { m_GameID = gameId; }

        public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }

        public static explicit operator ulong(CGameID that) => that.m_GameID;
        public override string ToString() => m_GameID.ToString();
    }
}

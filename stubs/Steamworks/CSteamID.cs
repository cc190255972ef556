// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong steamID)
        {
            m_SteamID = steamID;
        }
    }
}

// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
namespace Steamworks
{
    public static class SteamUser
    {
        private const ulong LOCAL_USER = 76561197960265729UL;

        public static CSteamID GetSteamID()
        {
            return new CSteamID(LOCAL_USER);
        }
    }
}

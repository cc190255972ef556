// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
public static class SteamManager
{
    public static bool Initialized = true;
}

// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
namespace Steamworks
{
    public struct UserStatsReceived_t
    {
    }

    public struct UserStatsStored_t
    {
    }

    public struct UserAchievementStored_t
    {
    }
}

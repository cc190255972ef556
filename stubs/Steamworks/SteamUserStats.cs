// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static readonly HashSet<string> achievements = new HashSet<string>();

        private static int notStored;

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achievements.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (achievements.Add(pchName))
                notStored++;
            return true;
        }

        public static bool StoreStats()
        {
            int stored = notStored;
            notStored = 0;
            // These callbacks run inside this call, one achievement callback for each newly set
            // achievement. Steam sends them later instead.
            Callback<UserStatsStored_t>.Dispatch(new UserStatsStored_t());
            for (int i = 0; i < stored; i++)
                Callback<UserAchievementStored_t>.Dispatch(new UserAchievementStored_t());
            return true;
        }
    }
}

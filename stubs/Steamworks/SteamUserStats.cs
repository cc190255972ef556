// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static readonly HashSet<string> achievements = new HashSet<string>();

        private static readonly List<string> notStored = new List<string>();

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achievements.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (achievements.Add(pchName))
                notStored.Add(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            string[] stored = notStored.ToArray();
            notStored.Clear();
            Callback<UserStatsStored_t>.Dispatch(new UserStatsStored_t());
            foreach (string name in stored)
                Callback<UserAchievementStored_t>.Dispatch(new UserAchievementStored_t { m_rgchAchievementName = name });
            return true;
        }
    }
}

// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamFriends
    {
        public static readonly List<AppId_t> storePagesShown = new List<AppId_t>();

        public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag)
        {
            storePagesShown.Add(nAppID);
            Callback<GameOverlayActivated_t>.Dispatch(new GameOverlayActivated_t { m_bActive = 1 });
        }
    }
}

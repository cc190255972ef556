// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
namespace Steamworks
{
    public static class SteamFriends
    {
        public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag)
        {
            Callback<GameOverlayActivated_t>.Dispatch(new GameOverlayActivated_t { m_bActive = 1 });
        }
    }
}

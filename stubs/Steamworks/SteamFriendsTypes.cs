// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    public enum EOverlayToStoreFlag
    {
        k_EOverlayToStoreFlag_None
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }
}

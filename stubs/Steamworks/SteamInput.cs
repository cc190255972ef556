// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
namespace Steamworks
{
    // No Steam Input controller is connected to the stand-in
    public static class SteamInput
    {
        public static bool Init(bool bExplicitlyCallRunFrame)
        {
            return true;
        }

        public static void EnableDeviceCallbacks()
        {
        }

        public static int GetConnectedControllers(InputHandle_t[] handlesOut)
        {
            return 0;
        }

        public static ESteamInputType GetInputTypeForHandle(InputHandle_t inputHandle)
        {
            return ESteamInputType.k_ESteamInputType_Unknown;
        }
    }
}

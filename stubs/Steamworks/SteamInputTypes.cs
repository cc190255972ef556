// Stand-in for Steamworks.NET (sign-in and achievements service): one local stand-in user, not the real library.
namespace Steamworks
{
    public struct InputHandle_t
    {
    }

    public enum ESteamInputType
    {
        k_ESteamInputType_Unknown,
        k_ESteamInputType_PS3Controller,
        k_ESteamInputType_PS4Controller,
        k_ESteamInputType_PS5Controller,
        k_ESteamInputType_SwitchJoyConPair,
        k_ESteamInputType_SwitchJoyConSingle,
        k_ESteamInputType_SwitchProController
    }

    public struct SteamInputDeviceConnected_t
    {
    }

    public struct SteamInputDeviceDisconnected_t
    {
    }

    public struct SteamInputConfigurationLoaded_t
    {
    }
}

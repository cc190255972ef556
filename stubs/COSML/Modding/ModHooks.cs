// Stand-in for the COSML mod loader: a small working replacement that finds no mods installed, not the real library.
namespace COSML.Modding
{
    public static class ModHooks
    {
        // No mod is installed to hear of it
        public static void OnApplicationQuit()
        {
        }
    }
}

// Stand-in for the COSML mod loader: a small working replacement that finds no mods installed, not the real library.
using System;

namespace COSML.Modding
{
    public static class ModHooks
    {
        public static event Action ApplicationQuitHook;

        public static void OnApplicationQuit()
        {
            ApplicationQuitHook?.Invoke();
        }
    }
}

// Stand-in for the COSML mod loader: a small working replacement that finds no mods installed, not the real library.
using UnityEngine;

namespace COSML
{
    public static class ReflectionHelper
    {
        public static void PreloadCommonTypes()
        {
            typeof(GameObject).Assembly.GetTypes();
        }
    }
}

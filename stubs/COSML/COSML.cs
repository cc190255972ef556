// Stand-in for the COSML mod loader: a small working replacement that finds no mods installed, not the real library.
using System.Collections;
using UnityEngine;

namespace COSML
{
    public static class COSML
    {
        public enum ModLoadState
        {
            Idle,
            Started,
            Loaded
        }

        public static ModLoadState LoadState { get; set; }

        public static IEnumerator LoadModsInit(GameObject coreMods)
        {
            yield return null;
            LoadState = ModLoadState.Loaded;
        }
    }
}

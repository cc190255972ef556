// Stand-in for Unity's LayerMask (engine): not the real library.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers, then the game's own from 8 on.
        private static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Decors", "DecorsNonCliquable", "OnlyCliquable", "PNJ", "PNJNonCliquable", "Player", "Puzzle", "Journal", "JournalPNJ" };

        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : Array.IndexOf(layers, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}

// Stand-in for Unity's AssetBundle (engine): not the real library.
using System;
using System.IO;

namespace UnityEngine
{
    // A bundle is what the host registered under its file name (StandIn.RegisterBundle).
    public sealed class AssetBundle : Object
    {
        private Object[] assets;

        public static AssetBundle LoadFromFile(string path)
        {
            string name = Path.GetFileName(path);
            if (!StandIn.bundles.TryGetValue(name, out Object[] assets))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return new AssetBundle { name = name, assets = assets };
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(LoadFromFile(path));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)Array.Find(assets, asset => asset is T && string.Equals(asset.name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The argument is ignored and loaded assets stay usable; Unity destroys them too when it
        /// is true.
        /// </summary>
        public AsyncOperation UnloadAsync(bool unloadAllLoadedObjects)
        {
            return new AsyncOperation(() => destroyed = true);
        }
    }
}

// Stand-in for Unity's SceneManager (engine): not the real library.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    // A scene is what the host registered under its name (StandIn.RegisterScene): loading it runs that build.
    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        internal static readonly List<Scene> loaded = new List<Scene> { active };
        internal static readonly Scene dontDestroyOnLoad = new Scene("DontDestroyOnLoad");
        internal static Scene building;

        // As in Unity, the scene comes on the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!StandIn.scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return new AsyncOperation(() => Load(sceneName, mode));
        }

        // As in Unity, the active scene hands over at once to another loaded one: later objects go there.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (active == scene && loaded.Count > 1)
            {
                active = loaded[loaded[0] == scene ? 1 : 0];
            }
            return new AsyncOperation(() => Unload(scene));
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                Array.ForEach(loaded.ToArray(), Unload);
            }
            Scene scene = new Scene(sceneName);
            Scene outer = building;
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                active = scene;
            }
            building = scene;
            StandIn.Build(StandIn.scenes[sceneName]);
            building = outer;
        }

        private static void Unload(Scene scene)
        {
            loaded.Remove(scene);
            if (active == scene && loaded.Count > 0)
            {
                active = loaded[0];
            }
            foreach (Component component in StandIn.components.ToArray())
            {
                if (component is Transform transform && transform.parent == null && transform.gameObject.ownScene == scene)
                {
                    StandIn.Kill(transform.gameObject);
                }
            }
        }
    }
}

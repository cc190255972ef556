// Stand-in for Unity's Application (engine): not the real library.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "CoS");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        // Unity reads it from the system; the stand-in answers English.
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Only logs the address, where Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            StandIn.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            foreach (Component component in StandIn.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.running)
                {
                    behaviour.Send("OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
            StandIn.HasQuit = true;
        }
    }
}

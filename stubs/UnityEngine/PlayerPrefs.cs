// Stand-in for Unity's PlayerPrefs (engine): not the real library.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    // Kept in a file under Application.persistentDataPath, written at each change, so that they survive a restart.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values => values ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string value) && value.StartsWith("i:") ? int.Parse(value.Substring(2)) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i:" + value);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string value) && value.StartsWith("s:") ? value.Substring(2) : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s:" + value);
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // Each Set writes the whole file to disk at once, unlike Unity, which keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}

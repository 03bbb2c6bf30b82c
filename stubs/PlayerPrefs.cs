// Stand-in for the Unity engine: PlayerPrefs, kept as JSON in the file at PlayerPrefs.path.
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string loadedPath;
        static Dictionary<string, object> prefs;
        public static string path = "playerprefs.json";

        // Loaded on first use, and again whenever the path has changed since.
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null && loadedPath == path) return prefs;
                prefs = new Dictionary<string, object>();
                loadedPath = path;
                if (File.Exists(path))
                {
                    var d = JsonMapper.ToObject(File.ReadAllText(path));
                    foreach (var k in d.Keys)
                    {
                        var v = d[k];
                        prefs[k] = v.IsInt ? (int)v : v.IsLong ? (int)(long)v : v.IsDouble ? (float)(double)v : (object)(string)v;
                    }
                }
                return prefs;
            }
        }

        /// <summary>
        /// Each change is written to the file at once, unlike Unity, which keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object v) { Prefs[key] = v; Save(); }
        static T Get<T>(string key, T def) => Prefs.TryGetValue(key, out var v) && v is T t ? t : def;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        /// <summary>
        /// Deleting also rewrites the file at once, where Unity waits for Save or quitting.
        /// </summary>
        public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }

        public static void Save()
        {
            var w = new JsonWriter { PrettyPrint = true };
            w.WriteObjectStart();
            foreach (var p in Prefs)
            {
                w.WritePropertyName(p.Key);
                if (p.Value is int i) w.Write(i); else if (p.Value is float f) w.Write((double)f); else w.Write((string)p.Value);
            }
            w.WriteObjectEnd();
            File.WriteAllText(path, w.ToString());
        }
    }
}

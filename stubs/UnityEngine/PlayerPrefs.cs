// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in a JSON file (beside the program by default).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// All values live in one store of three typed maps that is loaded on first use. Setting a key
    /// under one type drops it from the other two, so each key holds one value, as in Unity. Only
    /// Save writes the file, and only after a change.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static string filePath = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
        private static Store store;
        private static bool dirty;

        /// <summary>The file the prefs are kept in; setting it loads that file.</summary>
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                store = null;
                dirty = false;
            }
        }

        private static Store Data
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(filePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(filePath)) : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Data.ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            Data.floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Data.strings[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
            dirty = true;
        }

        public static void DeleteAll()
        {
            store = new Store();
            dirty = true;
        }

        public static void Save()
        {
            if (dirty && store != null)
            {
                File.WriteAllText(filePath, JsonConvert.SerializeObject(store, Formatting.Indented));
                dirty = false;
            }
        }
    }
}

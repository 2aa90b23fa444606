// Unity engine stand-in: PlayerPrefs, kept in playerprefs.json under Application.persistentDataPath.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static JObject values;
        private static string loadedFile;
        private static DateTime loadedStamp;

        private static DateTime Stamp(string file)
        {
            return File.Exists(file) ? File.GetLastWriteTimeUtc(file) : DateTime.MinValue;
        }

        // Loads the file on first use, and again when the data folder or the file has changed.
        private static JObject Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                // This stub rereads the file whenever its write time changes on disk, so values
                // written by another process show up. Unity reads its store once and keeps it in
                // memory.
                if (values == null || file != loadedFile || Stamp(file) != loadedStamp)
                {
                    loadedFile = file;
                    loadedStamp = Stamp(file);
                    values = new JObject();
                    if (File.Exists(file))
                        using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(file))) { DateParseHandling = DateParseHandling.None })
                            values = JObject.Load(reader);
                }
                return values;
            }
        }

        /// <summary>
        /// Every set and delete here rewrites the file at once. Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        private static void Set(string key, JToken value)
        {
            lock (gate)
            {
                Values[key] = value;
                Save();
            }
        }

        private static JToken Get(string key, JTokenType type)
        {
            lock (gate)
            {
                var token = Values[key];
                return token != null && token.Type == type ? token : null;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var t = Get(key, JTokenType.Integer);
            return t == null ? defaultValue : (int)t;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, new JValue(value));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            var t = Get(key, JTokenType.String);
            return t == null ? defaultValue : (string)t;
        }

        public static void SetString(string key, string value)
        {
            Set(key, new JValue(value ?? ""));
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                Values.Remove(key);
                Save();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                var json = Values.ToString();
                var tmp = loadedFile + ".tmp";
                File.WriteAllText(tmp, json);
                File.Move(tmp, loadedFile, true);
                loadedStamp = Stamp(loadedFile);
            }
        }
    }
}

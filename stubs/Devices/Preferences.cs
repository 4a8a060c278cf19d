// Stand-in for Xamarin.Essentials.Preferences, whose package throws outside Android and iOS.
// Keeps the device's settings in memory and saves them to a JSON file, as a device keeps its
// settings across starts; the phone host and the tests say which file through FilePath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static string filePath = Path.Combine(Path.GetTempPath(), "brinonex-preferences.json");

        /// <summary>
        /// The file the settings are kept in; setting it reads that file again.
        /// </summary>
        public static string FilePath
        {
            get { return filePath; }
            set { lock (gate) { filePath = value; values = null; } }
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue);

        public static int Get(string key, int defaultValue) => Convert.ToInt32(Read<object>(key, defaultValue));

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, int value) => Write(key, value);

        static T Read<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                return Values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
            }
        }

        static void Write(string key, object value)
        {
            lock (gate)
            {
                Values[key] = value;
                File.WriteAllText(filePath, JsonConvert.SerializeObject(values));
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(filePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(filePath)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }
    }
}

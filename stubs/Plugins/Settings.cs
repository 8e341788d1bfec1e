// Stand-in of Plugin.Settings 2.x (Xam.Plugins.Settings), not served by NuGet: the generic
// GetValueOrDefault<T> / AddOrUpdateValue<T> the app calls, kept in a JSON file in the phone's
// data folder so that a stored session survives a restart.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));

        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        /// <summary>
        /// The file that holds the values; the phone points it at its data folder.
        /// </summary>
        public static string FilePath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "settings.json");

        static readonly ISettings current = new JsonFileSettings();

        public static ISettings Current => current;
    }

    class JsonFileSettings : ISettings
    {
        readonly object fileLock = new object();

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            lock (fileLock)
            {
                return Read().TryGetValue(key, out var value) ? value.ToObject<T>() : defaultValue;
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (fileLock)
            {
                var values = Read();
                values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(CrossSettings.FilePath)));
                File.WriteAllText(CrossSettings.FilePath, JsonConvert.SerializeObject(values));
                return true;
            }
        }

        Dictionary<string, JToken> Read()
        {
            if (!File.Exists(CrossSettings.FilePath))
                return new Dictionary<string, JToken>();
            return JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(CrossSettings.FilePath));
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace engine.helpers
{
    /// <summary>
    /// Persistent key/value settings of one app key, kept as JSON in persistentDataPath.
    /// </summary>
    public sealed class SharedSettings
    {
        private static SharedSettings _instance;

        private string _path;
        private Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();

        public static SharedSettings Get
        {
            get { return _instance ?? (_instance = new SharedSettings()); }
        }

        /// <summary>
        /// Reads the settings saved for appKey.
        /// </summary>
        public void Init(string appKey)
        {
            _path = Path.Combine(Application.persistentDataPath, "settings_" + appKey + ".json");
            _values = File.Exists(_path)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_path))
                : new Dictionary<string, JsonElement>();
        }

        public T GetValue<T>(string key, T defaultValue)
        {
            JsonElement value;
            return _values.TryGetValue(key, out value) ? value.Deserialize<T>() : defaultValue;
        }

        /// <summary>
        /// Stores the value and saves the settings at once.
        /// </summary>
        public void SetValue<T>(string key, T value)
        {
            _values[key] = JsonSerializer.SerializeToElement(value);
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonSerializer.Serialize(_values));
        }
    }
}

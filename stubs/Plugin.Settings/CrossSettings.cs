// Stand-in for the Plugin.Settings package (Xam.Plugins.Settings), which is not served here: the
// settings the app reads and writes are kept in one JSON file under the user's application-data
// folder, so they outlive the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly Lazy<FileSettings> _current = new Lazy<FileSettings>(() => new FileSettings());

        public static FileSettings Current => _current.Value;
    }

    public class FileSettings
    {
        private readonly object _lock = new object();

        /// <summary>
        /// Under the application-data folder (XDG_CONFIG_HOME or ~/.config here), read on each call
        /// so that a test can point it elsewhere.
        /// </summary>
        public string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
            "QuasaNex", "settings.json");

        public string GetValueOrDefault(string key, string defaultValue) => Read(key) ?? defaultValue;

        public int GetValueOrDefault(string key, int defaultValue) =>
            Read(key) is string value ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

        public double GetValueOrDefault(string key, double defaultValue) =>
            Read(key) is string value ? double.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

        public bool GetValueOrDefault(string key, bool defaultValue) =>
            Read(key) is string value ? bool.Parse(value) : defaultValue;

        public bool AddOrUpdateValue(string key, string value) => Write(key, value);

        public bool AddOrUpdateValue(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public bool AddOrUpdateValue(string key, double value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));

        public bool AddOrUpdateValue(string key, bool value) => Write(key, value.ToString());

        private string Read(string key)
        {
            lock (_lock)
            {
                return Load().TryGetValue(key, out var value) ? value : null;
            }
        }

        private bool Write(string key, string value)
        {
            lock (_lock)
            {
                var values = Load();
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                return true;
            }
        }

        private Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();
    }
}

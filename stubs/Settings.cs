// Stand-in for the Xam.Plugins.Settings package, which no registry here serves: the values are kept
// in a file (LPG_SETTINGS, else settings.json under the user's local application data), so they
// survive a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Json;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();

        private class FileSettings : ISettings
        {
            private static readonly DataContractJsonSerializer Serializer = new DataContractJsonSerializer(
                typeof(Dictionary<string, string>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });

            private static string FilePath => Environment.GetEnvironmentVariable("LPG_SETTINGS")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LPGFinderApp", "settings.json");

            public T GetValueOrDefault<T>(string key, T defaultValue)
            {
                return Load().TryGetValue(key, out var value)
                    ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture)
                    : defaultValue;
            }

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                var values = Load();
                // Every value is kept as invariant-culture text and read back through
                // Convert.ChangeType, whereas the plugin stores each supported type in native
                // platform preferences.
                values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
                using (var stream = File.Create(FilePath))
                {
                    Serializer.WriteObject(stream, values);
                }
                return true;
            }

            private static Dictionary<string, string> Load()
            {
                if (!File.Exists(FilePath))
                {
                    return new Dictionary<string, string>();
                }
                using (var stream = File.OpenRead(FilePath))
                {
                    return (Dictionary<string, string>)Serializer.ReadObject(stream);
                }
            }
        }
    }
}

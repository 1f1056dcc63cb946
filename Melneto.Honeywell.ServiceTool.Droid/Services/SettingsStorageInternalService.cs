/*
 * Keeps all values in one JObject loaded from the file at construction. Reads come from memory,
 * and each change rewrites the whole file. One lock serializes access to the object and the file,
 * and the roaming flag is ignored.
 */
using System.IO;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Newtonsoft.Json.Linq;

namespace Droid.Services
{
    /// <summary>
    /// The app's settings: named values kept as JSON in the file settings.json in the app's folder
    /// (Android has no roaming settings: roaming ones are the same)
    /// </summary>
    public class SettingsStorageInternalService : ISettingsStorageInternalService
    {
        private readonly object _lock = new object();
        private readonly string _filePath;
        private readonly JObject _values;

        public SettingsStorageInternalService(IFileSystemService fileSystemService)
        {
            _filePath = fileSystemService.GetPath(SystemFolderType.UserProfileFolder, "settings.json");
            _values = File.Exists(_filePath) ? JObject.Parse(File.ReadAllText(_filePath)) : new JObject();
        }

        public T GetValue<T>(string key, T defaultValue = default, bool roaming = false)
        {
            lock (_lock)
            {
                return _values.TryGetValue(key, out var value) ? value.ToObject<T>() : defaultValue;
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value = default, bool roaming = false)
        {
            lock (_lock)
            {
                // A null value is stored as JSON null rather than removing the key, so Contains
                // stays true for it.
                _values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                return Save();
            }
        }

        public bool DeleteValue(string key, bool roaming = false)
        {
            lock (_lock)
            {
                // Save runs only when a key was removed, so deleting a missing key returns false
                // without writing the file.
                return _values.Remove(key) && Save();
            }
        }

        public bool Contains(string key, bool roaming = false)
        {
            lock (_lock)
            {
                return _values.ContainsKey(key);
            }
        }

        public bool ClearAllValues(bool roaming = false)
        {
            lock (_lock)
            {
                _values.RemoveAll();
                return Save();
            }
        }

        private bool Save()
        {
            // Creating the folder first lets the first save succeed when the folder does not exist
            // yet. Save either returns true or throws.
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            File.WriteAllText(_filePath, _values.ToString());
            return true;
        }
    }
}

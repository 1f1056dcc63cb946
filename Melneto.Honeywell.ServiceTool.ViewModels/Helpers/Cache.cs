using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Helpers
{
    /// <summary>
    /// Hands an object from one screen to a later one; Pop removes it
    /// </summary>
    public static class Cache
    {
        /// <summary>
        /// The key is its own name.
        /// </summary>
        public static readonly string mbrParameterSetupSaveViewModel = nameof(mbrParameterSetupSaveViewModel);

        private static readonly Dictionary<string, object> _items = new Dictionary<string, object>();

        /// <summary>
        /// Overwrites any value already stored under the same key.
        /// </summary>
        public static void Put(string key, object value)
        {
            lock (_items)
            {
                _items[key] = value;
            }
        }

        /// <summary>
        /// Removes the value, so a second Pop of the same key finds nothing. A missing key gives
        /// null for a reference type T and throws for a value type T.
        /// </summary>
        public static T Pop<T>(string key)
        {
            lock (_items)
            {
                _items.Remove(key, out var value);
                return (T)value;
            }
        }
    }
}

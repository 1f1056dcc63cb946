/*
 * Looks up a key in a dictionary and returns a caller-chosen fallback when the key is absent.
 */
using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.Logic.Extensions
{
    public static class DictionaryExtension
    {
        public static TValue GetValueOrDefault2<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            // The fallback is only used for a missing key; a stored value equal to it or to
            // default is returned as found.
            if (dictionary.TryGetValue(key, out var value)) return value;
            else return defaultValue;
        }
    }
}

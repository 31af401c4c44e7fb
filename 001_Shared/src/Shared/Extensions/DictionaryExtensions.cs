/*
 * Lookup helpers for Dictionary that return a fallback instead of throwing KeyNotFoundException
 * when the key is missing.
 */
using System.Collections.Generic;

using Shared.Converters;

namespace Shared.Extensions
{
    public static class DictionaryExtensions
    {
        public static bool GetAsBool<T,U>(this Dictionary<T, U> dic, T key)
        {
            if (!dic.ContainsKey(key))
            {
                return false;
            }
            // A null value becomes an empty string before ToBool converts it; other values convert
            // through their ToString text.
            return (dic[key]?.ToString() ?? "").ToBool();
        }

        public static U GetOrDefault<T,U>(this Dictionary<T, U> dic, T key)
        {
            if (dic.ContainsKey(key))
            {
                return dic[key];                
            }
            else
            {
                // default(U) is null for reference types and 0 or false for value types.
                return default(U);
            }
        }

        public static U GetOrInsertNew<T, U>(this Dictionary<T, U> dic, T key) where U : new()
        {
            if (dic.ContainsKey(key))
            {
                return dic[key];
            }
            else
            {
                var value = new U();
                // The new value is stored before it is returned, so later calls with the same key
                // get the same instance.
                dic[key] = value;
                return value;
            }
        }
    }
}

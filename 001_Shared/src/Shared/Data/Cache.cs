/*
 * Holds objects in memory by string key, with one static dictionary for each type argument T, so
 * separate caches never mix. Nothing is saved to disk. Add quietly ignores null objects and null
 * or empty keys, and it replaces any entry that already has the same key.
 */
using System;
using System.Collections.Generic;

namespace Shared.Data
{
    public class Cache<T>
    {
        private static Dictionary<string, T> collection = new Dictionary<string, T>();

        public static void Add(string key, T obj)
        {
            if (obj == null) return;
            if (String.IsNullOrEmpty(key)) return;

            if (collection.ContainsKey(key))
            {
                collection.Remove(key);
            }

            collection.Add(key, obj);
        }

        /// <summary>
        /// Unlike Add, Remove, Has and Get pass the key straight to ContainsKey, which throws on a
        /// null key.
        /// </summary>
        public static void Remove(string key)
        {
            if (collection.ContainsKey(key))
            {
                collection.Remove(key);
            }
        }

        public static bool Has(string key)
        {
            return collection.ContainsKey(key);
        }

        public static T Get(string key)
        {
            if (collection.ContainsKey(key))
            {
                return collection[key];
            }

            // A missing key gives default(T), which is null for reference types.
            return default(T);
        }
    }
}

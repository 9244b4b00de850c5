/*
 * Wraps the process-wide default MemoryCache: values are stored under a key with an absolute
 * expiry day days from now and are read back as object.
 */
using System;
using System.Runtime.Caching;

namespace BeachOrder.Helpers
{
    public static class CacheHelper
    {
        public static void SaveToMemory(string key, object value, int day)
        {
            MemoryCache.Default.Set(key, value, DateTimeOffset.Now.AddDays(day));
        }

        public static object ReadFromMemory(string key)
        {
            // Returns null when the key is missing or has expired.
            return MemoryCache.Default.Get(key);
        }
    }
}

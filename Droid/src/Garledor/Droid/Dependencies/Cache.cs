/*
 * Keeps objects in memory in one dictionary per type, keyed by the text of the first public
 * property of that type marked with CacheIdAttribute. Every method but LoadImage locks the outer
 * dictionary, directly or through InsertObject, and reaches the type's inner dictionary through
 * Of. Each returns an already finished task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Garledor.Core.Attributes;
using Garledor.Core.Dependencies;
using Garledor.Droid.Dependencies;

[assembly: Xamarin.Forms.Dependency(typeof(Cache))]
namespace Garledor.Droid.Dependencies
{
    /// <summary>
    /// Objects kept in memory by their type, each under the value of its CacheId member.
    /// </summary>
    public class Cache : ICache
    {
        readonly Dictionary<Type, Dictionary<string, object>> objects = new Dictionary<Type, Dictionary<string, object>>();

        public string AppName { get; set; }

        /// <summary>
        /// Creates the inner dictionary the first time a type is asked for, so reading a type never
        /// stored gives an empty list or default(T). Callers already hold this lock, and C# locks
        /// are reentrant, so taking it again does not block.
        /// </summary>
        Dictionary<string, object> Of<T>()
        {
            lock (objects)
            {
                if (!objects.TryGetValue(typeof(T), out var byKey))
                    objects[typeof(T)] = byKey = new Dictionary<string, object>();
                return byKey;
            }
        }

        static string KeyOf<T>(T value)
        {
            // Reads the declared type T, not the runtime type. With no marked property, or a null
            // value, the key is the empty string, so such objects of T share one slot and each
            // insert replaces the last.
            var member = typeof(T).GetProperties().FirstOrDefault(p => p.GetCustomAttribute<CacheIdAttribute>() != null);
            return member?.GetValue(value)?.ToString() ?? string.Empty;
        }

        public Task<List<T>> GetObjects<T>()
        {
            lock (objects)
                return Task.FromResult(Of<T>().Values.Cast<T>().ToList());
        }

        public Task<T> GetObject<T>(string key)
        {
            lock (objects)
                return Task.FromResult(Of<T>().TryGetValue(key, out var value) ? (T)value : default(T));
        }

        public async Task InsertObjects<T>(List<T> values)
        {
            foreach (var value in values)
                await InsertObject(value);
        }

        public Task InsertObject<T>(T value)
        {
            lock (objects)
                Of<T>()[KeyOf(value)] = value;
            return Task.CompletedTask;
        }

        public Task RemoveObjects<T>()
        {
            lock (objects)
                Of<T>().Clear();
            return Task.CompletedTask;
        }

        public Task RemoveObject<T>(string key)
        {
            lock (objects)
                Of<T>().Remove(key);
            return Task.CompletedTask;
        }

        public Task<string> LoadImage(string url) => Task.FromResult(url);
    }
}

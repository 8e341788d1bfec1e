/*
 * Contract for an object cache scoped by an app name, with per-type bulk and keyed reads, inserts
 * and removals, plus image loading from a URL that returns a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Garledor.Core.Dependencies
{
    public interface ICache
    {
        string AppName { get; set; }

        Task<List<T>> GetObjects<T>();

        Task<T> GetObject<T>(string key);

        Task InsertObjects<T>(List<T> objects);

        Task InsertObject<T>(T value);

        Task RemoveObjects<T>();

        Task RemoveObject<T>(string key);

        Task<string> LoadImage(string url);
    }
}

/*
 * Generic CRUD contract for entities of type T addressed by string id, with an optional IQuery
 * filter for listing; writes report success as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Garledor.Core.Dependencies;

namespace Garledor.Core.Dependencies
{
    public interface IService<T>
    {
        Task<bool> Create(T entity);

        Task<T> Read(string id);

        Task<List<T>> ReadAll();

        Task<List<T>> ReadAll(IQuery query);

        Task<bool> Update(T entity);

        Task<bool> Delete(string id);
    }
}

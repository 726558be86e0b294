/*
 * Declares a per-type mapper contract: add, update and delete, plus lookups by key, by criteria or
 * by latest modification.
 */
using System.Collections.Generic;

using ReplayManager.Data.QueryModel;

namespace ReplayManager.Data
{
    public interface IDataMapper<T>
    {
        void Add(T item);
        void Update(T item);
        void Delete(T item);

        IList<T> GetAll();

        IList<T> GetByCriteria(Query query);
        T GetByKey(object key);

        T GetLastModified();
    }
}

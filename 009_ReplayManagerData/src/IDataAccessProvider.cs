/*
 * Declares the storage contract: generic reads by key, criteria or latest modification, writes
 * through Add, Save and Delete, explicit transaction control, and replication to a copy path.
 */
using System.Collections.Generic;

using ReplayManager.Data.QueryModel;

namespace ReplayManager.Data
{
    public interface IDataAccessProvider
    {
        bool IsDirty { get; }
        bool IsInTransaction { get; }

        IList<T> GetAll<T>() where T : class, new();
        T GetById<T>(object key) where T : class, new();
        IList<T> GetByCriteria<T>(Query query) where T : class, new();

        void Add<T>(T item);
        void Delete<T>(T item);
        void Save<T>(T item);
        T GetLastModified<T>();

        void BeginTransaction();
        void Commit();
        void Rollback();

        void ReplicateToCopyPath(string path);
    }
}

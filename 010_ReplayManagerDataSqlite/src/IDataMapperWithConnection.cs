using System.Data.SQLite;
using System.Linq;

namespace ReplayManager.Data.Sqlite
{
    /// <summary>
    /// Generic interface for data mappers
    /// </summary>
    /// <typeparam name="T">The type of object the mapper handles</typeparam>
    public interface IDataMapperWithConnection<T>
    {
        /// <summary>
        /// Adds an item to the data store
        /// </summary>
        void Add (SQLiteConnection connection, T item);

        /// <summary>
        /// Updates an item in the data store
        /// </summary>
        void Update (SQLiteConnection connection, T item);

        /// <summary>
        /// Removes an item from the data store
        /// </summary>
        void Delete (SQLiteConnection connection, T item);
    }
}

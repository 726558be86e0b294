using ReplayManager.Data.QueryModel;
using System;
using System.Collections.Generic;
namespace ReplayManager.Data
{
    /// <summary>
    ///   Base implementation for DAL provider classes.
    /// </summary>
    /// <remarks>
    ///   This class implements <see cref="IDataAccessProvider"/> and is intended to be 
    ///   inherited by any concrete provider that wishes to take advantage of the provider
    ///   model.
    ///   This implementation provides a core communcations framework for DML and 
    ///   stubs concrete members for DDL and a handful of other methods that are deemed
    ///   to be concrete.
    /// </remarks>
    /// <seealso cref="IDataAccessProvider"/>
    public abstract class BaseDataProvider : IDataAccessProvider
    {
        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the data provider is in a transaction.
        /// </summary>
        /// <value><c>true</c> if this instance is in a transaction; otherwise, <c>false</c>.</value>
        public bool IsInTransaction { get; protected set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is dirty.
        /// </summary>
        /// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
        public bool IsDirty { get; protected set; }
        #endregion Properties
        #region DML Methods
        /// <summary>
        ///   Gets a <see cref="IDataMapper{T}"/> for the specified entity
        ///   by type, if it exists.
        /// </summary>
        /// <returns>An object implementing the <see cref="IDataMapper{T}"/>
        ///   interface.</returns>
        protected abstract IDataMapper<T> GetDataMapper<T>();
        /// <summary>
        ///   Retrieves a single entity of the specified type by the entity's
        ///   un-typed primary key.
        /// </summary>
        /// <param name="key">The entity's primary key.</param>
        /// <returns>The entity.</returns>
        /// <remarks>
        /// For entities (tables) mapping to a compound primary key, 
        /// the <param name="key" /> value will be an object type array.
        /// The array will contain the values of primary key members in the order
        /// of their declaration of the entity type in code. The
        /// values will be in the native CLR type of the class's member
        /// property.
        /// </remarks>
        public T GetById<T>(object key) where T : class, new()
        {
            // The local always starts as the default and is never looked up elsewhere first, so
            // every call reaches the data mapper.
            T item = default(T);

            if (item == null)
            {
                // A null key is passed through unchanged; the mapper decides what it means, as the
                // schema version lookup relies on.
                item = GetDataMapper<T>().GetByKey(key);
            }

            return item;
        }

        /// <summary>
        ///   Retrieves all entitities of the specified type.
        /// </summary>
        /// <returns>An <see cref="IList"/> of instances of the type specified.</returns>
        public IList<T> GetAll<T>() where T : class, new()
        {
            // The result list comes straight from the mapper; whether it is empty or null for a
            // type with no rows is up to the mapper.
            return GetDataMapper<T>().GetAll();
        }

        /// <summary>
        ///   Retrieves all entitities of the specified type matching the 
        ///   specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>An <see cref="IList"/> of instances of the type specified.</returns>
        public IList<T> GetByCriteria<T>(Query query) where T : class, new()
        {
            // The query is handed over as built; an empty criteria list is not rejected here.
            return GetDataMapper<T>().GetByCriteria(query);
        }

        /// <summary>
        ///   Inserts a new entity into the data repository.
        /// </summary>
        /// <param name="item">The entity instance.</param>
        public void Add<T>(T item)
        {
            // Null is refused before a mapper is looked up, so a null item never reaches the
            // repository.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The mapper is resolved per call by the static type argument, so a derived instance
            // passed as its base type uses the base type's mapper.
            GetDataMapper<T>().Add(item);
        }
        /// <summary>
        ///   Deletes the specified entity from the data repository.
        /// </summary>
        /// <param name="item">The entity instance.</param>
        public void Delete<T>(T item)
        {
            // Same null guard as Add; deletion of a missing item is not checked here.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            GetDataMapper<T>().Delete(item);
        }

        /// <summary>
        ///   Saves any changed state of the entity to the data repository.
        /// </summary>
        /// <param name="item">The entity instance.</param>
        public void Save<T>(T item)
        {
            // Null is refused before the update is issued.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Save always issues an update, never an insert, so new rows must go through Add
            // unless the mapper handles both.
            GetDataMapper<T>().Update(item);
        }

        /// <summary>
        /// Gets the object with the most recent timestamp.
        /// </summary>
        /// <returns>The entity.</returns>
        public T GetLastModified<T>()
        {
            // Callers read LastModified from the result and treat null as an empty table.
            return GetDataMapper<T>().GetLastModified();
        }
        #endregion DML Methods
        #region Transaction Methods
        /// <summary>
        ///   Begins a transaction.
        /// </summary>
        /// <remarks>
        /// Implementing code must perform transaction initialization steps on
        /// the data repository.  This can include actions such as issuing BEGIN TRANSACTION
        /// or similar commands.
        /// </remarks>
        public void BeginTransaction()
        {
            // Nested transactions are refused; the flag is the only state checked.
            if (IsInTransaction)
            {
                throw new InvalidOperationException("A transaction is already opened");
            }
            // The flag is set before the throw, so after this call IsInTransaction stays true and
            // a second call fails with InvalidOperationException.
            IsInTransaction = true;
            throw new NotSupportedException();
        }
        /// <summary>
        ///   Commits a transaction.
        /// </summary>
        /// <remarks>
        /// Implementing code must perform transaction commit steps on the data repository.
        /// This can include actions such as issuing a COMMIT TRANSACTION statement.
        /// </remarks>
        public void Commit()
        {
            // Commit clears the flag without checking that a transaction was open, unlike
            // Rollback.
            IsInTransaction = false;
            throw new NotSupportedException();
        }
        /// <summary>
        ///   Rolls back a transaction.
        /// </summary>
        /// <remarks>
        /// Implementing code must perform operations to abort the current transaction
        /// and restore the data repository to the state known before the transaction
        /// started.
        /// This can include actions such as issuing a ROLLBACK TRANSACTION statement.
        /// </remarks>
        public void Rollback()
        {
            // Rollback is only allowed while the flag is set.
            if (!IsInTransaction)
            {
                throw new InvalidOperationException("Operation requires an opened transaction.");
            }
            IsInTransaction = false;
            throw new NotSupportedException();
        }
        #endregion Transaction Methods

        #region File Mgmt Methods
        /// <summary>
        /// Each concrete provider decides how its store is copied to the given path.
        /// </summary>
        public abstract void ReplicateToCopyPath(string path);
        #endregion File Mgmt Methods
    }
}

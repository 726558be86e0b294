using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using ReplayManager.Data.Model;
using ReplayManager.Data.QueryModel;

namespace ReplayManager.Data.Sqlite
{
    public class DbSchemaVersionDataMapper : IDataMapper<DbSchemaVersion>
    {
        private static readonly string selectCommand = "PRAGMA user_version";

        public DbSchemaVersion Get()
        {
            DbSchemaVersion dbVersion = null;
            using (var reader = SqliteHelper.ExecuteReader(selectCommand, (SQLiteParameter[])null))
            {
                if (reader.Read())
                {
                    dbVersion = BuildDataObjectFromRawData(reader);
                }
            }

            return dbVersion;

        }

        protected virtual DbSchemaVersion BuildDataObjectFromRawData(IDataRecord rawData)
        {
            // Convert.ToInt32 accepts the value whatever integer type the reader returns, where a
            // direct cast to int would need an exact Int32.
            return new DbSchemaVersionProxy(Convert.ToInt32(rawData["user_version"]));
        }

        #region IDataMapper<DbSchemaVersion>

        public void Add(DbSchemaVersion item)
        {

        }

        public void Update(DbSchemaVersion item)
        {

        }

        public void Delete(DbSchemaVersion item)
        {

        }

        public IList<DbSchemaVersion> GetAll()
        {
            return new List<DbSchemaVersion>(1) { Get() };
        }

        public IList<DbSchemaVersion> GetByCriteria(Query query)
        {
            return new List<DbSchemaVersion>(1) { Get() };
        }

        public DbSchemaVersion GetByKey(object key)
        {
            return Get();
        }

        public DbSchemaVersion GetLastModified()
        {
            return Get();
        }

        #endregion
    }

    [Serializable]
    public class DbSchemaVersionProxy : DbSchemaVersion
    {
        /// <summary>
        /// The version defaults to 0, the value SQLite reports for a database whose user_version
        /// was never set.
        /// </summary>
        public DbSchemaVersionProxy(int dbVersion = 0)
        {
            this.DbVersion = dbVersion;
        }
    }
}

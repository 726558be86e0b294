/*
 * Stores backup set components in the ComponentInfo table, where a row is matched by all six of
 * its values together. Rows are never changed in place: Update only inserts an unsaved component
 * and throws for a saved one. Each write has one overload that takes an open connection, which
 * BackupSetDataMapper uses so component rows share its transaction, and another that runs through
 * SqliteHelper without a caller's connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text;
using ReplayManager.Data.Model;
using ReplayManager.Data.QueryModel;

namespace ReplayManager.Data.Sqlite
{
    public class ComponentDataMapper : IDataMapper<BackupSetComponentInfo>, IDataMapperWithConnection<BackupSetComponentInfo>
    {
        #region private static fields

        private static readonly string insertCommand = @"
INSERT INTO ComponentInfo 
(BackupSetId, Caption, DisplayName, LogicalPath, Name, ServerInstance)
VALUES 
(@backupSetId, @caption, @displayName, @logicalPath, @name, @serverInstance)";
        /// <summary>
        /// Every column must match, so all identical rows go at once; GetParameters writes null
        /// fields as empty strings, so a row inserted with null fields still matches.
        /// </summary>
        private static readonly string deleteCommand = @"
DELETE FROM ComponentInfo 
WHERE 
BackupSetId=@backupSetId AND
Caption=@caption AND 
DisplayName=@displayName AND
LogicalPath=@logicalPath AND
Name=@name AND
ServerInstance=@serverInstance";
        private static readonly string selectCommand = @"
SELECT BackupSetId, Caption, DisplayName, LogicalPath, Name, ServerInstance
FROM ComponentInfo";

        #endregion

        #region IDataMapper<BackupSetComponentInfo>

        public void Add(BackupSetComponentInfo item)
        {
            SqliteHelper.ExecuteNonQuery(insertCommand, GetParameters(item));
            item.Persisted = true;
        }

        public void Add(SQLiteConnection connection, BackupSetComponentInfo item)
        {
            SqliteHelper.ExecuteNonQuery(connection, insertCommand, GetParameters(item));
            // Marked persisted only after the insert succeeds, so a failing insert leaves the
            // component unsaved.
            item.Persisted = true;
        }

        public void Update(BackupSetComponentInfo item)
        {
            // BuildDataObjectFromRawData and both Add overloads set Persisted, so a component that
            // was loaded or already inserted throws here until its flag is cleared.
            if (item.Persisted)
            {
                throw new InvalidOperationException("Component information cannot be modified.");
            }
            this.Add(item);
        }

        public void Update(SQLiteConnection connection, BackupSetComponentInfo item)
        {
            if (item.Persisted)
            {
                throw new InvalidOperationException("Component information cannot be modified.");
            }
            this.Add(connection, item);
        }

        public void Delete(BackupSetComponentInfo item)
        {
            SqliteHelper.ExecuteNonQuery(deleteCommand, GetParameters(item));
        }
        public void Delete(SQLiteConnection connection, BackupSetComponentInfo item)
        {
            SqliteHelper.ExecuteNonQuery(connection, deleteCommand, GetParameters(item));
        }

        public IList<BackupSetComponentInfo> GetAll()
        {
            List<BackupSetComponentInfo> volumes = new List<BackupSetComponentInfo>();

            using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(selectCommand, (SQLiteParameter[])null))
            {
                while (reader.Read())
                {
                    volumes.Add(BuildDataObjectFromRawData(reader));
                }
            }

            return volumes;
        }

        public IList<BackupSetComponentInfo> GetByCriteria(Query query)
        {
            StringBuilder queryString = new StringBuilder();
            // BuildStringFromQuery fills queryString with SQL built from selectCommand and the
            // query, and returns the parameters that SQL uses.
            SQLiteParameter[] parameters = SqliteHelper.BuildStringFromQuery(selectCommand, query, queryString);

            List<BackupSetComponentInfo> volumes = new List<BackupSetComponentInfo>();

            using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(queryString.ToString(), parameters))
            {
                while (reader.Read())
                {
                    volumes.Add(BuildDataObjectFromRawData(reader));
                }
            }

            return volumes;
        }

        public BackupSetComponentInfo GetByKey(object key)
        {
            return null;
        }

        public BackupSetComponentInfo GetLastModified()
        {
            throw new NotSupportedException();
        }
        #endregion

        protected virtual BackupSetComponentInfo BuildDataObjectFromRawData(IDataRecord rawData)
        {
            // BackupSetId must hold a Guid string, since a NULL or malformed value throws here;
            // components read from the table are marked persisted.
            var component = new BackupSetComponentInfo { BackupSetID = new Guid((string)rawData["BackupSetId"]) };
            component.Caption = rawData["Caption"] as string;
            component.DisplayName = rawData["DisplayName"] as string;
            component.LogicalPath = rawData["LogicalPath"] as string;
            component.Name = rawData["Name"] as string;
            component.ServerInstance = rawData["ServerInstance"] as string;
            component.Persisted = true;

            return component;
        }

        protected virtual SQLiteParameter[] GetParameters(BackupSetComponentInfo item)
        {
            // The Guid's string form matches how BackupSetDataMapper stores BackupSetId, so
            // component rows link to their set by this text.
            SQLiteParameter backupSetId = new SQLiteParameter("@backupSetId", DbType.String) { Value = item.BackupSetID.ToString() };
            // Null fields are written as empty strings, so null and empty values are stored alike
            // and both read back as empty strings.
            SQLiteParameter caption = new SQLiteParameter("@caption", DbType.String) { Value = item.Caption ?? string.Empty };
            SQLiteParameter displayName = new SQLiteParameter("@displayName", DbType.String) { Value = item.DisplayName ?? string.Empty };
            SQLiteParameter logicalPath = new SQLiteParameter("@logicalPath", DbType.String) { Value = item.LogicalPath ?? string.Empty };
            SQLiteParameter name = new SQLiteParameter("@name", DbType.String) { Value = item.Name ?? string.Empty };
            SQLiteParameter serverInstance = new SQLiteParameter("@serverInstance", DbType.String) { Value = item.ServerInstance ?? string.Empty };

            return new SQLiteParameter[] { backupSetId, caption, displayName, logicalPath, name, serverInstance };
        }
    }
}

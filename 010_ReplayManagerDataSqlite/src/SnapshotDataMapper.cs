/*
 * Persists Snapshot records in the Snapshots table. Each write comes in two forms: one without a
 * connection argument, run through SqliteHelper, and one on a connection the caller passes in,
 * which lets RestorePointDataMapper run snapshot writes inside its transaction. Update inserts an
 * item whose Persisted flag is false; otherwise it rewrites only the exposed mount point and
 * LastModified, so other columns keep their inserted values. Reads build plain Snapshot objects
 * marked persisted, and ChangeRestorePointId moves every snapshot of one restore point to another
 * ID.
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
    public class SnapshotDataMapper : IDataMapper<Snapshot>, IDataMapperWithConnection<Snapshot>
    {
        private static readonly string insertCommand = @"
INSERT INTO [Snapshots] 
(SnapshotId, RestorePointId, SourceMountPoint, ExposedMountPoint, LastModified, FileSystem, Attributes)
VALUES 
(@snapshotId, @restorePointId, @sourceMountPoint, @exposedMountPoint, @lastModified, @fileSystem, @attributes)";

        /// <summary>
        /// Only these two columns change after insert, and SnapshotId alone identifies the row.
        /// </summary>
        private static readonly string updateCommand = @"
UPDATE [Snapshots] 
SET ExposedMountPoint=@exposedMountPoint,
LastModified=@lastModified
WHERE SnapshotId=@snapshotId";

        private static readonly string deleteCommand = "DELETE FROM Snapshots WHERE SnapshotId=@snapshotId";

        private static readonly string selectCommand = @"
SELECT SnapshotId, RestorePointId, SourceMountPoint, ExposedMountPoint, LastModified, FileSystem, Attributes
FROM [Snapshots]";

        /// <summary>
        /// Moves every snapshot row of the old restore point, with no filter on backup set.
        /// </summary>
        private static readonly string changeRestorePointIdCommand = @"
UPDATE Snapshots 
SET RestorePointId = @newRestorePointId
WHERE RestorePointId = @oldRestorePointId ";

        private static readonly string selectLastModifiedCommand = @"
SELECT SnapshotId, RestorePointId, SourceMountPoint, ExposedMountPoint, LastModified, FileSystem, Attributes
FROM [Snapshots] ORDER BY LastModified DESC LIMIT 1";

        #region IDataMapper<Snapshot> Members

        /// <summary>
        /// Persisted is set only after the insert returns, so an insert that throws leaves the flag
        /// false and a later Update retries as an insert.
        /// </summary>
        public void Add(Snapshot item)
        {
            SqliteHelper.ExecuteNonQuery(insertCommand, GetParameters(item));
            item.Persisted = true;
        }

        public void Add(SQLiteConnection connection, Snapshot item)
        {
            SqliteHelper.ExecuteNonQuery(connection, insertCommand, GetParameters(item));
            item.Persisted = true;
        }

        public void Update(Snapshot item)
        {
            if (item.Persisted)
            {
                SqliteHelper.ExecuteNonQuery(updateCommand, GetParameters(item));
            }
            else
            {
                Add(item);
            }
        }

        /// <summary>
        /// Makes the same choice as Update(Snapshot), but on the caller's connection, so its
        /// statement falls inside any transaction open on that connection.
        /// </summary>
        public void Update(SQLiteConnection connection, Snapshot item)
        {
            if (item.Persisted)
            {
                SqliteHelper.ExecuteNonQuery(connection, updateCommand, GetParameters(item));
            }
            else
            {
                Add(connection, item);
            }
        }

        public void Delete(Snapshot item)
        {
            SqliteHelper.ExecuteNonQuery(deleteCommand, GetParameters(item));
        }

        public void Delete(SQLiteConnection connection, Snapshot item)
        {
            SqliteHelper.ExecuteNonQuery(connection, deleteCommand, GetParameters(item));
        }

        /// <summary>
        /// Returns every snapshot row; an empty table gives an empty list.
        /// </summary>
        public IList<Snapshot> GetAll()
        {
            var retVal = new List<Snapshot>();

            using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(selectCommand, null))
            {
                while (reader.Read())
                {
                    retVal.Add(BuildDataObjectFromRawData(reader));
                }
            }
            return retVal;
        }

        public IList<Snapshot> GetByCriteria(Query query)
        {
            StringBuilder sb = new StringBuilder();
            // The helper fills sb with the select text and the query's conditions and returns the
            // parameters those conditions need.
            SQLiteParameter[] parameters =
                SqliteHelper.BuildStringFromQuery(selectCommand, query, sb);

            var retVal = new List<Snapshot>();

            using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(sb.ToString(), parameters))
            {
                while (reader.Read())
                {
                    retVal.Add(BuildDataObjectFromRawData(reader));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns null when no row matches. key.ToString() must give the same text Guid.ToString()
        /// produced on insert.
        /// </summary>
        public Snapshot GetByKey(object key)
        {
            string fullCommand = string.Format("{0} WHERE SnapshotId=@snapshotId", selectCommand);
            SQLiteParameter param = new SQLiteParameter("@snapshotId", DbType.String);
            param.Value = key.ToString();

            using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(fullCommand, param))
            {
                if (reader.Read())
                {
                    return BuildDataObjectFromRawData(reader);
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the row with the largest LastModified, or null when the table is empty.
        /// </summary>
        public Snapshot GetLastModified()
        {
            using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(selectLastModifiedCommand, null))
            {
                if (reader.Read())
                {
                    return BuildDataObjectFromRawData(reader);
                }
            }
            return null;
        }

        #endregion

        #region Misc


        /// <summary>
        /// Changes the foreign key of every snapshot under oldRestorePointId; when no rows match,
        /// nothing changes.
        /// </summary>
        internal virtual void ChangeRestorePointId(Guid oldRestorePointId, Guid newRestorePointId)
        {
            SQLiteParameter oldId
                = new SQLiteParameter(@"@oldRestorePointId", DbType.String) { Value = oldRestorePointId.ToString() };

            SQLiteParameter newId
                = new SQLiteParameter(@"@newRestorePointId", DbType.String) { Value = newRestorePointId.ToString() };

            SQLiteParameter[] parameters = { newId, oldId };

            // change snapshot fk id
            SqliteHelper.ExecuteNonQuery(changeRestorePointIdCommand, parameters);
        }

        #endregion

        /// <summary>
        /// Casting with as string maps a NULL mount point, file system or attributes column to
        /// null, while the two ID columns are cast directly, so a NULL there throws
        /// InvalidCastException. Persisted is set so a following Update takes the UPDATE path.
        /// </summary>
        protected virtual Snapshot BuildDataObjectFromRawData(IDataRecord rawData)
        {
            return new Snapshot
            {
                SnapshotID = new Guid((string) rawData["SnapshotId"]),
                RestorePointID = new Guid((string) rawData["RestorePointId"]),
                SourceMountPoint = rawData["SourceMountPoint"] as string,
                ExposedMountPoint = rawData["ExposedMountPoint"] as string,
                LastModified = Convert.ToInt64(rawData["LastModified"]),
                FileSystem = rawData["FileSystem"] as string,
                Attributes = rawData["Attributes"] as string,
                Persisted = true
            };
        }

        /// <summary>
        /// Null mount points are stored as empty strings, so a snapshot read back has empty text
        /// rather than null in those fields. FileSystem and Attributes are passed as they are.
        /// </summary>
        protected virtual SQLiteParameter[] GetParameters(Snapshot item)
        {
            SQLiteParameter snapshotId = new SQLiteParameter("@snapshotId", DbType.String) { Value = item.SnapshotID.ToString() };
            SQLiteParameter restorePointId = new SQLiteParameter("@restorePointId", DbType.String) { Value = item.RestorePointID.ToString() };
            SQLiteParameter sourceMtPt = new SQLiteParameter("@sourceMountPoint", DbType.String) { Value = item.SourceMountPoint ?? string.Empty };
            SQLiteParameter exposedMtPt = new SQLiteParameter("@exposedMountPoint", DbType.String) { Value = item.ExposedMountPoint ?? string.Empty };
            SQLiteParameter lastModified = new SQLiteParameter("@lastModified", DbType.String) { Value = item.LastModified };
            SQLiteParameter fileSystem = new SQLiteParameter("@fileSystem", DbType.String) { Value = item.FileSystem };
            SQLiteParameter attributes = new SQLiteParameter("@attributes", DbType.String) { Value = item.Attributes };

            return new[] { snapshotId, restorePointId, sourceMtPt, exposedMtPt, lastModified, fileSystem, attributes };
        }
    }
}

/*
 * Stores RestorePoint objects in the SQLite RestorePoints table and keeps related data in step
 * with the row. Child component links and snapshots are written through their own mappers on the
 * same connection, and three report objects save or delete their reports alongside the row. Add,
 * Update and Delete each open a connection and a transaction, run every step, and commit only at
 * the end. On any exception they log, roll back and rethrow. Reads return RestorePointProxy
 * instances marked persisted. Update hands an unpersisted item to Add, and ChangeRestorePointId
 * rewrites the key in the row and both child tables before saving the item under its new ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using Galnoren.Common.Logging;
using ReplayManager.Data.Model;
using ReplayManager.Data.QueryModel;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;

namespace ReplayManager.Data.Sqlite
{
    public class RestorePointDataMapper : IDataMapper<RestorePoint>
    {
        /// <summary>
        /// Every insert marks the row OnOriginal=1. LastModified is taken from the item rather than
        /// generated here.
        /// </summary>
        private static readonly string insertCommand = @"
INSERT INTO RestorePoints 
(RestorePointId,  BackupSetId,  CreateTime,  CompleteTimeStamp, Exposed,  Imported,  RestoreTime,  BackupState,  Transportable,  FullBackup,  VerificationComplete,  VerificationResult,  Verified,  Keep,  LicenseType,  Notes,  ExtensionOptions, Deleted, LastModified, OnOriginal) 
VALUES 
(@restorePointId, @backupSetId, @createTime, @completeTime, @exposed, @imported, @restoreTime, @backupState, @transportable, @fullBackup, @verificationComplete, @verificationResult, @verified, @keep, @licenseType, @notes, @extensionOptions, @deleted, @lastModified, 1)";

        /// <summary>
        /// Rewrites every stored column except the key pair, matching on both RestorePointId and
        /// BackupSetId, and sets OnOriginal back to 1.
        /// </summary>
        private static readonly string updateCommand = @"
UPDATE RestorePoints 
SET CreateTime=@createTime, 
CompleteTimeStamp=@completeTime, 
Exposed=@exposed, 
Imported=@imported, 
RestoreTime=@restoreTime, 
BackupState=@backupState, 
Transportable=@transportable, 
FullBackup=@fullBackup,
VerificationComplete=@verificationComplete, 
VerificationResult=@verificationResult, 
Verified=@verified,
Keep=@keep,
LicenseType=@licenseType,
Notes=@notes,
ExtensionOptions=@extensionOptions,
Deleted=@deleted,
LastModified=@lastModified,
OnOriginal=1
WHERE RestorePointId=@restorePointId And BackupSetId = @backupSetID";


        /// <summary>
        /// Matches on RestorePointId alone, so the item's BackupSetId plays no part in which row is
        /// removed.
        /// </summary>
        private static readonly string deleteCommand = "DELETE FROM RestorePoints WHERE RestorePointId=@restorePointId";

        /// <summary>
        /// Base query for every read; GetByKey and GetByCriteria append their WHERE clause to this
        /// text. OnOriginal is written by insert and update but is not selected here.
        /// </summary>
        private static readonly string selectCommand = @"
SELECT RestorePointId, BackupSetId, CreateTime, CompleteTimeStamp, Exposed, Imported, RestoreTime, BackupState, Transportable, FullBackup, VerificationComplete, VerificationResult, Verified, Keep, LicenseType, Notes, ExtensionOptions, Deleted, LastModified
FROM RestorePoints";

        /// <summary>
        /// Changes the key of the row that also matches the backup set; child rows are moved
        /// separately by their own mappers.
        /// </summary>
        private static readonly string changeRestorePointIdCommand = @"
UPDATE RestorePoints 
SET RestorePointId = @newRestorePointId
WHERE RestorePointId = @oldRestorePointId AND BackupSetId=@backupSetId";

        /// <summary>
        /// Same columns as selectCommand, limited to the single row with the largest LastModified.
        /// </summary>
        private static readonly string selectLastModifiedCommand = @"
SELECT RestorePointId, BackupSetId, CreateTime, CompleteTimeStamp, Exposed, Imported, RestoreTime, BackupState, Transportable, FullBackup, VerificationComplete, VerificationResult, Verified, Keep, LicenseType, Notes, ExtensionOptions, Deleted, LastModified
FROM RestorePoints ORDER BY LastModified DESC LIMIT 1";

        /// <summary>
        /// Inserts the row, gives each selected component and snapshot the item's ID and writes
        /// them through their mappers, then saves the three reports, all before one commit.
        /// </summary>
        public virtual void Add(RestorePoint item)
        {
            using (var con = new SQLiteConnection(SqliteDataProvider.ConnectionString))
            {
                con.Open();
                // Flags are captured before anything is written so the catch block can restore the
                // in-memory state: the item's own flag as it was, and false on each child that was
                // unsaved at entry, while children already persisted keep true.
                bool wasPersisted = item.Persisted;
                List<RestorePointComponentInfo> unsavedComponents = item.SelectedComponents.Where(c => !c.Persisted).ToList();
                List<Snapshot> unsavedSnapshots = item.Snapshots.Where(s => !s.Persisted).ToList();
                using (SQLiteTransaction transaction = con.BeginTransaction())
                {
                    try
                    {
                        RestorePointComponentDataMapper restorePointComponentDataMapper = new RestorePointComponentDataMapper();
                        SnapshotDataMapper snapshotDataMapper = new SnapshotDataMapper();

                        SqliteHelper.ExecuteNonQuery(con, insertCommand, GetParameters(item));
                        // Set before commit, as on the components and snapshots written next; if
                        // a later step throws, the flags are restored when the transaction rolls
                        // back.
                        item.Persisted = true;
                        // Each child gets the parent's ID first, so a newly inserted child row
                        // carries the right foreign key. Both mappers receive con, so their
                        // statements run on the connection that holds this transaction.
                        foreach (var rpComponent in item.SelectedComponents)
                        {
                            rpComponent.RestorePointID = item.RestorePointID;
                            restorePointComponentDataMapper.Update(con, rpComponent);
                        }

                        foreach (var snapshot in item.Snapshots)
                        {
                            snapshot.RestorePointID = item.RestorePointID;
                            snapshotDataMapper.Update(con, snapshot);
                        }


                        // Reports are saved inside the try, so a failure in any of them also rolls
                        // back the rows written above.
                        RestorePointReport restorePointReport = new RestorePointReport(item);
                        restorePointReport.SaveReport();

                        BackupComponentDocument backupComponentDoc = new BackupComponentDocument(item);
                        backupComponentDoc.SaveReport();

                        WriterMetadataDocument metadataDoc = new WriterMetadataDocument(item);
                        metadataDoc.SaveReport();

                        transaction.Commit();
                    }

                    catch (Exception ex)
                    {
                        Logger.WriteLog("There was an exception adding restore point {0}. Exception: {1}",
                            item.RestorePointID, ex);
                        // The flags are reset before Rollback and the exception is rethrown
                        // unchanged, so the caller sees the failure and can call Add again with
                        // the same objects.
                        item.Persisted = wasPersisted;
                        unsavedComponents.ForEach(c => c.Persisted = false);
                        unsavedSnapshots.ForEach(s => s.Persisted = false);
                        transaction.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// For a persisted item, rewrites the row and writes its snapshots in one transaction, then
        /// saves or deletes the reports depending on Deleted. An unpersisted item goes to Add
        /// instead.
        /// </summary>
        public virtual void Update(RestorePoint item)
        {
            if (item.Persisted)
            {
                using (var con = new SQLiteConnection(SqliteDataProvider.ConnectionString))
                {
                    con.Open();
                    // Only snapshots are captured and written here; SelectedComponents is not
                    // written by this method.
                    List<Snapshot> unsavedSnapshots = item.Snapshots.Where(s => !s.Persisted).ToList();
                    using (SQLiteTransaction transaction = con.BeginTransaction())
                    {
                        try
                        {
                            SnapshotDataMapper snapshotDataMapper = new SnapshotDataMapper();
                            SqliteHelper.ExecuteNonQuery(con, updateCommand, GetParameters(item));

                            // On a proxy, reading Snapshots first loads the stored ones, so those
                            // take the UPDATE path and ones added in memory are inserted.
                            foreach (var snapshot in item.Snapshots)
                            {
                                snapshotDataMapper.Update(con, snapshot);
                            }

                            // Deleted is a flag on the row: the row stays and is saved with
                            // Deleted set, while the three report objects are asked to delete
                            // their reports.
                            if (item.Deleted)
                            {
                                RestorePointReport restorePointReport = new RestorePointReport(item);
                                restorePointReport.DeleteReport();

                                BackupComponentDocument backupComponentDoc = new BackupComponentDocument(item);
                                backupComponentDoc.DeleteReport();

                                WriterMetadataDocument metadataDoc = new WriterMetadataDocument(item);
                                metadataDoc.DeleteReport();
                            }
                            else
                            {
                                RestorePointReport restorePointReport = new RestorePointReport(item);
                                restorePointReport.SaveReport();

                                BackupComponentDocument backupComponentDoc = new BackupComponentDocument(item);
                                backupComponentDoc.SaveReport();

                                WriterMetadataDocument metadataDoc = new WriterMetadataDocument(item);
                                metadataDoc.SaveReport();
                            }

                            transaction.Commit();
                        }

                        catch (Exception ex)
                        {
                            Logger.WriteLog("There was an exception updating restore point {0}. Exception: {1}",
                                item.RestorePointID, ex);
                            // Unlike Add, the item's own Persisted flag is not restored, because
                            // Update does not change it.
                            unsavedSnapshots.ForEach(s => s.Persisted = false);
                            transaction.Rollback();
                            throw;
                        }
                    }
                }
            }
            else
            {
                Add(item);
            }
        }

        /// <summary>
        /// Removes the reports, then each snapshot row, then each component link, then the restore
        /// point row, committing only when all succeed. Persisted flags on the item and its
        /// children are left unchanged.
        /// </summary>
        public virtual void Delete(RestorePoint item)
        {
            using (var con = new SQLiteConnection(SqliteDataProvider.ConnectionString))
            {
                con.Open();
                using (SQLiteTransaction transaction = con.BeginTransaction())
                {
                    try
                    {
                        RestorePointComponentDataMapper restorePointComponentDataMapper = new RestorePointComponentDataMapper();
                        SnapshotDataMapper snapshotDataMapper = new SnapshotDataMapper();

                        RestorePointReport restorePointReport = new RestorePointReport(item);
                        restorePointReport.DeleteReport();

                        BackupComponentDocument backupComponentDoc = new BackupComponentDocument(item);
                        backupComponentDoc.DeleteReport();

                        WriterMetadataDocument metadataDoc = new WriterMetadataDocument(item);
                        metadataDoc.DeleteReport();

                        // Snapshot and component rows go before the parent row, on the same
                        // connection and transaction.
                        foreach (var snapshot in item.Snapshots)
                        {
                            snapshotDataMapper.Delete(con, snapshot);
                        }

                        // Remove our relationship to the restore point components
                        foreach (var rpComponent in item.SelectedComponents)
                        {
                            restorePointComponentDataMapper.Delete(con, rpComponent);
                        }

                        // Remove the restore point
                        SQLiteParameter param = new SQLiteParameter("@restorePointId", DbType.String) { Value = item.RestorePointID.ToString() };
                        // The key is written with Guid.ToString(), the same form GetParameters
                        // stores on insert, so the string comparison in deleteCommand matches.
                        SqliteHelper.ExecuteNonQuery(con, deleteCommand, param);

                        transaction.Commit();
                    }

                    catch (Exception ex)
                    {
                        Logger.WriteLog("There was an exception deleting restore point {0}. Exception: {1}",
                            item.RestorePointID, ex);
                        transaction.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Reads every row, including those flagged Deleted. An empty table gives an empty list.
        /// </summary>
        public virtual IList<RestorePoint> GetAll()
        {
            var retVal = new List<RestorePoint>();

            using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(selectCommand, null))
            {
                while (reader.Read())
                {
                    retVal.Add(BuildDataObjectFromRawData(reader));
                }
            }
            return retVal;
        }

        public virtual IList<RestorePoint> GetByCriteria(Query query)
        {
            StringBuilder sb = new StringBuilder();
            // BuildStringFromQuery writes the select text plus the query's conditions into sb and
            // returns the parameters those conditions use; both are passed to ExecuteReader
            // together.
            SQLiteParameter[] parameters =
                SqliteHelper.BuildStringFromQuery(selectCommand, query, sb);

            var retVal = new List<RestorePoint>();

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
        /// Returns the first row whose RestorePointId equals key.ToString(), or null when none
        /// does. A Guid key matches because rows store the same string form. A null key throws at
        /// ToString.
        /// </summary>
        public virtual RestorePoint GetByKey(object key)
        {
            string fullCommand = string.Format("{0} WHERE RestorePointId=@restorePointId", selectCommand);
            SQLiteParameter param = new SQLiteParameter("@restorePointId", DbType.String);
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
        /// Returns the row with the largest LastModified, or null for an empty table. Unlike the
        /// other readers, this one is not virtual.
        /// </summary>
        public RestorePoint GetLastModified()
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



        /// <summary>
        /// Moves the item to a new ID. The parent row changes first, then the component and
        /// snapshot foreign keys, which are still matched by the old item.RestorePointID. Only
        /// after that is the property itself reassigned, and Save is called with the new value in
        /// place.
        /// </summary>
        public virtual void ChangeRestorePointId(RestorePoint item, Guid newSnapshotId)
        {
            SQLiteParameter backupSetId
                = new SQLiteParameter("@backupSetId", DbType.String) { Value = item.BackupSetID.ToString() };

            SQLiteParameter RestorePointId
                = new SQLiteParameter("@oldRestorePointId", DbType.String) { Value = item.RestorePointID.ToString() };

            SQLiteParameter newId
                = new SQLiteParameter("@newRestorePointId", DbType.String) { Value = newSnapshotId.ToString() };

            // The parameters are named, so their order in the array does not matter. @backupSetId
            // limits the key change to the item's own backup set.
            SQLiteParameter[] parameters = { newId, RestorePointId, backupSetId };

            SqliteHelper.ExecuteNonQuery(changeRestorePointIdCommand, parameters);

            // change componentsd fk id
            new RestorePointComponentDataMapper().ChangeRestorePointId(item.RestorePointID, newSnapshotId);

            // change snapshot fk id
            new SnapshotDataMapper().ChangeRestorePointId(item.RestorePointID, newSnapshotId);

            // change this one
            item.RestorePointID = newSnapshotId;
            item.Save();
        }

        /// <summary>
        /// Turns a database NULL (DBNull) or a null value into an empty string. Any other value
        /// must already be a string, or the cast throws.
        /// </summary>
        private static string GetNonNullStringFromField(IDataRecord rawData, string field)
        {
            return rawData[field] is DBNull ? string.Empty : (string)(rawData[field] ?? string.Empty);
        }

        /// <summary>
        /// Builds a RestorePointProxy so snapshots and documents load lazily, and marks it
        /// Persisted so a later Update issues an UPDATE rather than an INSERT. Columns are cast
        /// directly, so a NULL in any cast column throws InvalidCastException. Notes maps NULL to
        /// an empty string, ExtensionOptions maps it to null, and LastModified goes through
        /// Convert.ToInt64, which accepts any numeric storage type.
        /// </summary>
        protected virtual RestorePoint BuildDataObjectFromRawData(IDataRecord rawData)
        {
            return new RestorePointProxy
            {
                RestorePointID = new Guid(((string)rawData["RestorePointId"])),
                BackupSetID = new Guid((string)rawData["BackupSetId"]),
                CreateTimeStamp = (DateTime)rawData["CreateTime"],
                CompleteTimeStamp = (DateTime)rawData["CompleteTimeStamp"],
                Exposed = (bool)rawData["Exposed"],
                Imported = (bool)rawData["Imported"],
                RestoreTime = (DateTime)rawData["RestoreTime"],
                BackupState = (BackupStatus)rawData["BackupState"],
                Transportable = (bool)rawData["Transportable"],
                FullBackup = (bool)rawData["FullBackup"],
                VerificationComplete = (DateTime)rawData["VerificationComplete"],
                VerificationResult = (VerificationState)rawData["VerificationResult"],
                Verified = (bool)rawData["Verified"],
                Keep = (bool)rawData["Keep"],
                LicenseType = (int)rawData["LicenseType"],
                Notes = GetNonNullStringFromField(rawData, "Notes"),
                ExtensionOptions = rawData["ExtensionOptions"] as string,
                Deleted = (bool)rawData["Deleted"],
                LastModified = Convert.ToInt64(rawData["LastModified"]),
                Persisted = true
            };
        }

        /// <summary>
        /// Produces the 19 named parameters shared by insertCommand and updateCommand. Guids are
        /// stored in their ToString form, the form every lookup in this file compares against.
        /// BackupState is passed as the enum value, while VerificationResult is cast to int first;
        /// both are declared DbType.Int32.
        /// </summary>
        protected virtual SQLiteParameter[] GetParameters(RestorePoint item)
        {
            SQLiteParameter restorePointId = new SQLiteParameter("@restorePointId", DbType.String) { Value = item.RestorePointID.ToString() };
            SQLiteParameter backupSetId = new SQLiteParameter("@backupSetId", DbType.String) { Value = item.BackupSetID.ToString() };
            SQLiteParameter createTime = new SQLiteParameter("@createTime", DbType.DateTime) { Value = item.CreateTimeStamp };
            SQLiteParameter completeTimeStamp = new SQLiteParameter("@completeTime", DbType.DateTime) { Value = item.CompleteTimeStamp };
            SQLiteParameter exposed = new SQLiteParameter("@exposed", DbType.Boolean) { Value = item.Exposed };
            SQLiteParameter imported = new SQLiteParameter("@imported", DbType.Boolean) { Value = item.Imported };
            SQLiteParameter restoreTime = new SQLiteParameter("@restoreTime", DbType.DateTime) { Value = item.RestoreTime };
            SQLiteParameter backupState = new SQLiteParameter("@backupState", DbType.Int32) { Value = item.BackupState };
            SQLiteParameter transportable = new SQLiteParameter("@transportable", DbType.Boolean) { Value = item.Transportable };
            SQLiteParameter fullBackup = new SQLiteParameter("@fullBackup", DbType.Boolean) { Value = item.FullBackup };
            SQLiteParameter verificationComplete = new SQLiteParameter("@verificationComplete", DbType.DateTime) { Value = item.VerificationComplete };
            SQLiteParameter verificationResult = new SQLiteParameter("@verificationResult", DbType.Int32) { Value = (int)item.VerificationResult };
            SQLiteParameter verified = new SQLiteParameter("@verified", DbType.Boolean) { Value = item.Verified };
            SQLiteParameter keep = new SQLiteParameter("@keep", DbType.Boolean) { Value = item.Keep };
            SQLiteParameter licenseType = new SQLiteParameter("@licenseType", DbType.Int32) { Value = item.LicenseType };
            SQLiteParameter notes = new SQLiteParameter("@notes", DbType.String) { Value = item.Notes };
            SQLiteParameter extensionOptions = new SQLiteParameter("@extensionOptions", DbType.String) { Value = item.ExtensionOptions };
            SQLiteParameter deleted = new SQLiteParameter("@deleted", DbType.Boolean) { Value = item.Deleted };
            SQLiteParameter lastModified = new SQLiteParameter("@lastModified", DbType.Int64) { Value = item.LastModified };

            return new[] { restorePointId, backupSetId, createTime, completeTimeStamp, exposed, imported, restoreTime, backupState, transportable, fullBackup, verificationComplete, verificationResult, verified, keep, licenseType, notes, extensionOptions, deleted, lastModified };
        }
    }
}

/*
 * Maps backup sets to rows of the BackupSets table and keeps their components, schedule and report
 * file in step. Add, Update and Delete each open their own connection and transaction and pass
 * that connection to ComponentDataMapper, so component rows commit or roll back with the set row;
 * the BackupSetReport file is saved or deleted before the commit. Update falls back to Add for an
 * unsaved set and otherwise syncs components by diffing stored against selected ones. Reads build
 * a BackupSetProxy marked persisted, so later saves take the update path and related data loads on
 * first use.
 */
using ReplayManager.Data.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using Galnoren.Common.Logging;

using ReplayManager.Data.QueryModel;
using ReplayManagerAPI.Extension;

namespace ReplayManager.Data.Sqlite
{
    public class BackupSetDataMapper : IDataMapper<BackupSet>
    {
        #region private static fields

        /// <summary>
        /// INSERT and UPDATE share the parameters made by GetParameters, so a new column needs a
        /// matching parameter there and a read in BuildDataObjectFromRawData.
        /// </summary>
        private static readonly string insertCommand = @"
INSERT INTO BackupSets 
(BackupSetId, CreateTime, Description, ExtensionName, FullBackup, LastRun, LastSuccess, RetentionCount, RetentionType, Transportable, VerificationInfo, VolumeBackup, AppId, ExtensionOptions, Deleted, LastModified)
VALUES 
(@backupSetId, @createTime, @description, @extension, @full, @lastRun, @lastSuccess, @retentionCount, @retentionType, @transportable, @verificationInfo, @volumeBackup, @appId, @extensionOptions, @deleted, @lastModified)";
        private static readonly string updateCommand = @"
UPDATE BackupSets 
SET Description=@description, 
CreateTime=@createTime, 
Description=@description, 
ExtensionName=@extension, 
FullBackup=@full, 
LastRun=@lastRun, 
LastSuccess=@lastSuccess, 
RetentionCount=@retentionCount, 
RetentionType=@retentionType, 
Transportable=@transportable, 
VerificationInfo=@verificationInfo, 
VolumeBackup=@volumeBackup, 
AppId=@appId, 
ExtensionOptions=@extensionOptions,
Deleted=@deleted,
LastModified=@lastModified
WHERE BackupSetId=@backupSetId";
        /// <summary>
        /// Removes only the set row; Delete clears the set's components and schedule first, in the
        /// same transaction.
        /// </summary>
        private static readonly string deleteCommand = @"DELETE FROM BackupSets WHERE BackupSetId=@backupSetId";
        private static readonly string selectCommand = @"
SELECT BackupSetId, CreateTime, Description, ExtensionName, FullBackup, LastRun, LastSuccess, RetentionCount, RetentionType, Transportable, VerificationInfo, VolumeBackup, AppId, ExtensionOptions, Deleted, LastModified
FROM BackupSets";

        /// <summary>
        /// Yields at most the one row with the largest LastModified; GetLastModified returns null
        /// when the table is empty.
        /// </summary>
        private static readonly string selectLastModifiedCommand = @"
SELECT BackupSetId, CreateTime, Description, ExtensionName, FullBackup, LastRun, LastSuccess, RetentionCount, RetentionType, Transportable, VerificationInfo, VolumeBackup, AppId, ExtensionOptions, Deleted, LastModified
FROM BackupSets ORDER BY LastModified DESC LIMIT 1";
        #endregion

        #region IDataMapper<BackupSet>

        public virtual void Add(BackupSet item)
        {
            using (var connection = new SQLiteConnection(SqliteDataProvider.ConnectionString))
            {
                connection.Open();
                // Both are captured before any write so the catch block can restore the flags: the
                // set's own value, and false on just those components that were unsaved at the
                // start.
                bool wasPersisted = item.Persisted;
                List<BackupSetComponentInfo> unsavedComponents = item.SelectedComponents.Where(c => !c.Persisted).ToList();
                using (var transaction = connection.BeginTransaction())
                    try
                    {
                        ComponentDataMapper cdm = new ComponentDataMapper();
                        // Persisted is set on the set and its components as they are written. If
                        // a later step throws, the flags are restored when the insert is rolled
                        // back.
                        SqliteHelper.ExecuteNonQuery(connection, insertCommand, GetParameters(item));
                        item.Persisted = true;

                        // ComponentDataMapper.Update inserts, but throws InvalidOperationException
                        // for a component already marked persisted, so every selected component
                        // must be unsaved here or the whole add rolls back.
                        foreach (BackupSetComponentInfo i in item.SelectedComponents)
                        {
                            // Each component takes the set's ID before insertion so its row points
                            // at this set.
                            i.BackupSetID = item.BackupSetID;
                            cdm.Update(connection, i);
                        }

                        // The report file is written before Commit, so a failure while writing it
                        // also rolls back the set and component rows.
                        new BackupSetReport(item).SaveReport();
                        transaction.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        Logger.WriteLog("There was an exception adding backup set {0}. Exception: {1}", item.BackupSetID, ex);
                        item.Persisted = wasPersisted;
                        unsavedComponents.ForEach(c => c.Persisted = false);
                        transaction.Rollback();
                        // Rethrown after rollback, so the caller sees the original exception and
                        // the database keeps none of this add.
                        throw;
                    }
            }
        }

        public virtual void Update(BackupSet item)
        {
            // A set that was never saved goes through Add instead; sets built by
            // BuildDataObjectFromRawData are marked persisted and take the update path.
            if (!item.Persisted)
            {
                Add(item);
                return;
            }

            using (var connection = new SQLiteConnection(SqliteDataProvider.ConnectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                    try
                    {
                        ComponentDataMapper cdm = new ComponentDataMapper();

                        SqliteHelper.ExecuteNonQuery(connection, updateCommand, GetParameters(item));

                        // A set marked Deleted keeps its row, with the deletion state saved by the
                        // UPDATE above, but loses its report file, and its stored components are
                        // left as they are.
                        if (item.Deleted == DeletionStateEnum.Deleted)
                        {
                            new BackupSetReport(item).DeleteReport();
                        }
                        else
                        {
                            // A null component list leaves the stored components alone, while an
                            // empty list removes them all.
                            if (item.SelectedComponents != null)
                            {
                                IList<BackupSetComponentInfo> existingComponents = BackupSetComponentInfo.GetComponentsByBackupSetID(item.BackupSetID);
                                // Example, if the comparer matches A, B and C only to themselves:
                                // stored {A, B} and selected {B, C} give toDelete {A} and toAdd
                                // {C}, and B is untouched.
                                IList<BackupSetComponentInfo> toDelete = existingComponents.Except(item.SelectedComponents, new BackupSetComponentInfoComparer()).ToList();
                                IList<BackupSetComponentInfo> toAdd = item.SelectedComponents.Except(existingComponents, new BackupSetComponentInfoComparer()).ToList();

                                if (toDelete.Count > 0)
                                {
                                    Logger.WriteLogDebug("{0} component(s) to delete from backup set {1}", toDelete.Count, item.BackupSetID);
                                    foreach (BackupSetComponentInfo i in toDelete)
                                    {
                                        cdm.Delete(connection, i);
                                    }
                                }

                                if (toAdd.Count > 0)
                                {
                                    Logger.WriteLogDebug("{0} component(s) to add to backup set {1}", toAdd.Count, item.BackupSetID);
                                    foreach (BackupSetComponentInfo i in toAdd)
                                    {
                                        i.BackupSetID = item.BackupSetID;
                                        // A selected component can carry Persisted=true, such as
                                        // one loaded from the table, which would make
                                        // ComponentDataMapper.Update throw; clearing the flag lets
                                        // the row be inserted.
                                        i.Persisted = false;
                                        cdm.Update(connection, i);
                                    }
                                }
                            }

                            // For a proxy this writes the file only when its report changed since
                            // the last save.
                            new BackupSetReport(item).SaveReport();
                        }

                        transaction.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        Logger.WriteLog("There was an exception updating backup set {0}. Exception: {1}", item.BackupSetID, ex);
                        transaction.Rollback();
                        throw;
                    }
            }
        }

        public virtual void Delete(BackupSet item)
        {
            using (var connection = new SQLiteConnection(SqliteDataProvider.ConnectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                    try
                    {
                        ComponentDataMapper cdm = new ComponentDataMapper();
                        // The report file, the schedule if one exists and each selected component
                        // go before the set row itself; an exception at any step rolls back the
                        // database deletes.
                        new BackupSetReport(item).DeleteReport();
                        if (ExecutionSchedule.GetExecutionSchedule(item.BackupSetID) != null)
                            ExecutionScheduleDataMapper.Delete(connection, item.BackupSetID);
                        // On a proxy, SelectedComponents loads the stored components on first
                        // access, so their rows are deleted even if they were never read before.
                        foreach (BackupSetComponentInfo i in item.SelectedComponents)
                        {
                            cdm.Delete(connection, i);
                        }
                        var backupSetId = new SQLiteParameter("@backupSetId", System.Data.DbType.String) { Value = item.BackupSetID.ToString() };
                        SqliteHelper.ExecuteNonQuery(connection, deleteCommand, backupSetId);
                        transaction.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        Logger.WriteLog("There was an exception deleting backup set {0}. Exception: {1}", item.BackupSetID, ex);
                        transaction.Rollback();
                        throw;
                    }
            }
        }

        public virtual IList<BackupSet> GetAll()
        {
            List<BackupSet> backupSets = new List<BackupSet>();

            // The null cast selects the ExecuteReader overload taking a parameter array, so the
            // query runs with no parameters.
            using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(selectCommand, (SQLiteParameter[])null))
            {
                while (reader.Read())
                {
                    backupSets.Add(BuildDataObjectFromRawData(reader));
                }
            }

            return backupSets;
        }

        public virtual IList<BackupSet> GetByCriteria(Query query)
        {
            StringBuilder queryString = new StringBuilder();
            // BuildStringFromQuery fills queryString with SQL built from selectCommand and the
            // query, and returns the parameters that SQL uses.
            SQLiteParameter[] parameters = SqliteHelper.BuildStringFromQuery(selectCommand, query, queryString);

            List<BackupSet> backupSets = new List<BackupSet>();

            using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(queryString.ToString(), parameters))
            {
                while (reader.Read())
                {
                    backupSets.Add(BuildDataObjectFromRawData(reader));
                }
            }

            return backupSets;
        }

        public virtual BackupSet GetByKey(object key)
        {
            // BackupSetId is stored as a Guid's string form, so key must format the same way, as a
            // Guid does; only the first matching row is read, and null is returned when none
            // matches.
            string byKey = string.Format("{0} WHERE BackupSetId=@backupSetId", selectCommand);

            SQLiteParameter parameter = new SQLiteParameter("@backupSetId", DbType.String) { Value = key.ToString() };

            using (SQLiteDataReader reader = SqliteHelper.ExecuteReader(byKey, parameter))
            {
                if (reader.Read())
                {
                    return BuildDataObjectFromRawData(reader);
                }
            }

            return null;
        }

        public BackupSet GetLastModified()
        {
            using (var reader = SqliteHelper.ExecuteReader(selectLastModifiedCommand, (SQLiteParameter[])null))
            {
                if (reader.Read())
                {
                    return BuildDataObjectFromRawData(reader);
                }
            }

            return null;
        }

        #endregion

        protected virtual BackupSet BuildDataObjectFromRawData(IDataRecord rawData)
        {
            // Every row becomes a BackupSetProxy with Persisted set, so components, report and
            // restore points load lazily and a later Update issues an UPDATE. Non-string columns
            // use direct casts, so a NULL in any of them throws; string columns read NULL as null.
            BackupSet backupSet = new BackupSetProxy()
            {
                BackupSetID = new Guid((string)rawData["BackupSetId"]),
                CreateTimeStamp = (DateTime)rawData["CreateTime"],
                Description = rawData["Description"] as string,
                ExtensionName = rawData["ExtensionName"] as string,
                FullBackup = (bool)rawData["FullBackup"],
                LastRun = (DateTime)rawData["LastRun"],
                LastSuccess = (DateTime)rawData["LastSuccess"],
                RetentionCount = (int)rawData["RetentionCount"],
                RetentionType = (RetentionType)rawData["RetentionType"],
                Transportable = (bool)rawData["Transportable"],
                VerificationInfo = rawData["VerificationInfo"] as string,
                VolumeBasedBackup = (bool)rawData["VolumeBackup"],
                AppID = (int)rawData["AppId"],
                ExtensionOptions = rawData["ExtensionOptions"] as string,
                Deleted = (DeletionStateEnum)rawData["Deleted"],
                LastModified = Convert.ToInt64(rawData["LastModified"]),
                Persisted = true
            };

            // Any error reading the schedule is swallowed and leaves Schedule unset; assigning a
            // found schedule through the proxy setter also marks it loaded, so the proxy does not
            // query it again.
            try
            {
                ExecutionSchedule schedule = ExecutionSchedule.GetExecutionSchedule(backupSet.BackupSetID);
                if (schedule != null)
                    backupSet.Schedule = schedule;
            }
            catch { }

            return backupSet;
        }

        protected virtual SQLiteParameter[] GetParameters(BackupSet item)
        {
            // BackupSetID is stored as its string form, and RetentionType and Deleted as integers,
            // which BuildDataObjectFromRawData casts back.
            SQLiteParameter backupSetId = new SQLiteParameter("@backupSetId", DbType.String) { Value = item.BackupSetID.ToString() };
            SQLiteParameter createTime = new SQLiteParameter("@createTime", DbType.DateTime) { Value = item.CreateTimeStamp };
            SQLiteParameter description = new SQLiteParameter("@description", DbType.String) { Value = item.Description };
            SQLiteParameter extension = new SQLiteParameter("@extension", DbType.String) { Value = item.ExtensionName };
            SQLiteParameter full = new SQLiteParameter("@full", DbType.Boolean) { Value = item.FullBackup };
            SQLiteParameter lastRun = new SQLiteParameter("@lastRun", DbType.DateTime) { Value = item.LastRun };
            SQLiteParameter lastSuccess = new SQLiteParameter("@lastSuccess", DbType.DateTime) { Value = item.LastSuccess };
            SQLiteParameter retentionCount = new SQLiteParameter("@retentionCount", DbType.Int32) { Value = item.RetentionCount };
            SQLiteParameter retentionType = new SQLiteParameter("@retentionType", DbType.Int32) { Value = (int)item.RetentionType };
            SQLiteParameter transportable = new SQLiteParameter("@transportable", DbType.Boolean) { Value = item.Transportable };
            SQLiteParameter verificationInfo = new SQLiteParameter("@verificationInfo", System.Data.DbType.String) { Value = item.VerificationInfo };
            SQLiteParameter volumeBackup = new SQLiteParameter("@volumeBackup", System.Data.DbType.Boolean) { Value = item.VolumeBasedBackup };

            SQLiteParameter appId = new SQLiteParameter("@appId", System.Data.DbType.Int32) { Value = item.AppID };
            SQLiteParameter extensionOptions = new SQLiteParameter("@extensionOptions", DbType.String) { Value = item.ExtensionOptions };
            SQLiteParameter deleted = new SQLiteParameter("@deleted", System.Data.DbType.Int32) { Value = (int)item.Deleted };
            SQLiteParameter lastModified = new SQLiteParameter("@lastModified", System.Data.DbType.Int64) { Value = item.LastModified };

            // The array order differs from the SQL column order; each value is bound by its
            // parameter name.
            return new SQLiteParameter[] { backupSetId, description, createTime, extension, full, lastRun, lastSuccess, retentionCount, retentionType, transportable, verificationInfo, volumeBackup, appId, extensionOptions, deleted, lastModified };
        }
    }
}

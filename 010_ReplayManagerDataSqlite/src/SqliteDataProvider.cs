/*
 * Creates, upgrades and copies the SQLite database behind the data layer, and hands the base
 * provider a data mapper for each model type. The database path and connection string live in
 * static fields that every instance shares. The constructor creates the folder and file when
 * needed and builds the full schema on a new file. It then runs the one-time upgrade check under a
 * shared lock. That check reads the stored schema version, backs up an older database and moves it
 * forward one version at a time through a dictionary of SQL scripts and delegates, ends the
 * process when the version cannot be handled, and then asks for write-ahead logging. Replication
 * checkpoints the log, then copies the database file and two subfolders to another path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Galnoren.Common.Logging;
using ReplayManager.Data.Model;

namespace ReplayManager.Data.Sqlite
{
    /// <summary>
    /// Instances keep no state of their own; everything lives in static fields, so changing
    /// DataFolder or DatabaseFilePath affects every provider. The upgrade check runs at most once
    /// per process and is not repeated after a path change.
    /// </summary>
    public class SqliteDataProvider : BaseDataProvider
    {

        #region Constants & Fields

        /// <summary>
        /// This is the version a new database is stamped with and the target every upgrade runs
        /// toward. SchemaUpdates needs an entry for each version from the oldest supported one up
        /// to this value minus one. Raising this number without adding the matching entry makes
        /// PerformDbSchemaUpdates return false, and the process exits.
        /// </summary>
        private const int INT_DB_SCHEMA_VERSION = 11;

        private static string dbFileName = @"ReplayManager.db";

        /// <summary>
        /// The default folder is a fixed two-level subpath under the machine-wide application data
        /// folder. It is built once when the type loads and is replaced only through the two path
        /// properties.
        /// </summary>
        private static string dataFolder = string.Format(@"{0}\Galnoren\ReplayManager", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));

        private static string dbLocationFormat = @"{0}\{1}";
        /// <summary>
        /// The full database path joins the folder and file name with a backslash; the backup and
        /// replication paths are built the same way, so every path in this class uses backslash
        /// separators.
        /// </summary>
        private static string dbLocation = string.Format(dbLocationFormat, dataFolder, dbFileName);

        // The mappers begin their own transactions, so a connection must not join an ambient one: under
        // Mono each thread that opens a WS-* channel keeps one that never ends, and a connection enlisted
        // in it holds the database's write lock for as long.
        private static string connectionStringFormat = @"Data Source={0};Enlist=False";
        /// <summary>
        /// Both path setters rebuild this string, and every connection opened in this class uses
        /// it.
        /// </summary>
        private static string connectionString = string.Format(connectionStringFormat, dbLocation);

        /// <summary>
        /// Each key is the schema version an update starts from, and applying the entry for version
        /// N leaves the database at N + 1. Each value is a SQL string, a SchemaUpdateDelegate or a
        /// SchemaUpdateDelegateWithoutTransaction.
        /// </summary>
        private static Dictionary<int, object> SchemaUpdates = GetSchemaUpdateDictionary();

        /// <summary>
        /// This lock guards database creation and the upgrade. Monitor locks are reentrant, so the
        /// constructor can hold it while CheckForSchemaUpdates and PerformDbSchemaUpdates take it
        /// again on the same thread.
        /// </summary>
        private static Object lockObject = new Object();
        /// <summary>
        /// The flag is set once the upgrade check has succeeded and is never cleared. It is
        /// volatile so that the unlocked fast-path reads in the double-checked locks see the write
        /// made under the lock.
        /// </summary>
        private static volatile bool isUpdateDone = false;

        /// <summary>
        /// This lock is separate from lockObject, so only one replication runs at a time and it
        /// does not wait on schema work.
        /// </summary>
        private static Object replicationLockObject = new Object();

        #endregion

        #region Provider Specific Fields and Properties

        public static string ConnectionString
        {
            get { return SqliteDataProvider.connectionString; }
        }

        public static string DataFolder
        {
            get
            {
                return SqliteDataProvider.dataFolder;
            }
            set
            {
                SqliteDataProvider.dataFolder = value;
                // The file name stays fixed: a value of D:\Data gives a database path of
                // D:\Data\ReplayManager.db, and the connection string is rebuilt from it.
                dbLocation = string.Format(dbLocationFormat, value, dbFileName);
                connectionString = string.Format(connectionStringFormat, dbLocation);
            }
        }

        public static string DatabaseFilePath
        {
            get { return SqliteDataProvider.dbLocation; }
            set
            {
                dbLocation = value;

                // The folder and connection string follow only when a backslash appears after the
                // first character. For example, C:\x\y.db gives position 4, folder C:\x and a new
                // connection string. A bare y.db gives -1 and changes only the value this getter
                // returns.
                int pos = dbLocation.LastIndexOf(@"\");
                if (pos > 0)
                {
                    SqliteDataProvider.dataFolder = dbLocation.Substring(0, pos);
                    connectionString = string.Format(connectionStringFormat, dbLocation);
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The lock keeps two providers built at the same time from both creating the file or both
        /// building the schema. Each step logs and swallows its own exceptions, so construction
        /// does not throw, and a failed creation still goes on to the upgrade check.
        /// </summary>
        public SqliteDataProvider()
        {
            lock (SqliteDataProvider.lockObject)
            {
                try
                {
                    if (!Directory.Exists(SqliteDataProvider.dataFolder))
                    {
                        Directory.CreateDirectory(SqliteDataProvider.dataFolder);
                    }

                    // A zero-length file counts as missing and is recreated, because it holds no
                    // tables and no version.
                    if (!File.Exists(SqliteDataProvider.dbLocation) ||
                        new FileInfo(SqliteDataProvider.dbLocation).Length == 0)
                    {
                        Logger.WriteLog("Creating Database File at {0}", SqliteDataProvider.dbLocation);
                        // The schema built next is already at INT_DB_SCHEMA_VERSION, so the
                        // upgrade check that follows finds nothing to apply.
                        SQLiteConnection.CreateFile(SqliteDataProvider.dbLocation);
                        SqliteDataProvider.CreateInitialTableSchema();
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Exception caught while creating the database. Exception: {0}", e);
                }

                try
                {
                    // This runs for each new instance but returns at once after the first success
                    // in the process.
                    CheckForSchemaUpdates();
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Exception caught while upgrading the database. Exception: {0}", e);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The stored version decides between stopping, doing nothing and upgrading; afterwards WAL
        /// mode is requested. Every branch that cannot go on ends the process inside
        /// PanicStopInvalidDatabase, so reaching the end means the schema is current.
        /// </summary>
        private void CheckForSchemaUpdates()
        {
            if (SqliteDataProvider.isUpdateDone)
            {
                return; // No need to check again
            }

            lock (SqliteDataProvider.lockObject)
            {
                if (SqliteDataProvider.isUpdateDone)
                {
                    return; // Someone else may have already updated the flag
                }

                using (SQLiteConnection connection = new SQLiteConnection(SqliteDataProvider.ConnectionString))
                {
                    connection.Open();

                    int currentVersion = GetDbSchemaVersion(connection);
                    // Zero or below covers the -1 that GetDbSchemaVersion returns when neither
                    // version store holds a value.
                    if (currentVersion <= 0)
                    {
                        Logger.WriteEventError("The Replay Manager database returned an invalid schema version ({0}).", currentVersion);
                        PanicStopInvalidDatabase(connection);
                    }
                    else if (currentVersion > SqliteDataProvider.INT_DB_SCHEMA_VERSION)
                    {
                        // There is no downgrade path, so a version above the application's also
                        // stops the process.
                        Logger.WriteLog("DB version is {0}, while application is only at schema version {1}", currentVersion, SqliteDataProvider.INT_DB_SCHEMA_VERSION);
                        Logger.WriteEventWarning("The database used by Galnoren Replay Manager is from a newer version.  Using this database with an older version is not recommended.  Please upgrade Galnoren Replay Manager.");
                        PanicStopInvalidDatabase(connection);
                    }
                    else if (currentVersion == SqliteDataProvider.INT_DB_SCHEMA_VERSION)
                    {
                        Logger.WriteLog("DB schema is at expected version ({0})", currentVersion);
                    }
                    else if (currentVersion < SqliteDataProvider.INT_DB_SCHEMA_VERSION)
                    {
                        // First backup the current database
                        Logger.WriteLog("DB Upgrade needed.  Current Schema: {0}, Required Schema: {1}", currentVersion, SqliteDataProvider.INT_DB_SCHEMA_VERSION);
                        // The backup name carries a timestamp with one-second resolution.
                        // File.Copy here does not overwrite, so a name clash or any other copy
                        // failure is only logged and the upgrade goes ahead without a copy.
                        string backupFileName = string.Format(@"{0}\ReplayManagerBackup-{1}.db", SqliteDataProvider.dataFolder, DateTime.Now.ToString("yyyyMMdd_HHmmss"));
                        try
                        {
                            File.Copy(SqliteDataProvider.dbLocation, backupFileName);
                        }
                        catch (Exception e)
                        {
                            Logger.WriteLog("Error while making backup copy of the Database: {0}", e);
                        }

                        // Now check the schema
                        if (!PerformDbSchemaUpdates(connection))
                        {
                            PanicStopInvalidDatabase(connection);
                        }
                    }

                    // This line is reached only when the version is usable, because every other
                    // branch exits the process.
                    SetJournalMode(connection);

                    // This also marks the equal-version case as done; after an upgrade,
                    // PerformDbSchemaUpdates has already set the flag.
                    SqliteDataProvider.isUpdateDone = true;
                }
            }

        }

        /// <summary>
        /// This method never returns. It gathers what diagnostics it can, logs them as an event
        /// error, flushes the log and ends the process with exit code 255. The finally block makes
        /// the exit happen even if building or writing the message throws.
        /// </summary>
        private void PanicStopInvalidDatabase(SQLiteConnection connection)
        {
            try
            {
                StringBuilder msg = new StringBuilder();
                // Each probe has its own catch, so one failure still leaves the other probes'
                // lines in the message.
                try
                {
                    int currentVersion = GetDbSchemaVersion(connection);
                    msg.AppendLine(string.Format("Current Database Schema:  {0}", currentVersion));
                    msg.AppendLine(string.Format("Required Database Schema: {0}", SqliteDataProvider.INT_DB_SCHEMA_VERSION));
                }
                catch
                {
                    msg.AppendLine("Unable to read the current DB schema.");
                }

                try
                {
                    if (!File.Exists(SqliteDataProvider.dbLocation))
                    {
                        msg.AppendLine("Database does not exists");
                    }
                    else
                    {
                        if (new FileInfo(SqliteDataProvider.dbLocation).Length == 0)
                        {
                            msg.AppendLine("Database is an empty file.");
                        }
                    }
                }
                catch
                {
                    msg.AppendLine("Unable to check database file existance and size.");
                }

                Logger.WriteEventError("Unable to update the Replay Manager database.  Shutting down the RMS service to prevent errors.  Please try restarting the service.  If the problem persist, please contact Fabrikam Galnoren Copilot support for assistance. \r\n\r\n{0}", msg.ToString());
                Logger.FlushLog();
            }
            finally
            {
                Thread.Sleep(2500);     // Sleep a couple seconds to let the event log messages commit before aborting.
                System.Environment.Exit(0xff);
            }
        }

        /// <summary>
        /// An older database is brought up to INT_DB_SCHEMA_VERSION one version per loop pass, and
        /// each step commits on its own. The method returns true when the work is already done or
        /// the loop reaches the target, and false on the first step that is missing or throws.
        /// </summary>
        private bool PerformDbSchemaUpdates(SQLiteConnection connection)
        {
            if (SqliteDataProvider.isUpdateDone)
            {
                return true;  // No need to check again
            }

            lock (SqliteDataProvider.lockObject)
            {
                if (SqliteDataProvider.isUpdateDone)
                {
                    return true;  // Someone else may have already updated the flag
                }

                // Check and update the Schema Version Property if needed.
                // Versions 1-7 did not update that property, so it needs to be caught up here.
                int current = GetDbSchemaVersion(connection);
                if (current < INT_DB_SCHEMA_VERSION)
                {
                    SqliteHelper.ExecuteNonQuery(connection, string.Format(@"PRAGMA user_version = {0};", current));
                }

                // The version is read again from the database on each pass, so progress comes from
                // what a step actually stored. Starting from 8, entries 8, 9 and 10 run and leave
                // version 11, which ends the loop.
                while (GetDbSchemaVersion(connection) < SqliteDataProvider.INT_DB_SCHEMA_VERSION)
                {
                    int currentVersion = GetDbSchemaVersion(connection);
                    int results = 0;

                    // A gap in the dictionary cannot be skipped, so the upgrade stops here and the
                    // caller ends the process.
                    if (!SqliteDataProvider.SchemaUpdates.ContainsKey(currentVersion))
                    {
                        Logger.WriteLog("No update could be found.  Current version: [{0}], Schema version: [{1}]", currentVersion, SqliteDataProvider.INT_DB_SCHEMA_VERSION);
                        return false;
                    }

                    var updateType = SqliteDataProvider.SchemaUpdates[currentVersion];

                    // This branch serves steps that cannot run inside a transaction. The step and
                    // the two version bumps are separate writes, so a failure after the step keeps
                    // its change while the old version stays recorded.
                    if (updateType is SchemaUpdateDelegateWithoutTransaction)
                    {
                        try
                        {
                            results = (updateType as SchemaUpdateDelegateWithoutTransaction).Invoke(connection, currentVersion);
                            Logger.WriteLog("Schema update delegate (no transaction) from version {0} affected {1} rows.", currentVersion, results);

                            using (SQLiteCommand cmd2 = connection.CreateCommand())
                            {
                                if (currentVersion < SqliteDataProvider.INT_DB_SCHEMA_VERSION)
                                {
                                    // Both stores advance together: the single DatabaseInfo row
                                    // goes up by one, and user_version is set to the step's
                                    // target.
                                    cmd2.CommandText = @"UPDATE DatabaseInfo SET SchemaVersion = (SchemaVersion + 1) WHERE rowid=1";
                                    cmd2.ExecuteNonQuery();
                                }
                                cmd2.CommandText = string.Format(@"PRAGMA user_version = {0};", currentVersion + 1);
                                results = cmd2.ExecuteNonQuery();
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLog("There was an exception while performing the schema update from version {0} to {1}. Exception: {2}", currentVersion, currentVersion + 1, ex);
                            Logger.WriteEventError("There was an exception while performing the schema update from version {0} to {1}. Exception: {2}", currentVersion, currentVersion + 1, ex);
                            return false;
                        }
                    }
                    else
                    {
                        // String scripts and SchemaUpdateDelegate steps share one transaction with
                        // the version bumps, so a step and its new version number commit or roll
                        // back together.
                        using (SQLiteTransaction dbTran = connection.BeginTransaction())
                        {
                            try
                            {
                                if (updateType is string)
                                {
                                    string sql = updateType as string;
                                    using (SQLiteCommand cmd = connection.CreateCommand())
                                    {
                                        cmd.CommandText = sql;
                                        // A string entry may hold several statements separated by
                                        // semicolons, and they run as this one command.
                                        results = cmd.ExecuteNonQuery();
                                        Logger.WriteLog("Schema update from version {0} affected {1} rows.  SQL Statement(s):\r\n{2}", currentVersion, results, sql);
                                    }
                                }
                                else if (updateType is SchemaUpdateDelegate)
                                {
                                    results = (updateType as SchemaUpdateDelegate).Invoke(connection, dbTran, currentVersion);
                                    Logger.WriteLog("Schema update delegate from version {0} affected {1} rows.", currentVersion, results);
                                }
                                else
                                {
                                    Logger.WriteLog("There was an unexpected update type while performing the schema update from version {0} to {1}. Type: {2}", currentVersion, currentVersion + 1, updateType.GetType());
                                    // Any other entry type counts as a failed step: the throw
                                    // leads to a rollback and a false result.
                                    throw new Exception("The DB update was not of the expected type.");
                                }

                                using (SQLiteCommand cmd2 = connection.CreateCommand())
                                {
                                    if (currentVersion < SqliteDataProvider.INT_DB_SCHEMA_VERSION)
                                    {
                                        cmd2.CommandText = @"UPDATE DatabaseInfo SET SchemaVersion = (SchemaVersion + 1) WHERE rowid=1";
                                        cmd2.ExecuteNonQuery();
                                    }
                                    cmd2.CommandText = string.Format(@"PRAGMA user_version = {0};", currentVersion + 1);
                                    results = cmd2.ExecuteNonQuery();
                                }

                                dbTran.Commit();
                            }
                            catch (Exception ex)
                            {
                                Logger.WriteLog("There was an exception while performing the schema update from version {0} to {1}. Exception: {2}", currentVersion, currentVersion + 1, ex);
                                Logger.WriteEventError("There was an exception while performing the schema update from version {0} to {1}. Exception: {2}", currentVersion, currentVersion + 1, ex);
                                dbTran.Rollback();
                                return false;
                            }
                        }
                    }
                }

                SqliteDataProvider.isUpdateDone = true;
            }

            return true;
        }

        protected int GetDbSchemaVersion(SQLiteConnection connection)
        {
            using (SQLiteCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = @"PRAGMA user_version";

                using (SQLiteDataReader rdr = cmd.ExecuteReader())
                {
                    try
                    {
                        if (rdr.HasRows)
                        {
                            rdr.Read();

                            // SQLite starts user_version at zero, so zero is treated as not set
                            // and the code falls through to the table.
                            if (rdr.GetInt32(0) > 0)
                            {
                                return rdr.GetInt32(0);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog("Error getting user_version from database schema. Exception: {0}", ex);
                    }
                }

                // The same command is reused with new text; the first reader has already been
                // disposed by then.
                cmd.CommandText = @"SELECT [SchemaVersion] FROM DatabaseInfo";

                using (SQLiteDataReader rdr = cmd.ExecuteReader())
                {
                    try
                    {
                        if (rdr.HasRows)
                        {
                            rdr.Read();

                            // Only the first row is read; the upgrade keeps that row current by
                            // updating rowid 1.
                            return rdr.GetInt32(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLog("Error reading the SchemaVersion from the DatabaseInfo table. Exception: {0}", ex);
                    }
                }
            }

            // In case all else fails and we don't have version information stored in the database
            return -1;
        }

        /// <summary>
        /// A database already past a key never runs that entry again, so changing an existing entry
        /// affects only databases still below it.
        /// </summary>
        private static Dictionary<int, object> GetSchemaUpdateDictionary()
        {
            // Entries 1 to 4, 6, 8 and 10 are plain SQL. Entry 2 rewrites VerificationResult 0 to
            // 3 only where Verified = 1. Entry 3 adds Deleted and LastModified columns defaulting
            // to 0, which entry 4 then indexes. Entry 10 adds OnOriginal and sets it to 1 on every
            // existing row.
            return new Dictionary<int, object>
            {
                { 1, @"    ALTER TABLE [RestorePoints] ADD [ExtensionOptions] VARCHAR(256);
                               ALTER TABLE [BackupSets] ADD [ExtensionOptions] VARCHAR(256);" },
                { 2, @"UPDATE RestorePoints SET VerificationResult = 3 WHERE VerificationResult = 0 AND Verified = 1" },
                { 3, @"    ALTER TABLE [BackupSets] ADD [Deleted] BOOLEAN DEFAULT 0;
                               ALTER TABLE [BackupSets] ADD [LastModified] BIGINT DEFAULT 0;
                               ALTER TABLE [ExecutionSchedule] ADD [Deleted] BOOLEAN DEFAULT 0;
                               ALTER TABLE [ExecutionSchedule] ADD [LastModified] BIGINT DEFAULT 0;
                               ALTER TABLE [RestorePoints] ADD [Deleted] BOOLEAN DEFAULT 0;
                               ALTER TABLE [RestorePoints] ADD [LastModified] BIGINT DEFAULT 0;
                               ALTER TABLE [SnapShots] ADD [LastModified] BIGINT DEFAULT 0;" },
                { 4, @"    CREATE INDEX [IDX_SNAPSHOTS_LASTMODIFIED] ON [Snapshots]( [LastModified]  ASC );
                               CREATE INDEX [IDX_RESTOREPOINTS_LASTMODIFIED] ON [RestorePoints]( [LastModified]  ASC, [Deleted]  ASC ) ;
                               CREATE INDEX [IDX_EXECUTIONSCHEDULE_LASTMODIFIED] ON [ExecutionSchedule]( [LastModified]  ASC, [Deleted]  ASC ) ;
                               CREATE INDEX [IDX_BACKUPSETS_LASTMODIFIED] ON [BackupSets]( [LastModified]  ASC, [Deleted]  ASC );" },
                { 5, new SchemaUpdateDelegateWithoutTransaction((connection, version)  =>
                        {
                            // Entry 5 raises the page size to 4096 bytes when it is smaller. It is
                            // the only entry run without a transaction, because it closes and
                            // reopens the connection and VACUUM cannot run inside a transaction.
                            try
                            {
                                // This needs to be created outside a transaction
                                var oldPageSize = SqliteHelper.ExecuteScalar(connection, @"PRAGMA page_size;");
                                // For example, a page size of 1024 takes this branch and returns
                                // 1, while a database already at 4096 returns 0 and is left
                                // unchanged. The value is parsed from its string form, whatever
                                // numeric type the scalar comes back as.
                                if (int.Parse(oldPageSize.ToString()) < 4096)
                                {
                                    // Make sure we are not in a transaction
                                    connection.Close();
                                    // The caller's connection object is reopened in place, so the
                                    // loop keeps using it after this step.
                                    connection.Open();

                                    SqliteHelper.ExecuteNonQuery(connection, @"PRAGMA page_size = 4096;");
                                    // This will allow the new page size to go in to affect.
                                    SqliteHelper.ExecuteNonQuery(connection, "VACUUM;");
                                    return 1;
                                }

                                return 0;
                            }
                            catch (Exception ex)
                            {
                                Logger.WriteLog("Exception during page size upgrade: {0}", ex);
                                // The exception is rethrown so the caller logs the step as failed
                                // and returns false.
                                throw;
                            }
                        })
                },
                { 6, @"    ALTER TABLE [SnapShots] ADD [FileSystem] NVARCHAR(16);
                               ALTER TABLE [SnapShots] ADD [Attributes] NVARCHAR(256);" },
                { 7, new SchemaUpdateDelegate((connection, dbTrans, version) => 
                        {
                            // Entry 7 rebuilds BackupSets by rename, create, copy and drop,
                            // because SQLite's ALTER TABLE cannot change existing column
                            // definitions. The new table gives ExtensionOptions a default and
                            // declares Deleted as INT. Columns are copied by position, so the
                            // SELECT list must follow the new table's column order. The result is
                            // the sum of the four statement results.
                            return
                                    0 + 

                                    SqliteHelper.ExecuteNonQuery(connection, @"ALTER TABLE [main].[BackupSets] RENAME TO [v7_BackupSets];") +

                                    SqliteHelper.ExecuteNonQuery(connection, @"CREATE TABLE [main].[BackupSets] ([BackupSetId] VARCHAR(38) PRIMARY KEY 
                                ,[Description] NVARCHAR(256)
                                ,[CreateTime] DATETIME
                                ,[ExtensionName] VARCHAR(128)
                                ,[FullBackup] BOOLEAN
                                ,[LastRun] DATETIME
                                ,[LastSuccess] DATETIME
                                ,[RetentionCount] INT
                                ,[RetentionType] INT
                                ,[Transportable] BOOLEAN
                                ,[VerificationInfo] TEXT
                                ,[VolumeBackup] BOOLEAN
                                ,[AppId] INT
                                ,[ExtensionOptions] VARCHAR(256) DEFAULT ('') 
                                ,[Deleted] INT DEFAULT (0) 
                                ,[LastModified] BIGINT DEFAULT (0) );") + 

                                    SqliteHelper.ExecuteNonQuery(connection, @"INSERT INTO [main].[BackupSets] SELECT [BackupSetId]
                                ,[Description]
                                ,[CreateTime]
                                ,[ExtensionName]
                                ,[FullBackup]
                                ,[LastRun]
                                ,[LastSuccess]
                                ,[RetentionCount]
                                ,[RetentionType]
                                ,[Transportable]
                                ,[VerificationInfo]
                                ,[VolumeBackup]
                                ,[AppId]
                                ,[ExtensionOptions]
                                ,[Deleted]
                                ,[LastModified] FROM [main].[v7_BackupSets];") + 

                                    SqliteHelper.ExecuteNonQuery(connection, @"DROP TABLE [main].[v7_BackupSets];");
                        })
                },
                { 8, @"ALTER TABLE [RestorePoints] ADD [Notes] VARCHAR(256) DEFAULT """";" },
                { 9, new SchemaUpdateDelegate((connection, dbTrans, version) => {
                        // Entry 9 adds retry settings and stamps every existing restore point with
                        // LicenseType 2. It then fills a new RestorePointComponentInfo by joining
                        // each restore point to its backup set's ComponentInfo rows. For example,
                        // a set with 3 components and 2 restore points yields 6 rows, and restore
                        // points whose set has no components get none.
                        return
                            0 +

                            SqliteHelper.ExecuteNonQuery(connection, @"    ALTER TABLE [ExecutionSchedule] ADD [RetryInterval] INT DEFAULT 1;
    			          ALTER TABLE [ExecutionSchedule] ADD [MaximumRetryCount] INT DEFAULT 0;
	                      ALTER TABLE [RestorePoints] ADD [LicenseType] INT;
                          UPDATE [RestorePoints] SET [LicenseType] = 2;") +

                            SqliteHelper.ExecuteNonQuery(connection, @"CREATE TABLE [RestorePointComponentInfo] (
                    [RestorePointId] VARCHAR(38),
                    [Caption] NVARCHAR(256),
                    [DisplayName] NVARCHAR(256),
                    [Name] NVARCHAR(256),
                    [ServerInstance] NVARCHAR(256),
                    [LogicalPath] NVARCHAR(256))") +

                            SqliteHelper.ExecuteNonQuery(connection, @"CREATE INDEX [IDX_RESTOREPOINTCOMPONENTINFO_RESTOREPOINTID] ON [RestorePointComponentInfo]([RestorePointId] DESC)") +

                            SqliteHelper.ExecuteNonQuery(connection, @"INSERT INTO [main].[RestorePointComponentInfo] SELECT 
                            [RestorePointId],
                            [Caption],
                            [DisplayName],
                            [Name],
                            [ServerInstance],
                            [LogicalPath]
                            FROM [main].[RestorePoints] Inner Join ComponentInfo On
                            ComponentInfo.BackupSetId = RestorePoints.BackupSetId;");
                    })
                },
                { 10, @"    ALTER TABLE [RestorePoints] ADD [OnOriginal] BOOLEAN DEFAULT 1;
                                UPDATE [RestorePoints] SET [OnOriginal] = 1" }
            };
        }

        /// <summary>
        /// The database is left in WAL mode when possible. Only SQLiteException is caught; a
        /// failure is logged and work goes on in the current journal mode.
        /// </summary>
        private static void SetJournalMode(SQLiteConnection connection)
        {
            bool foundWal = false;

            try
            {
                object journalMode = SqliteHelper.ExecuteScalar(connection, "PRAGMA journal_mode;");

                if (journalMode != null)
                {
                    // The scalar may come back as a non-string type, so it is compared through its
                    // string form, ignoring case.
                    string journalModeText = journalMode is string ? (string)journalMode : journalMode.ToString();
                    if (journalModeText.Equals("wal", StringComparison.InvariantCultureIgnoreCase))
                    {
                        foundWal = true;
                    }
                    else
                    {
                        // Try to enable WAL mode.
                        journalMode = SqliteHelper.ExecuteScalar(connection, "PRAGMA journal_mode = wal;");
                        // Setting the mode returns the mode now in effect, which stays at the old
                        // value when WAL cannot be enabled. That is why the reply is checked
                        // rather than assumed.
                        journalModeText = journalMode is string ? (string)journalMode : journalMode.ToString();
                        if (journalModeText.Equals("wal", StringComparison.InvariantCultureIgnoreCase))
                        {
                            foundWal = true;
                        }
                    }
                }
            }
            catch (SQLiteException ex)
            {
                Logger.WriteLog("An exception occurred checking the database's journal mode: {0}", ex);
            }

            if (!foundWal)
            {
                Logger.WriteLog("Unable to set database into Write-Ahead Logging. This will be reattempted next time the service restarts.");
            }
        }

        /// <summary>
        /// A new database is built directly at INT_DB_SCHEMA_VERSION, so its tables must match the
        /// result of running every SchemaUpdates entry. A schema change therefore needs both an
        /// edit here and a new entry with the version raised. The statements run one by one on a
        /// single connection, without a transaction.
        /// </summary>
        private static void CreateInitialTableSchema()
        {
            Logger.WriteLog("Entering Method");

            using (SQLiteConnection connection = new SQLiteConnection(SqliteDataProvider.ConnectionString))
            {
                connection.Open();

                // Page size needs to be set before creating any tables
                SqliteHelper.ExecuteNonQuery(connection, @"PRAGMA page_size = 4096;");

                // WAL is requested before any table exists. CheckForSchemaUpdates requests it
                // again later, and that call finds wal and changes nothing.
                SetJournalMode(connection);

                // Create Database Information (e.g. Schema Version)
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE TABLE DatabaseInfo (SchemaVersion integer)");
                SqliteHelper.ExecuteNonQuery(connection, string.Format(@"INSERT INTO DatabaseInfo (SchemaVersion) VALUES ({0})", INT_DB_SCHEMA_VERSION));
                SqliteHelper.ExecuteNonQuery(connection, string.Format(@"PRAGMA user_version = {0};", INT_DB_SCHEMA_VERSION));

                // Create Backup Set Table
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE TABLE [BackupSets] (
                    [BackupSetId] VARCHAR(38) PRIMARY KEY,
                    [Description] NVARCHAR(256),
                    [CreateTime] DATETIME,
                    [ExtensionName] VARCHAR(128),
                    [FullBackup] BOOLEAN,
                    [LastRun] DATETIME,
                    [LastSuccess] DATETIME,
                    [RetentionCount] INT,
                    [RetentionType] INT,
                    [Transportable] BOOLEAN,
                    [VerificationInfo] TEXT,
                    [VolumeBackup] BOOLEAN,
                    [AppId] INT,
                    [ExtensionOptions] VARCHAR(256) DEFAULT """",
                    [Deleted] INT DEFAULT 0,
                    [LastModified] BIGINT DEFAULT 0)");

                // Each keyed table also gets a unique descending index on its key column,
                // alongside the primary key.
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE UNIQUE INDEX [IDX_BACKUPSETS] ON [BackupSets] ([BackupSetId] DESC)");

                // Create Restore Point Table
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE TABLE [RestorePoints] (
                    [RestorePointId] VARCHAR(38) PRIMARY KEY,
                    [BackupSetId] VARCHAR(38),
                    [CreateTime] DATETIME,
                    [CompleteTimeStamp] DATETIME,
                    [Exposed] BOOLEAN,
                    [Imported] BOOLEAN,
                    [RestoreTime] DATETIME,
                    [Transportable] BOOLEAN,
                    [FullBackup] BOOLEAN,
                    [BackupState] INT,
                    [VerificationComplete] DATETIME,
                    [VerificationResult] INT DEFAULT 1,
                    [Verified] BOOLEAN,
                    [Keep] BOOLEAN,
					[LicenseType] INT,
                    [Notes] VARCHAR(256) DEFAULT """",
                    [ExtensionOptions] VARCHAR(256) DEFAULT """",
                    [Deleted] BOOLEAN DEFAULT 0,
                    [LastModified] BIGINT DEFAULT 0,
                    [OnOriginal] BOOLEAN DEFAULT 1)");

                SqliteHelper.ExecuteNonQuery(connection, @"CREATE UNIQUE INDEX [IDX_RESTOREPOINTS] ON [RestorePoints] ([RestorePointId] DESC)");
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE INDEX [IDX_RESTOREPOINTS_BACKUPSETID] ON [RestorePoints]([BackupSetId] DESC)");
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE INDEX [IDX_RESTOREPOINTS_KEEP] ON [RestorePoints]([Keep] DESC)");
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE INDEX [IDX_RESTOREPOINTS_BACKUPSTATE] ON [RestorePoints]([BackupState] DESC)");

                // Create Snapshot Table
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE TABLE [Snapshots] (
                    [SnapshotId] VARCHAR(38) UNIQUE NOT NULL PRIMARY KEY,
                    [RestorePointId] VARCHAR(38),
                    [SourceMountPoint] NVARCHAR(256),
                    [ExposedMountPoint] NVARCHAR(256),
                    [LastModified] BIGINT DEFAULT 0,
                    [FileSystem] NVARCHAR(16),
                    [Attributes] NVARCHAR(256))");

                SqliteHelper.ExecuteNonQuery(connection, @"CREATE UNIQUE INDEX [IDX_SNAPSHOTS] ON [Snapshots] ([SnapshotId] DESC)");
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE INDEX [IDX_SNAPSHOTS_RESTOREPOINTID] ON [Snapshots] ([RestorePointId] DESC)");

                // Create Component Table
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE TABLE [ComponentInfo] (
                    [BackupSetId] VARCHAR(38),
                    [Caption] NVARCHAR(256),
                    [DisplayName] NVARCHAR(256),
                    [Name] NVARCHAR(256),
                    [ServerInstance] NVARCHAR(256),
                    [LogicalPath] NVARCHAR(256))");

                SqliteHelper.ExecuteNonQuery(connection, @"CREATE INDEX [IDX_COMPONENTINFO_BACKUPSETID] ON [ComponentInfo]([BackupSetId] DESC)");

                // Create Restore Point Component Table
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE TABLE [RestorePointComponentInfo] (
                    [RestorePointId] VARCHAR(38),
                    [Caption] NVARCHAR(256),
                    [DisplayName] NVARCHAR(256),
                    [Name] NVARCHAR(256),
                    [ServerInstance] NVARCHAR(256),
                    [LogicalPath] NVARCHAR(256))");

                SqliteHelper.ExecuteNonQuery(connection, @"CREATE INDEX [IDX_RESTOREPOINTCOMPONENTINFO_RESTOREPOINTID] ON [RestorePointComponentInfo]([RestorePointId] DESC)");

                // Create Execution Schedule Table
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE TABLE [ExecutionSchedule] (
                    [BackupSetId] VARCHAR(38) PRIMARY KEY,
                    [Daily] BOOLEAN,
                    [DayNumber] INT,
                    [OccurringDays] INT,
                    [Enabled] BOOLEAN,
                    [ScheduleEnd] DATETIME,
                    [OccursEvery] INT,
                    [DayOccurrenceInMonth] INT,
                    [Monthly] BOOLEAN,
                    [MinuteInterval] INT,
                    [Recurring] BOOLEAN,
                    [ScheduleStart] DATETIME,
                    [Weekly] BOOLEAN,
                    [RetryInterval] INT DEFAULT 1,
                    [MaximumRetryCount] INT DEFAULT 0,
                    [Deleted] BOOLEAN DEFAULT 0,
                    [LastModified] BIGINT DEFAULT 0)");

                SqliteHelper.ExecuteNonQuery(connection, @"CREATE UNIQUE INDEX [IDX_EXECUTIONSCHEDULE] ON [ExecutionSchedule] ([BackupSetId] DESC)");

                // These four indexes have the same names and definitions as entry 4, so new and
                // upgraded databases end up with the same indexes.
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE INDEX [IDX_SNAPSHOTS_LASTMODIFIED] ON [Snapshots]( [LastModified]  ASC );");

                SqliteHelper.ExecuteNonQuery(connection, @"CREATE INDEX [IDX_RESTOREPOINTS_LASTMODIFIED] ON [RestorePoints]( [LastModified]  ASC, [Deleted]  ASC ) ;");
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE INDEX [IDX_EXECUTIONSCHEDULE_LASTMODIFIED] ON [ExecutionSchedule]( [LastModified]  ASC, [Deleted]  ASC ) ;");
                SqliteHelper.ExecuteNonQuery(connection, @"CREATE INDEX [IDX_BACKUPSETS_LASTMODIFIED] ON [BackupSets]( [LastModified]  ASC, [Deleted]  ASC );");
            }
        }

        /// <summary>
        /// Each call returns a new mapper instance chosen by exact type match; a subtype of a
        /// listed model reaches the throw.
        /// </summary>
        protected override IDataMapper<T> GetDataMapper<T>()
        {
            Type type = typeof(T);

            if (type == typeof(BackupSet))
                return (IDataMapper<T>)new BackupSetDataMapper();

            else if (type == typeof(RestorePoint))
                return (IDataMapper<T>)new RestorePointDataMapper();

            else if (type == typeof(RestorePointComponentInfo))
                return (IDataMapper<T>)new RestorePointComponentDataMapper();

            else if (type == typeof(BackupSetComponentInfo))
                return (IDataMapper<T>)new ComponentDataMapper();

            else if (type == typeof(ExecutionSchedule))
                return (IDataMapper<T>)new ExecutionScheduleDataMapper();

            else if (type == typeof(Snapshot))
                return (IDataMapper<T>)new SnapshotDataMapper();

            else if (type == typeof(DbSchemaVersion))
                return (IDataMapper<T>)new DbSchemaVersionDataMapper();

            else
                throw new MissingDataProviderException(string.Format("Missing data provider for type '{0}'.", type));
        }

        #endregion

        #region Replication

        /// <summary>
        /// The database file and the BackupDocs and Reports subfolders are copied from the data
        /// folder into path, overwriting what is there. A null or empty path does nothing. Failures
        /// are logged or dropped, so the method does not throw to its caller.
        /// </summary>
        public override void ReplicateToCopyPath(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                    return;

                if (!Directory.Exists(path))
                {
                    Logger.WriteLog("Replication directory does not exist. [{0}]", path);
                    // The directory is created under the replication lock, and the existence check
                    // after it decides whether to go on.
                    lock (SqliteDataProvider.replicationLockObject)
                    {
                        Directory.CreateDirectory(path);
                    }

                    if (!Directory.Exists(path))
                    {
                        Logger.WriteLog("Replication directory cannot be created. [{0}]", path);

                        return;
                    }
                }

                // Trailing backslashes are trimmed so that each join adds exactly one: E:\Copy\
                // becomes E:\Copy, and the file lands at E:\Copy\ReplayManager.db.
                string targetFolder = path.TrimEnd('\\');
                List<string> subFolders = new List<string>();
                subFolders.Add("BackupDocs");
                subFolders.Add("Reports");

                lock (SqliteDataProvider.replicationLockObject)
                {
                    try
                    {
                        // Moves committed write-ahead log pages into the main file before copying it.
                        using (SQLiteConnection connection = new SQLiteConnection(SqliteDataProvider.ConnectionString))
                        {
                            connection.Open();
                            SqliteHelper.ExecuteScalar(connection, @"PRAGMA wal_checkpoint(FULL);");
                        }

                        // Any earlier copy is overwritten. If the checkpoint or the copy fails,
                        // the error is dropped silently and the subfolders are still copied.
                        File.Copy(SqliteDataProvider.dbLocation, string.Format(@"{0}\{1}", targetFolder, SqliteDataProvider.dbFileName), true);
                    }
                    catch { }

                    // Each subfolder is copied on its own, so one failing does not stop the other.
                    foreach (string subFolderName in subFolders)
                    {
                        try
                        {
                            string sourceFolder = string.Format(@"{0}\{1}", SqliteDataProvider.dataFolder, subFolderName);
                            string subFolder = string.Format(@"{0}\{1}", targetFolder, subFolderName);

                            ReplicateFolder(sourceFolder, subFolder);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception caught during DB replication: {0}", ex);
            }
        }

        /// <summary>
        /// The top-level files of sourceFolder are mirrored into replicaFolder. Every source file
        /// is copied with overwrite; then, with deleteExtras, replica files whose names match no
        /// source name (ignoring case) are removed. Subdirectories are not copied. The method
        /// returns false when the replica folder cannot be made or a listing fails.
        /// </summary>
        private static bool ReplicateFolder(string sourceFolder, string replicaFolder, bool deleteExtras = true)
        {
            try
            {
                if (!Directory.Exists(replicaFolder))
                {
                    Directory.CreateDirectory(replicaFolder);
                }

                if (!Directory.Exists(replicaFolder))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(@"Exception while creating directory [{0}]: {1}", replicaFolder, ex);
                return false;
            }

            try
            {
                DirectoryInfo source = new DirectoryInfo(sourceFolder);
                // A missing source folder makes this call throw after the replica folder has
                // already been created, and the method returns false.
                FileInfo[] sourceFiles = source.GetFiles();
                foreach (FileInfo fi in sourceFiles)
                {
                    try
                    {
                        // Files are copied one at a time; a file whose copy fails is skipped and
                        // the rest still go.
                        File.Copy(fi.FullName, string.Format(@"{0}\{1}", replicaFolder, fi.Name), true);
                    }
                    catch { }
                }

                if (deleteExtras)
                {
                    DirectoryInfo replica = new DirectoryInfo(replicaFolder);
                    FileInfo[] replicaFiles = replica.GetFiles();

                    // For example, with source files a.txt and B.pdf and replica files A.TXT,
                    // b.pdf and c.log, only c.log is deleted, because the name match ignores case.
                    // Each replica file is checked by a linear scan of sourceFiles.
                    foreach (FileInfo fi in replicaFiles.Where(fi => sourceFiles.All(a => !string.Equals(a.Name, fi.Name, StringComparison.InvariantCultureIgnoreCase))))
                    {
                        try
                        {
                            fi.Delete();
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(@"Exception while replicating files to [{0}]: {1}", replicaFolder, ex);
                return false;
            }

            return true;
        }

        #endregion
    }
}

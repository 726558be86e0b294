/*
 * Exercises the data model's save, read, change tracking, purge, sync and schema upgrade against
 * the SQLite provider. The static constructor points the provider at a temporary folder before any
 * test runs, so all tests but the upgrade test share one database there. That shared database and
 * the static DataFolder are why the assembly attribute turns off parallel runs. Each test builds
 * its own rows through NewBackupSet and asserts only on those rows or on bounds they set. The
 * upgrade test starts the provider in separate application domains on a second folder, so the
 * shared database is left alone.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ReplayManager.Data;
using ReplayManager.Data.Model;
using ReplayManager.Data.QueryModel;
using ReplayManager.Data.Sqlite;
using ReplayManagerAPI.Extension;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReplayManagerDataSqlite.Tests
{
    /// <summary>
    /// Runs the model of 009 against the SQLite provider of 010, chosen through App.config as the
    /// service chooses it, on a database in a fresh folder.
    /// </summary>
    public class SqliteProviderTests
    {
        /// <summary>
        /// A random name makes the folder new for each test run, so a database left by an earlier
        /// run is never picked up; it is fixed once per process.
        /// </summary>
        private static readonly string folder = Path.Combine(Path.GetTempPath(), "rm-db-" + Path.GetRandomFileName());

        /// <summary>
        /// Runs before the first test instance is built, so DataFolder is set before any test
        /// reaches the provider or the model classes.
        /// </summary>
        static SqliteProviderTests()
        {
            SqliteDataProvider.DataFolder = folder;
        }

        /// <summary>
        /// Asked of the factory on each use; the tests use it for the generic queries that the
        /// model classes do not wrap.
        /// </summary>
        private static IDataAccessProvider Provider
        {
            get { return DataAccessProviderFactory.GetDataProvider(); }
        }

        /// <summary>
        /// Builds an unsaved set with a new random ID and one selected component, with
        /// RetentionCount 3 for the read-back check.
        /// </summary>
        private static BackupSet NewBackupSet(string description)
        {
            var backupSet = new BackupSet
            {
                BackupSetID = Guid.NewGuid(),
                Description = description,
                ExtensionName = "Volumes",
                CreateTimeStamp = DateTime.Now,
                RetentionCount = 3,
                RetentionType = RetentionType.Sets,
                Transportable = true,
            };
            // The component carries the set's own BackupSetID, which ties it to this set once the
            // set is saved.
            backupSet.SelectedComponents.Add(new BackupSetComponentInfo { BackupSetID = backupSet.BackupSetID, Name = "E:\\", DisplayName = "Data (E:)", Caption = "E:", LogicalPath = "", ServerInstance = "" });
            return backupSet;
        }

        [Fact]
        public void CreatesDatabaseAndReadsBackBackupSetWithComponentsAndSchedule()
        {
            var backupSet = NewBackupSet("nightly");
            backupSet.Schedule = new ExecutionSchedule { Enabled = true, Recurring = true, Daily = true, OccursEvery = 1, ScheduleStart = new DateTime(2024, 1, 5, 22, 0, 0), ScheduleEnd = DateTime.MaxValue, RetryInterval = 5, MaximumRetryCount = 2 };
            backupSet.Save();

            // The upgrade test at the end reads this same mark as 11 once RestorePoints has its
            // OnOriginal column.
            Assert.Equal(11, DbSchemaVersion.GetDbSchemaVersion().DbVersion);

            var read = BackupSet.GetBackupSet(backupSet.BackupSetID);
            Assert.Equal("nightly", read.Description);
            Assert.Equal(3, read.RetentionCount);
            // NewBackupSet never sets Deleted, so this checks that a saved set comes back Active.
            Assert.Equal(DeletionStateEnum.Active, read.Deleted);
            // Assert.Single fails on zero or on two components and hands back the one found.
            var component = Assert.Single(read.SelectedComponents);
            Assert.Equal("Data (E:)", component.DisplayName);
            Assert.NotNull(read.Schedule);
            Assert.True(read.Schedule.Daily);
            // The start time must come back to the second, not only the date.
            Assert.Equal(new DateTime(2024, 1, 5, 22, 0, 0), read.Schedule.ScheduleStart);
            Assert.Equal(2, read.Schedule.MaximumRetryCount);
        }

        [Fact]
        public void SnapshotsAddedToANewRestorePointAreSaved()
        {
            var backupSet = NewBackupSet("with restore point");
            backupSet.Save();

            // CreateNewRestorePoint hands back the point as read from the database.
            RestorePoint restorePoint = backupSet.CreateNewRestorePoint(Guid.NewGuid());
            // Two snapshots with different mount points, so the read-back can tell them apart.
            restorePoint.AddSnapshot(new Snapshot { SnapshotID = Guid.NewGuid(), SourceMountPoint = "E:\\", FileSystem = "NTFS" });
            restorePoint.AddSnapshot(new Snapshot { SnapshotID = Guid.NewGuid(), SourceMountPoint = "F:\\", FileSystem = "NTFS" });
            restorePoint.Save();

            var read = RestorePoint.GetRestorePoint(restorePoint.RestorePointID);
            Assert.Equal(backupSet.BackupSetID, read.BackupSetID);
            // Sorted before comparing because the order rows come back in is not asserted.
            Assert.Equal(new[] { "E:\\", "F:\\" }, read.Snapshots.Select(s => s.SourceMountPoint).OrderBy(s => s));
            // The restore point reports the one component of its parent set.
            Assert.Single(read.SelectedComponents);
            // A second read of the stored point does not double its snapshots.
            Assert.Equal(2, read.Snapshots.Count);
        }

        [Fact]
        public void SnapshotOfAFailedSaveIsStoredWhenTheSaveIsRetried()
        {
            var backupSet = NewBackupSet("retried save");
            backupSet.Save();
            RestorePoint restorePoint = backupSet.CreateNewRestorePoint(Guid.NewGuid());
            restorePoint.AddSnapshot(new Snapshot { SnapshotID = Guid.NewGuid(), SourceMountPoint = "E:\\", FileSystem = "NTFS" });
            restorePoint.AddToReportLog("Backup", "snapshot taken");

            // A folder where the report file goes makes the report write, and so the save, fail.
            string reportPath = Path.Combine(folder, "Reports", "Backup" + restorePoint.RestorePointID + ".txt");
            Directory.CreateDirectory(reportPath);
            // ThrowsAny passes for any exception type, because the kind the failed report write
            // raises is not pinned down.
            Assert.ThrowsAny<Exception>(() => restorePoint.Save());
            // With the blocking folder gone, the second Save can write the report.
            Directory.Delete(reportPath);
            restorePoint.Save();

            // Exactly one snapshot: the retry neither drops the snapshot added before the failed
            // save nor stores it twice.
            Assert.Single(RestorePoint.GetRestorePoint(restorePoint.RestorePointID).Snapshots);
        }

        [Fact]
        public void LatestChangesReturnOnlyRowsModifiedAfterTheMarker()
        {
            var first = NewBackupSet("first");
            // A schedule is saved with each set so that GetLastModified<ExecutionSchedule> has
            // rows from this test.
            first.Schedule = new ExecutionSchedule { Enabled = true, ScheduleStart = DateTime.Now };
            first.Save();
            var second = NewBackupSet("second");
            second.Schedule = new ExecutionSchedule { Enabled = true, ScheduleStart = DateTime.Now };
            second.Save();

            // The marker is first's own stamp and the comparison is strictly after it, so first is
            // left out and second, saved later, is kept; rows from earlier tests are older than
            // the marker.
            var latest = BackupSet.GetLatestBackupSets(first.LastModified);
            Assert.Contains(latest, b => b.BackupSetID == second.BackupSetID);
            Assert.DoesNotContain(latest, b => b.BackupSetID == first.BackupSetID);

            // Parallel runs are off, so second is the newest backup set in the database and its
            // stamp is the maximum.
            Assert.Equal(second.LastModified, Provider.GetLastModified<BackupSet>().LastModified);
            Assert.Equal(second.Schedule.LastModified, Provider.GetLastModified<ExecutionSchedule>().LastModified);

            RestorePoint older = second.CreateNewRestorePoint(Guid.NewGuid());
            older.BackupState = BackupStatus.Successful;
            older.Save();
            RestorePoint newer = second.CreateNewRestorePoint(Guid.NewGuid());
            newer.BackupState = BackupStatus.Successful;
            newer.Save();
            RestorePoint failed = second.CreateNewRestorePoint(Guid.NewGuid());
            failed.BackupState = BackupStatus.Failed;
            failed.Save();

            // newer and failed were both saved after the marker, yet only newer comes back, so the
            // failed state is filtered out as well as the older time.
            var latestPoints = RestorePoint.GetLatestRestorePoints(older.LastModified);
            Assert.Equal(new[] { newer.RestorePointID }, latestPoints.Select(r => r.RestorePointID));
        }

        [Fact]
        public void PurgeRemovesOnlyDeletedRowsOlderThanThirtyDays()
        {
            // 31 days back, one day past the limit in the test's name, as UTC ticks, the form
            // these tests give LastModified.
            long old = DateTime.Now.AddDays(-31).ToUniversalTime().Ticks;

            var oldDeleted = NewBackupSet("old deleted");
            // SyncObject is set on each row here whose LastModified is backdated; the recent rows
            // leave both untouched.
            oldDeleted.SyncObject = true;
            oldDeleted.Deleted = DeletionStateEnum.Deleted;
            oldDeleted.LastModified = old;
            oldDeleted.Save();
            var recentDeleted = NewBackupSet("recent deleted");
            recentDeleted.Save();
            // Deleted now, so it is within the 30 days and must survive the purge.
            BackupSet.Delete(recentDeleted);
            // Old but never deleted, so it must survive; it is also the parent of both restore
            // points.
            var oldActive = NewBackupSet("old active");
            oldActive.SyncObject = true;
            oldActive.LastModified = old;
            oldActive.Save();

            RestorePoint oldPoint = oldActive.CreateNewRestorePoint(Guid.NewGuid());
            oldPoint.SyncObject = true;
            oldPoint.Deleted = true;
            oldPoint.LastModified = old;
            oldPoint.Save();
            RestorePoint recentPoint = oldActive.CreateNewRestorePoint(Guid.NewGuid());
            recentPoint.Delete();

            RestorePoint.DeleteOldRestorePoints();
            BackupSet.DeleteOldBackupSets();

            // One assert for each case: only rows that are both deleted and older than 30 days are
            // gone.
            Assert.Null(RestorePoint.GetRestorePoint(oldPoint.RestorePointID));
            Assert.NotNull(RestorePoint.GetRestorePoint(recentPoint.RestorePointID));
            Assert.Null(BackupSet.GetBackupSet(oldDeleted.BackupSetID));
            Assert.NotNull(BackupSet.GetBackupSet(recentDeleted.BackupSetID));
            Assert.NotNull(BackupSet.GetBackupSet(oldActive.BackupSetID));
        }

        [Fact]
        public void SyncingAnOlderCopyWithoutScheduleKeepsTheStoredSchedule()
        {
            var stored = NewBackupSet("stored");
            stored.Schedule = new ExecutionSchedule { Enabled = true, Recurring = true, Daily = true, OccursEvery = 1, ScheduleStart = new DateTime(2024, 1, 5, 22, 0, 0) };
            stored.Save();

            // An older copy of the same set from another node, as cluster sync builds it.
            var older = new BackupSet { BackupSetID = stored.BackupSetID, Description = "older", LastModified = stored.LastModified - 1, SyncObject = true };
            older.CreateCopy();

            // The stored schedule is neither marked deleted nor disabled by the older copy.
            ExecutionSchedule schedule = ExecutionSchedule.GetExecutionSchedule(stored.BackupSetID);
            Assert.False(schedule.Deleted);
            Assert.True(schedule.Enabled);
            // The description also stays as stored, so the older copy changed nothing.
            Assert.Equal("stored", BackupSet.GetBackupSet(stored.BackupSetID).Description);
        }

        [Fact]
        public void ScheduleAddedThenUpdatedInOneTransactionIsUpdated()
        {
            var backupSet = NewBackupSet("schedule in one transaction");
            backupSet.Save();
            var mapper = new ExecutionScheduleDataMapper();
            var schedule = new ExecutionSchedule { BackupSetID = backupSet.BackupSetID, Enabled = true, ScheduleStart = new DateTime(2024, 1, 5, 22, 0, 0) };

            // The mapper gets its own connection with the provider's connection string, so both
            // calls run inside one open transaction.
            using (var connection = new SQLiteConnection(SqliteDataProvider.ConnectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    mapper.Add(connection, schedule);
                    schedule.Enabled = false;
                    // Update runs before the commit, so it must find the row that Add inserted in
                    // the same transaction.
                    mapper.Update(connection, schedule);
                    transaction.Commit();
                }
            }

            Assert.False(ExecutionSchedule.GetExecutionSchedule(backupSet.BackupSetID).Enabled);
        }

        [Fact]
        public void RangeOnOnePropertyReturnsTheRowsBetweenItsBounds()
        {
            var first = NewBackupSet("range first");
            first.Save();
            var middle = NewBackupSet("range middle");
            middle.Save();
            var last = NewBackupSet("range last");
            last.Save();

            var query = new Query();
            // Two criteria on one property act together as a range; both bounds are strict, so
            // first and last fall outside and only middle is left. Rows from other tests are older
            // than first and fall outside too.
            query.Criteria.Add(new Criterion("LastModified", CriteriaOperator.GreaterThan, first.LastModified));
            query.Criteria.Add(new Criterion("LastModified", CriteriaOperator.LesserThan, last.LastModified));

            Assert.Equal(new[] { middle.BackupSetID }, Provider.GetByCriteria<BackupSet>(query).Select(b => b.BackupSetID));
        }

        /// <summary>
        /// Starts the provider in its own application domain, as a fresh service process would.
        /// </summary>
        public class ProviderStart : MarshalByRefObject
        {
            /// <summary>
            /// Sets DataFolder in the other domain's statics, so this domain's folder is unchanged;
            /// constructing the provider runs its startup on that folder.
            /// </summary>
            public string Start(string folder)
            {
                SqliteDataProvider.DataFolder = folder;
                new SqliteDataProvider();
                // A string crosses the domain boundary by value, so the caller can open the same
                // database afterwards.
                return SqliteDataProvider.ConnectionString;
            }
        }

        private static string StartProviderInNewDomain(string folder)
        {
            // Copies this domain's setup so the new domain finds the same assemblies and
            // configuration file.
            AppDomain domain = AppDomain.CreateDomain("provider-start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // ProviderStart derives from MarshalByRefObject, so this is a proxy and Start runs
                // inside the new domain.
                var start = (ProviderStart)domain.CreateInstanceAndUnwrap(typeof(ProviderStart).Assembly.FullName, typeof(ProviderStart).FullName);
                return start.Start(folder);
            }
            finally
            {
                // Unloaded in finally, so the domain and its statics go even when Start throws.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Runs one statement and converts the first column of its first row to long; a null result
        /// converts to 0.
        /// </summary>
        private static long Scalar(SQLiteConnection connection, string sql)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = sql;
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void UpgradeFromSchemaTenRaisesBothVersionMarks()
        {
            // A second folder, so the downgrade below never touches the shared database.
            string oldFolder = Path.Combine(Path.GetTempPath(), "rm-db-" + Path.GetRandomFileName());
            // The first start builds a current database there and returns its connection string.
            string connectionString = StartProviderInNewDomain(oldFolder);

            // Take the new database back to schema 10: RestorePoints without OnOriginal.
            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                string createSql;
                using (var cmd = connection.CreateCommand())
                {
                    // Reads the table's own CREATE statement so the rebuilt table matches it in
                    // every column but one.
                    cmd.CommandText = "SELECT sql FROM sqlite_master WHERE name = 'RestorePoints'";
                    createSql = (string)cmd.ExecuteScalar();
                    // The pattern removes the comma, the [OnOriginal] name and its definition up
                    // to the next comma or closing parenthesis; for example ", [OnOriginal]
                    // INTEGER" is taken out. The table is dropped and made again without it, and
                    // both version marks are set to 10.
                    cmd.CommandText = "DROP TABLE RestorePoints; " + Regex.Replace(createSql, @",\s*\[OnOriginal\][^,)]*", "") +
                        "; UPDATE DatabaseInfo SET SchemaVersion = 10; PRAGMA user_version = 10;";
                    cmd.ExecuteNonQuery();
                }
                // Confirms the column is really gone before the upgrade runs.
                Assert.Equal(0L, Scalar(connection, "SELECT COUNT(*) FROM pragma_table_info('RestorePoints') WHERE name = 'OnOriginal'"));
            }

            // A fresh domain, so the provider starts up again against the schema-10 database as a
            // new process would.
            StartProviderInNewDomain(oldFolder);

            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                // Both version marks and the column itself are checked, since the upgrade must
                // raise each of them.
                Assert.Equal(11L, Scalar(connection, "PRAGMA user_version"));
                Assert.Equal(11L, Scalar(connection, "SELECT SchemaVersion FROM DatabaseInfo"));
                Assert.Equal(1L, Scalar(connection, "SELECT COUNT(*) FROM pragma_table_info('RestorePoints') WHERE name = 'OnOriginal'"));
            }
        }
    }
}

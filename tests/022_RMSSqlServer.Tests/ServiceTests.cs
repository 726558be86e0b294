using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using Xunit;

namespace RMSSqlServer.Tests
{
    /// <summary>
    /// SQL Server installed on this machine (RunningService runs the stand-in's SqlServerStandIn.exe in
    /// out/, as its README line says), the machine's disks as installed, no shadow copies, the array stand-in
    /// (Storage Center 25809 with volumes 26 and 27, disks 1 and 2: E:\ and F:\) on a loopback address
    /// of its own, then the service started with the array added.
    /// </summary>
    public sealed class SqlServerAndService : IDisposable
    {
        const string ArrayHost = "127.0.0.22";
        public readonly RunningService Service;
        private readonly StorageArrayStandIn.ArrayServer array;

        public SqlServerAndService()
        {
            // The out folder is found five parent steps above the test assembly's base directory.
            string outDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "out"));
            // Overwrites any disks file a previous run changed, so every run starts from the disks
            // as installed.
            File.Copy(Path.Combine(outDir, "..", "stubs", "WindowsStorageStandIn", "WindowsStorageStandIn.xml"), Path.Combine(outDir, "WindowsStorageStandIn.xml"), true);
            // File.Delete does nothing when the file is missing, so a first run starts with no
            // shadow copies just as a later one does.
            File.Delete(Path.Combine(outDir, "WindowsVssStandIn.snapshots.xml"));

            // The array is built from the same disks file that RunningService.InstalledDisks
            // names. Its user name and password must match the ones passed to
            // RMStorageCenter.Create below.
            array = new StorageArrayStandIn.ArrayServer(StorageArrayStandIn.ArrayState.OfDisks("Admin", "mmm", RunningService.InstalledDisks), StorageArrayStandIn.Certificate.MakeSelfSigned(ArrayHost), ArrayHost, 443);
            array.Start();

            // A constructor that throws is never disposed by xUnit, so the array is stopped here
            // by hand. Otherwise it would keep holding port 443 on ArrayHost.
            try
            {
                Service = new RunningService();
            }
            catch
            {
                array.Dispose();
                throw;
            }
            // The RMStorageCenter calls below need an authenticated session with the service.
            ReplayManagerService.Authenticate(RunningService.Host, Service.UserName, Service.Password);
            RMStorageCenter.Get(RunningService.Host, 25809)?.Delete(RunningService.Host); // left by an earlier run
            // Create returns null on failure. Dispose then stops the service and the array before
            // the service's error message is thrown.
            if (RMStorageCenter.Create(RunningService.Host, ArrayHost, "Admin", "mmm", "SC25809") == null)
            {
                Dispose();
                throw new InvalidOperationException(ReplayManagerObject.ErrorMessage);
            }
        }

        /// <summary>
        /// The registration is deleted first, while the service can still answer. The finally block
        /// stops the service and the array even if that Delete throws.
        /// </summary>
        public void Dispose()
        {
            try
            {
                RMStorageCenter.Get(RunningService.Host, 25809)?.Delete(RunningService.Host);
            }
            finally
            {
                Service.Dispose();
                array.Dispose();
            }
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<SqlServerAndService> { }

    /// <summary>
    /// Each test goes through the service running under mono-service and the 011 API on 127.0.0.1.
    /// </summary>
    [Collection("service")]
    public class ServiceTests
    {
        const string Host = RunningService.Host;
        const string Extension = "SqlServer";
        private readonly string OutDir;

        public ServiceTests(SqlServerAndService fixture)
        {
            // xUnit makes a new instance for each test, so every test authenticates before its
            // calls.
            ReplayManagerAPI.ReplayManagerService.Authenticate(Host, fixture.Service.UserName, fixture.Service.Password);
            OutDir = fixture.Service.OutDir;
        }

        [Fact]
        public void PluginIsLoadedAndListed()
        {
            List<RMExtension> extensions = RMExtension.GetBulk(Host);
            Assert.Contains(extensions, e => e.Name == Extension && e.Description == "Replay Manager Extension for SQL Server");
        }

        [Fact]
        public void ComponentList_ShowsStandInDatabases()
        {
            List<RMComponentInfo> components = RMComponentInfo.GetBulk(Host, Extension, true);
            Assert.NotNull(components);
            // A database restored under a new name (Restore_UnderNewNameAndPath) follows them.
            Assert.Equal(new[] { "master", "model", "msdb", "Sales", "Inventory" }, components.Select(c => c.Name).Take(5));
            Assert.All(components, c => Assert.Equal(Environment.MachineName, c.Server));
        }

        /// <summary>
        /// Deletes earlier sets with the same subject, so a rerun does not clash with leftovers.
        /// SubmitEnd takes the result of SubmitBegin, so the two must be called in that order. Each
        /// Assert.True carries ReplayManagerObject.ErrorMessage, so a failure shows the service's
        /// own error.
        /// </summary>
        private static RMRestorePoint Backup(string name, params string[] databases)
        {
            foreach (RMBackupSet leftover in RMBackupSet.GetBulk(Host, Extension).Where(s => s.BackupSubject == name))
                leftover.Delete(Host);
            RMBackupSet backupSet = RMBackupSet.Create(Host, Extension, name, databases, "Full", "Transportable", "Sets", 5);
            Assert.True(backupSet != null, ReplayManagerObject.ErrorMessage);
            RMRestorePoint restorePoint = RMBackupSet.SubmitEnd(Host, backupSet.SubmitBegin(Host));
            Assert.True(restorePoint != null, ReplayManagerObject.ErrorMessage);
            return restorePoint;
        }

        [Fact]
        public void BackupSetOfTwoDatabases_RunsBackup()
        {
            RMRestorePoint restorePoint = Backup("Sales and Inventory", "Sales", "Inventory");
            // Sorted before comparing, so the test does not depend on the order of the restore
            // point's components.
            Assert.Equal(new[] { "Inventory", "Sales" }, restorePoint.Components.OrderBy(c => c));
        }

        /// <summary> Sales restored as another database, its files (F:\SQLData, F:\SQLLogs) moved to one folder. </summary>
        private static Dictionary<string, DatabaseRestoreInfo> RestoreSalesAs(string newName, string folder)
        {
            // Both the data folder and the log folder map to one target, so Sales.mdf and
            // Sales_log.ldf end up side by side. Restore_UnderNewNameAndPath checks for both files
            // there.
            var info = new DatabaseRestoreInfo { RestoreName = newName };
            info.RestorePaths.Add(@"F:\SQLData", folder);
            info.RestorePaths.Add(@"F:\SQLLogs", folder);
            // The key takes the form \machine\database, which here is \<MachineName>\Sales.
            return new Dictionary<string, DatabaseRestoreInfo> { { @"\" + Environment.MachineName + @"\Sales", info } };
        }

        [Fact]
        public void Restore_UnderNewNameAndPath()
        {
            // Drive letters map to folders under out/, so F:\SQLCopy is out/F:/SQLCopy. A copy
            // left by an earlier run is deleted so that the checks below see only this restore.
            string copied = Path.Combine(OutDir, "F:", "SQLCopy");
            if (Directory.Exists(copied))
                Directory.Delete(copied, true);
            RMRestorePoint restorePoint = Backup("Sales to copy", "Sales");
            Assert.True(restorePoint.Restore(Host, new List<string>(), false, RestoreSalesAs("Sales_copy", @"F:\SQLCopy")), ReplayManagerObject.ErrorMessage);
            Assert.Equal(File.ReadAllText(Path.Combine(OutDir, "F:", "SQLData", "Sales.mdf")), File.ReadAllText(Path.Combine(copied, "Sales.mdf")));
            Assert.True(File.Exists(Path.Combine(copied, "Sales_log.ldf")));
            // SQL Server attached it: the component list shows the new database.
            Assert.Contains(RMComponentInfo.GetBulk(Host, Extension, true), c => c.Name == "Sales_copy");
        }

        [Fact]
        public void Restore_CopiesTheFilesOfItsOwnRestorePoint()
        {
            string sales = Path.Combine(OutDir, "F:", "SQLData", "Sales.mdf");
            File.WriteAllText(sales, "Sales at the first backup");
            // The first backup is imported and the file is changed twice after it. The file must
            // then hold the second backup's text, which is neither the imported one nor the latest
            // edit.
            Assert.True(Backup("Sales first", "Sales").Import(Host), ReplayManagerObject.ErrorMessage);
            File.WriteAllText(sales, "Sales at the second backup");
            RMRestorePoint second = Backup("Sales second", "Sales");
            File.WriteAllText(sales, "Sales changed since");

            Assert.True(second.Restore(Host, new List<string>(), false, null), ReplayManagerObject.ErrorMessage);
            Assert.Equal("Sales at the second backup", File.ReadAllText(sales));
        }

        [Fact]
        public void Restore_RefusesNameOfExistingDatabase()
        {
            RMRestorePoint restorePoint = Backup("Sales to Inventory", "Sales");
            // The name "inventory" is lower case yet still counts as the existing Inventory, so
            // this Restore is expected to fail.
            Assert.False(restorePoint.Restore(Host, new List<string>(), false, RestoreSalesAs("inventory", @"F:\SQLCopy2")));
            Assert.Contains("The new name for database Sales is the name of an existing database.", restorePoint.GetReportText(Host));
        }

        [Fact]
        public void Restore_WithNoRecovery()
        {
            RMRestorePoint restorePoint = Backup("Inventory no recovery", "Inventory");
            Assert.True(restorePoint.Restore(Host, new List<string>(), true, null), ReplayManagerObject.ErrorMessage);
            // SQL Server left it restoring (as the SQL Server stand-in records it).
            XElement inventory = XElement.Load(Path.Combine(OutDir, "SqlServerStandIn.restored.xml")).Descendants("Database").Single(d => (string)d.Attribute("Name") == "Inventory");
            Assert.Equal("Restoring", (string)inventory.Attribute("Status"));
        }

        [Fact]
        public void Resync_RefusesSystemDatabases()
        {
            RMRestorePoint restorePoint = Backup("master and model", "master", "model");
            // master and model are system databases, so Resync returns false and the error message
            // names them.
            Assert.False(restorePoint.Resync(Host));
            Assert.Contains("system database", ReplayManagerObject.ErrorMessage);
        }

        [Fact]
        public void Resync_RefusesADatabaseOnTheDiskOfTheSystemDatabases()
        {
            // Sales restored as Sales_onE into E:\ (disk 1), where master, model and msdb are.
            string copied = Path.Combine(OutDir, "E:", "SQLSalesCopy");
            if (Directory.Exists(copied))
                Directory.Delete(copied, true);
            // Restoring the copy onto E:\ puts it on disk 1 next to the system databases. The
            // backup on the next line is then taken of that copy.
            Assert.True(Backup("Sales to E", "Sales").Restore(Host, new List<string>(), false, RestoreSalesAs("Sales_onE", @"E:\SQLSalesCopy")), ReplayManagerObject.ErrorMessage);
            RMRestorePoint restorePoint = Backup("Sales on E", "Sales_onE");
            // The copy is changed after its backup, so a resync that ran would undo this edit. The
            // check at the end shows the file still holds the edit.
            File.WriteAllText(Path.Combine(copied, "Sales.mdf"), "Sales_onE changed since");

            Assert.False(restorePoint.Resync(Host));
            Assert.Contains("The following disks contain SQL Server system volumes", ReplayManagerObject.ErrorMessage);
            // A backup starts only after the service has ended any resync still running.
            Backup("Sales after the resync", "Sales");
            Assert.Equal("Sales_onE changed since", File.ReadAllText(Path.Combine(copied, "Sales.mdf")));
        }
    }
}

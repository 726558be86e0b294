using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Linq;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using Xunit;

namespace RMSExchange.Tests
{
    /// <summary>
    /// The Exchange stand-in installed by its setup, as README does (databases on E:, logs on F:,
    /// the array volumes 26/27 of Storage Center 25809 as WindowsStorageStandIn.xml has them), starts the
    /// array stand-in at a loopback address of its own and the service, and adds the array as the
    /// service's Storage Center.
    /// </summary>
    public sealed class ServiceWithExchange : IDisposable
    {
        /// <summary>
        /// Serial the array reports; Get and Delete look the Storage Center up by it, and the name
        /// passed to Create carries the same number.
        /// </summary>
        public const uint Serial = 25809;
        public static readonly string ArrayHost = Environment.GetEnvironmentVariable("RM020_ARRAY_ADDRESS") ?? "127.0.0.20";
        public readonly RunningService Service;
        /// <summary>
        /// Owned by this fixture and disposed last in Dispose, after the service.
        /// </summary>
        private readonly StorageArrayStandIn.ArrayServer array;

        public ServiceWithExchange()
        {
            // Five levels above the test binaries' folder is taken as the repository root, and
            // both out/ and stubs/ are resolved from it.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));
            string outDir = Path.Combine(root, "out");
            // Overwrites the storage layout the service reads with the stub's copy, so each run
            // starts from that layout.
            File.Copy(Path.Combine(root, "stubs", "WindowsStorageStandIn", "WindowsStorageStandIn.xml"), Path.Combine(outDir, "WindowsStorageStandIn.xml"), true);
            // Removes the record of shadow copies so none carry over; File.Delete does nothing
            // when the file is absent.
            File.Delete(Path.Combine(outDir, "WindowsVssStandIn.snapshots.xml"));

            // The array is built from the disks the service has installed, with a self-signed
            // certificate for its own address. It is started before the service so that it answers
            // when the Storage Center is added.
            array = new StorageArrayStandIn.ArrayServer(StorageArrayStandIn.ArrayState.OfDisks("Admin", "mmm", RunningService.InstalledDisks), StorageArrayStandIn.Certificate.MakeSelfSigned(ArrayHost), ArrayHost, 443);
            array.Start();

            Service = new RunningService();
            // Authentication comes before any of the API calls that follow.
            ReplayManagerService.Authenticate(RunningService.Host, Service.UserName, Service.Password);
            // Deleting any Storage Center with this serial first keeps Create from meeting an
            // existing entry; the null-conditional skips the delete when none is found.
            RMStorageCenter.Get(RunningService.Host, Serial)?.Delete(RunningService.Host); // left by another run
            // Create returns null on failure and leaves the reason in
            // ReplayManagerObject.ErrorMessage.
            if (RMStorageCenter.Create(RunningService.Host, ArrayHost, "Admin", "mmm", "SC25809") == null)
            {
                // The message is read before Dispose, whose own API calls could replace it.
                string error = ReplayManagerObject.ErrorMessage;
                // A constructor that throws leaves xUnit no fixture to dispose, so the started
                // service and array are shut down here.
                Dispose();
                throw new InvalidOperationException(error);
            }
        }

        public void Dispose()
        {
            // The try/finally stops the service and the array even if removing the Storage Center
            // throws.
            try
            {
                RMStorageCenter.Get(RunningService.Host, Serial)?.Delete(RunningService.Host);
            }
            finally
            {
                Service.Dispose();
                array.Dispose();
            }
        }
    }

    /// <summary>
    /// The verification service (out/ReplayManagerVerifyService.exe) started by README's command,
    /// on the VerifySvr port of the settings; SIGTERM stops it.
    /// </summary>
    public sealed class StartedVerifyService : IDisposable
    {
        private readonly Process process;
        /// <summary>
        /// The lock file name carries this test process's id, so runs in separate processes never
        /// share one; mono-service is given it with -l.
        /// </summary>
        private readonly string lockFile = Path.Combine(Path.GetTempPath(), "rm-020-verify-" + Process.GetCurrentProcess().Id + ".lock");

        public StartedVerifyService()
        {
            // Same repository-relative out/ folder as the fixture; the service executable is run
            // from there.
            string outDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "out"));
            // The port comes from the settings, with 29176 passed as the default.
            int port = ReplayManagerCommon.Common.XmlConfig.GetVerifyServerPort(29176);
            // If something already accepts connections on the port, no process is started and
            // process stays null, which Dispose then skips.
            if (Answers(port))
                return; // another run's verification service (the same out/ program) answers on the port
            // exec replaces the shell with mono-service, so process.Id is mono-service's id and
            // the TERM signal in Dispose reaches it; --no-daemon keeps it in the foreground, and
            // its output goes to a file under /tmp.
            var start = new ProcessStartInfo("bash", "-c \"exec mono-service --no-daemon -l:" + lockFile + " ReplayManagerVerifyService.exe > /tmp/rm-020-verify.out 2>&1\"")
            {
                WorkingDirectory = outDir,
                UseShellExecute = false,
            };
            // MONO_IOMAP=all has Mono map Windows-style paths and case-insensitive names onto the
            // file system.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            process = Process.Start(start);
            // Polls every 500 ms and gives up at i = 121, after 121 sleeps (about 60 s). It fails
            // early if the process has already exited.
            for (int i = 0; !Answers(port); i++)
            {
                if (process.HasExited || i > 120)
                    throw new InvalidOperationException("The verification service did not start.");
                Thread.Sleep(500);
            }
        }

        private static bool Answers(int port)
        {
            try
            {
                using (new System.Net.Sockets.TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // Stops only a process this object started that is still running: first TERM through
            // kill, then a forced Kill if it has not exited within 20 s.
            if (process != null && !process.HasExited)
            {
                Process.Start("kill", "-TERM " + process.Id).WaitForExit();
                if (!process.WaitForExit(20000))
                    process.Kill();
            }
        }
    }

    /// <summary>
    /// Tests in the "service" collection share one ServiceWithExchange and do not run in parallel
    /// with each other.
    /// </summary>
    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceWithExchange> { }

    /// <summary>
    /// Each test goes through the service running under mono-service, which loads RMP_Exchange.dll
    /// from out/, and the 011 API on 127.0.0.1.
    /// </summary>
    [Collection("service")]
    public class ServiceTests
    {
        const string Host = RunningService.Host;
        const string Extension = "ExchangeServer";

        private readonly string outDir;

        /// <summary>
        /// xUnit makes a new instance for each test, so each test authenticates again.
        /// </summary>
        public ServiceTests(ServiceWithExchange fixture)
        {
            outDir = fixture.Service.OutDir;
            ReplayManagerAPI.ReplayManagerService.Authenticate(Host, fixture.Service.UserName, fixture.Service.Password);
        }

        [Fact]
        public void PluginIsLoadedAndListed()
        {
            Assert.Contains(RMExtension.GetBulk(Host), e => e.Name == "ExchangeServer");
        }

        [Fact]
        public void ComponentList_ShowsTheMailboxDatabases()
        {
            var components = RMComponentInfo.GetBulk(Host, "ExchangeServer", true);
            // Assert.Equal on sequences also compares order, so the components must come back in
            // exactly this order.
            Assert.Equal(new[] { "Mailbox Database 01", "Mailbox Database 02", "Public Folder Database 01" }, components.Select(c => c.Name));
        }

        private static RMRestorePoint Backup(string name, string database, params string[] options)
        {
            // Non-transportable full backup; the options are passed through unchanged.
            return BackupAs(name, database, "NonTransportable", options);
        }

        private static RMRestorePoint BackupAs(string name, string database, string transportable, params string[] options)
        {
            // Sets with the same subject from an earlier run are deleted so that Create starts
            // from none.
            foreach (RMBackupSet leftover in RMBackupSet.GetBulk(Host, Extension).Where(s => s.BackupSubject == name))
                leftover.Delete(Host);
            // A full backup set of one database; "Sets" and 3 are passed as given, and options
            // such as VERIFY go last.
            RMBackupSet set = RMBackupSet.Create(Host, Extension, name, new[] { database }, "Full", transportable, "Sets", 3, options);
            Assert.True(set != null, ReplayManagerObject.ErrorMessage);
            // SubmitEnd takes what SubmitBegin returned and yields the new restore point, or null
            // on failure.
            RMRestorePoint restorePoint = RMBackupSet.SubmitEnd(Host, set.SubmitBegin(Host));
            // On failure, the message adds the report text of every restore point of this set, to
            // show where the backup stopped.
            Assert.True(restorePoint != null, ReplayManagerObject.ErrorMessage + string.Join("\n", RMRestorePoint.GetBulk(Host, Extension).Where(rp => rp.BackupSetID == set.BackupSetID).Select(rp => rp.GetReportText(Host))));
            // The restore point is fetched again by its snapshot set id, so tests read the stored
            // one, including its Verified state.
            return RMRestorePoint.Get(Host, Extension, restorePoint.SnapshotSetID);
        }

        [Fact]
        public void Backup_WithoutVerification()
        {
            RMRestorePoint restorePoint = Backup("rm-020-backup", "Mailbox Database 01");

            Assert.Equal(new[] { "Mailbox Database 01" }, restorePoint.Components);
            // The database is on E: and its logs on F:, so both volumes are snapshotted; sorting
            // makes the check independent of snapshot order.
            Assert.Equal(new[] { "E:\\", "F:\\" }, restorePoint.Snapshots.Select(s => s.OriginalMountPoint).OrderBy(m => m));
            Assert.Equal(VerificationState.NotVerified, restorePoint.Verified);
        }

        [Fact]
        public void Backup_WithVerification_RecordsTheVerificationServiceResult()
        {
            // The verification service starts before the array is added, as a new user starts them.
            Assert.True(RMStorageCenter.Get(Host, ServiceWithExchange.Serial).Delete(Host), ReplayManagerObject.ErrorMessage);
            // Disposing at the end of the block stops the verification service if this test
            // started it.
            using (new StartedVerifyService())
            {
                Assert.True(RMStorageCenter.Create(Host, ServiceWithExchange.ArrayHost, "Admin", "mmm", "SC25809") != null, ReplayManagerObject.ErrorMessage);
                // The array's server for this machine (index 1) takes the verification copies.
                RMVerificationSettings settings = RMVerificationSettings.Get(Host);
                // Get may return null; the null-conditional then makes the assert fail with the
                // error message.
                Assert.True(settings?.SetVerificationServer(Host, ServiceWithExchange.Serial, 1, Environment.MachineName) != null, ReplayManagerObject.ErrorMessage);
                // VERIFY is the option that asks for the backup to be verified.
                RMRestorePoint restorePoint = Backup("rm-020-verified", "Mailbox Database 02", "VERIFY");

                // On failure, the restore point's report is shown to explain the verification
                // result.
                Assert.True(VerificationState.Success == restorePoint.Verified, restorePoint.GetReportText(Host));
            }
        }

        [Fact]
        public void Restore_PutsTheBackedUpDatabaseBackAndMountsIt()
        {
            // The service sees E: as the folder out/E:, so the test reads and changes the database
            // file directly.
            string edb = Path.Combine(outDir, "E:", "Exchange", "DB01", "Mailbox Database 01.edb");
            string backedUp = File.ReadAllText(edb);
            RMRestorePoint restorePoint = Backup("rm-020-restore", "Mailbox Database 01");
            // Changing the file after the backup makes the restore's effect visible.
            File.WriteAllText(edb, "changed after the backup");

            Assert.True(restorePoint.Restore(Host, new List<string>(), false, null), ReplayManagerObject.ErrorMessage + restorePoint.GetReportText(Host));

            Assert.Equal(backedUp, File.ReadAllText(edb));
            // No PreRestore_ folders may remain beside the database once the restore is done.
            Assert.Empty(Directory.GetDirectories(Path.GetDirectoryName(edb), "PreRestore_*"));
            // The database must still be listed after the restore.
            Assert.Contains(RMComponentInfo.GetBulk(Host, Extension, true), c => c.Name == "Mailbox Database 01");
        }

        [Fact]
        public void Resync_OfATransportableSet_PassesTheCopyStatusCheck()
        {
            // Unlike the other tests, this one uses a transportable set before the resync.
            RMRestorePoint restorePoint = BackupAs("rm-020-resync", "Mailbox Database 02", "Transportable");

            Assert.True(restorePoint.Resync(Host), ReplayManagerObject.ErrorMessage + restorePoint.GetReportText(Host));
        }
    }
}

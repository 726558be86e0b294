using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using StorageArrayStandIn;
using Xunit;

namespace RMSHyperV.Tests
{
    /// <summary>
    /// The running service with the array stand-in (Storage Center 25809 holding volumes 26 and 27, the
    /// disks of E:\ and F:\ in WindowsStorageStandIn.xml) added as its Storage Center, on a loopback
    /// address of its own, and no shadow copies yet.
    /// </summary>
    public sealed class ServiceWithArray : IDisposable
    {
        public const uint Serial = 25809;
        public static readonly string ArrayHost = Environment.GetEnvironmentVariable("RM021_ARRAY_ADDRESS") ?? "127.0.0.21";
        public readonly RunningService Service;
        private readonly ArrayServer array;

        public ServiceWithArray()
        {
            // The array is started before the service and before the Storage Center is added, so
            // it can answer when the service connects.
            array = new ArrayServer(ArrayState.OfDisks("Admin", "mmm", RunningService.InstalledDisks), Certificate.MakeSelfSigned(ArrayHost), ArrayHost, 443);
            array.Start();

            Service = new RunningService();
            // Copies the stub layout over the one in out/, so each run starts from it.
            File.Copy(Path.Combine(Service.RepoDir, "stubs", "WindowsStorageStandIn", "WindowsStorageStandIn.xml"), Path.Combine(Service.OutDir, "WindowsStorageStandIn.xml"), true);
            // Removes the record of shadow copies; the folder holding their files is removed
            // below, so no earlier snapshot remains.
            File.Delete(Path.Combine(Service.OutDir, "WindowsVssStandIn.snapshots.xml"));
            if (Directory.Exists(Path.Combine(Service.OutDir, "WindowsVssStandIn.volumes")))
                Directory.Delete(Path.Combine(Service.OutDir, "WindowsVssStandIn.volumes"), true); // the snapshots' files
            ReplayManagerAPI.ReplayManagerService.Authenticate(RunningService.Host, Service.UserName, Service.Password);
            RMStorageCenter.Get(RunningService.Host, Serial)?.Delete(RunningService.Host); // left by a run that did not end
            // Create returns null on failure; the assert then reports the last error message.
            Assert.True(RMStorageCenter.Create(RunningService.Host, ArrayHost, "Admin", "mmm", "SC25809") != null, ReplayManagerObject.ErrorMessage);
        }

        public void Dispose()
        {
            // The try/finally stops the service and the array even if removing the Storage Center
            // fails.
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
    /// Tests of this collection share one ServiceWithArray and run one after another.
    /// </summary>
    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceWithArray> { }

    /// <summary>
    /// The plug-in as the service (out/ReplayManagerService.exe under mono-service) loads it from
    /// out/RMP_HyperV.dll, reached through the 011 API on 127.0.0.1; the service's Hyper-V host is
    /// the stand-in of HyperVStandIn.xml.
    /// </summary>
    [Collection("service")]
    public class ServiceTests
    {
        const string Host = RunningService.Host;

        private readonly RunningService service;

        public ServiceTests(ServiceWithArray machine)
        {
            service = machine.Service;
            ReplayManagerAPI.ReplayManagerService.Authenticate(Host, service.UserName, service.Password);
        }

        [Fact]
        public void ServiceLoadsAndListsThePlugin()
        {
            // Single fails if no extension, or more than one, is named HyperV.
            RMExtension hyperV = RMExtension.GetBulk(Host).Single(e => e.Name == "HyperV");
            Assert.Equal("Replay Manager Extension for Hyper-V", hyperV.Description);
        }

        [Fact]
        public void ComponentListShowsTheHostsVirtualMachines()
        {
            var components = RMComponentInfo.GetBulk(Host, "HyperV", true);

            // Sequence equality compares order, so the names must arrive in exactly this order.
            Assert.Equal(new[] { "APP02", "FS04", "TEST03", "WEB01" }, components.Select(c => c.Name));
            // Info follows the same order; TEST03, the machine that is off, shows Stopped.
            Assert.Equal(new[] { "OK", "OK", "Stopped", "OK" }, components.Select(c => c.Info));
            // The volumes come from the Hyper-V VSS writer's component of each VM, matched by VM id.
            Assert.Equal(new[] { "Exchange Logs", "Exchange DB", "Exchange DB" }, components.Where(c => c.Name != "FS04").Select(c => c.VolumeInfo.Single().Label));
        }

        [Fact]
        public void BackupSetOfAVirtualMachineHoldsTheMachinesId()
        {
            // The machine is named in lower case; the service has to resolve it to the host's
            // machine.
            RMBackupSet set = RMBackupSet.Create(Host, "HyperV", "rm-test-web01", new[] { "web01" }, "Full", "NonTransportable", "Sets", 1);
            Assert.True(set != null, ReplayManagerObject.ErrorMessage);
            try
            {
                // Single requires the set to hold exactly one saved component.
                RMSavedComponentInfo vm = RMSavedComponentInfo.Get(Host, set.BackupSetID).Single();
                // The saved name is the machine's id, and the display name is its upper-case name.
                Assert.Equal("1CB58662-10B5-4A9A-9824-189E253EB158", vm.Name);
                Assert.Equal("WEB01", vm.DisplayName);
            }
            finally
            {
                // Deleting in finally keeps a failed assert from leaving the set behind.
                set.Delete(Host);
            }

            // A machine the host does not have makes no backup set.
            Assert.Null(RMBackupSet.Create(Host, "HyperV", "rm-test-none", new[] { "NOSUCHVM" }, "Full", "NonTransportable", "Sets", 1));
        }

        [Fact]
        public void BackupSetOfAVirtualMachineRunsABackup()
        {
            RMBackupSet set = RMBackupSet.Create(Host, "HyperV", "rm-test-backup", new[] { "web01" }, "Full", "NonTransportable", "Sets", 1);
            Assert.True(set != null, ReplayManagerObject.ErrorMessage);
            try
            {
                RMRestorePoint restorePoint = RMBackupSet.SubmitEnd(Host, set.SubmitBegin(Host));
                Assert.True(restorePoint != null, ReplayManagerObject.ErrorMessage);
                // Fetched again by snapshot set id so that its stored snapshots can be read.
                restorePoint = RMRestorePoint.Get(Host, "HyperV", restorePoint.SnapshotSetID);
                // WEB01's files lie on E:\, so its snapshot is the one taken.
                Assert.Equal("E:\\", Assert.Single(restorePoint.Snapshots).OriginalMountPoint);
                // Both sides are lower-cased, so the id's case in the document does not matter.
                Assert.Contains("1cb58662-10b5-4a9a-9824-189e253eb158", restorePoint.GetBackupComponentDoc(Host).ToLowerInvariant());
            }
            finally
            {
                set.Delete(Host);
            }
        }

        [Fact]
        public void RestoreTurnsTheMachineOffPutsItsFilesBackAndTurnsItOn()
        {
            // WEB01's files (HyperVStandIn.xml, made by the host stand-in) on E:\, which is out/E: for the service.
            string disk = Path.Combine(service.OutDir, "E:", "Hyper-V", "WEB01", "Virtual Hard Disks", "WEB01.vhdx");
            // Removes sets with this subject left by a run that did not reach its finally block.
            foreach (RMBackupSet leftover in RMBackupSet.GetBulk(Host, "HyperV").Where(s => s.BackupSubject == "rm-test-restore"))
                leftover.Delete(Host);
            RMBackupSet set = RMBackupSet.Create(Host, "HyperV", "rm-test-restore", new[] { "web01" }, "Full", "NonTransportable", "Sets", 1);
            Assert.True(set != null, ReplayManagerObject.ErrorMessage);
            try
            {
                RMRestorePoint restorePoint = RMBackupSet.SubmitEnd(Host, set.SubmitBegin(Host));
                Assert.True(restorePoint != null, ReplayManagerObject.ErrorMessage);
                restorePoint = RMRestorePoint.Get(Host, "HyperV", restorePoint.SnapshotSetID);
                // The disk's content at backup time is kept for comparison after the restore.
                string atBackup = File.ReadAllText(disk);
                // A GUID makes the changed content differ from anything an earlier run wrote.
                File.WriteAllText(disk, "WEB01 disk changed after the backup " + Guid.NewGuid());
                // The log's length before the restore is where reading starts, so only lines
                // written since then are searched.
                long logStart = new FileInfo(service.LogFile).Length;

                Assert.True(restorePoint.Restore(Host, new List<string>(), false, null), ReplayManagerObject.ErrorMessage + restorePoint.GetReportText(Host));

                Assert.Equal(atBackup, File.ReadAllText(disk));
                string log = "";
                // Rereads the log from that offset every 500 ms, up to 20 times (about 10 s),
                // until the turned-on line appears.
                for (int i = 0; i < 20 && !log.Contains("VM [WEB01] turned on"); i++) // the log is written every 2 s
                {
                    System.Threading.Thread.Sleep(500);
                    // FileShare.ReadWrite lets the file be opened while the service still holds it
                    // open for writing.
                    using (FileStream stream = new FileStream(service.LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        stream.Seek(logStart, SeekOrigin.Begin);
                        log = new StreamReader(stream).ReadToEnd();
                    }
                }
                // The turned-on line must come after the turned-off line; the log text read is the
                // failure message.
                int off = log.IndexOf("VM [WEB01] turned off successfully.");
                Assert.True(off >= 0 && log.IndexOf("VM [WEB01] turned on successfully.") > off, log);
                // After the restore, WEB01 is listed as OK again.
                Assert.Equal("OK", RMComponentInfo.GetBulk(Host, "HyperV", true).Single(c => c.Name == "WEB01").Info);
            }
            finally
            {
                set.Delete(Host);
            }
        }

        [Fact]
        public void RestoreOfAMachineOnAnSmbShareNeedsTheSharesShadowCopy()
        {
            // FS04's files (HyperVStandIn.xml, made by the host stand-in) on the SMB share \\tmp\hyperv, the folder /tmp/hyperv here.
            string disk = "/tmp/hyperv/FS04/Virtual Hard Disks/FS04.vhdx";
            // Removes sets with this subject left by an earlier run.
            foreach (RMBackupSet leftover in RMBackupSet.GetBulk(Host, "HyperV").Where(s => s.BackupSubject == "rm-test-smb"))
                leftover.Delete(Host);
            RMBackupSet set = RMBackupSet.Create(Host, "HyperV", "rm-test-smb", new[] { "fs04" }, "Full", "NonTransportable", "Sets", 1);
            Assert.True(set != null, ReplayManagerObject.ErrorMessage);
            try
            {
                RMRestorePoint restorePoint = RMBackupSet.SubmitEnd(Host, set.SubmitBegin(Host));
                Assert.True(restorePoint != null, ReplayManagerObject.ErrorMessage);
                restorePoint = RMRestorePoint.Get(Host, "HyperV", restorePoint.SnapshotSetID);
                // FS04 lies only on the share, so exactly one snapshot, that of the share, is
                // taken.
                RMSnapshot share = Assert.Single(restorePoint.Snapshots);
                Assert.Equal(@"\\tmp\hyperv\", share.OriginalMountPoint);
                string atBackup = File.ReadAllText(disk);
                File.WriteAllText(disk, "FS04 disk changed after the backup " + Guid.NewGuid());

                // Without the share's shadow copy the restore stops before the machine is turned off.
                string copy = share.ExposedMountPoint.TrimEnd('\\');
                // Renaming the exposed shadow copy's folder hides it from the next restore; the
                // finally below renames it back.
                Directory.Move(copy, copy + ".gone");
                try
                {
                    // The restore fails with exactly this message, and FS04 still shows OK because
                    // it was never turned off.
                    Assert.False(restorePoint.Restore(Host, new List<string>(), false, null));
                    Assert.Equal("Unable to find the files needed to perform the restore.", ReplayManagerObject.ErrorMessage);
                    Assert.Equal("OK", RMComponentInfo.GetBulk(Host, "HyperV", true).Single(c => c.Name == "FS04").Info);
                }
                finally
                {
                    // Renaming it back lets the second restore below find the files and succeed.
                    Directory.Move(copy + ".gone", copy);
                }

                Assert.True(restorePoint.Restore(Host, new List<string>(), false, null), ReplayManagerObject.ErrorMessage + restorePoint.GetReportText(Host));
                // The share's file is back to its content at backup time.
                Assert.Equal(atBackup, File.ReadAllText(disk));
            }
            finally
            {
                set.Delete(Host);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI;
using ReplayManagerAPI.Exceptions;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using Xunit;

namespace ReplayManagerService.Tests
{
    /// <summary>
    /// The collection name links this fixture to every [Collection("service")] class, EmailTests
    /// included, so one service process serves them all and xUnit runs those classes one at a time.
    /// </summary>
    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<RunningService> { }

    /// <summary>
    /// Each test goes through the service running under mono-service and the 011 API on 127.0.0.1.
    /// </summary>
    [Collection("service")]
    public class ServiceTests
    {
        const string Host = RunningService.Host;
        const string Volumes = "Volumes";
        readonly RunningService service;

        public ServiceTests(RunningService service)
        {
            this.service = service;
            // Every test instance logs in before the calls that pass only Host.
            ReplayManagerAPI.ReplayManagerService.Authenticate(Host, service.UserName, service.Password);
        }

        [Fact]
        public void Ping_Version_LogIn()
        {
            Assert.True(ReplayManagerAPI.ReplayManagerService.Ping(Host));
            // A wrong password must throw rather than return; the same call with the right
            // password then returns the object whose version summary is checked.
            Assert.Throws<RMAuthorizationFailedException>(() => ReplayManagerAPI.ReplayManagerService.Authenticate(Host, service.UserName, "wrong", ReplayManagerServiceHostType.Unknown, true));
            ReplayManagerAPI.ReplayManagerService rm = ReplayManagerAPI.ReplayManagerService.Authenticate(Host, service.UserName, service.Password, ReplayManagerServiceHostType.Unknown, true);

            RMVersion version = RMVersion.Get(Host);
            Assert.NotNull(version);
            // The service must report the same API version the client library was built with.
            Assert.Equal(ReplayManagerAPI.ReplayManagerService.API_VERSION, version.ApiVersion);
            Assert.Contains("Replay Manager Service", rm.GetVersionSummaryString());
        }

        [Fact]
        public void Extensions_ListVolumes()
        {
            List<RMExtension> extensions = RMExtension.GetBulk(Host);

            Assert.NotNull(extensions);
            // The Volumes extension must be loaded, or every backup-set test below fails.
            Assert.Contains(extensions, e => e.Name == Volumes);
        }

        [Fact]
        public void Volumes_ListsThisMachinesVolumes()
        {
            List<RMComponentInfo> components = RMComponentInfo.GetBulk(Host, Volumes, true);

            Assert.NotNull(components);
            Assert.Contains(components, c => c.Name.StartsWith("E:"));
        }

        [Fact]
        public void BackupSet_Create_Read_Modify_Schedule_Suspend_Resume_Unschedule_Delete()
        {
            // A retention of 3 is given here and later read back as RetentionSets; ErrorMessage
            // explains a null result.
            RMBackupSet created = RMBackupSet.Create(Host, Volumes, "rm-test-set", new[] { FirstVolume() }, "Full", "NonTransportable", "Sets", 3);
            Assert.True(created != null, ReplayManagerObject.ErrorMessage);

            // Read again by ID, so the asserts check what the service stored rather than the local
            // object.
            RMBackupSet set = RMBackupSet.Get(Host, Volumes, created.BackupSetID);
            Assert.Equal("rm-test-set", set.BackupSubject);
            Assert.Equal(3, set.RetentionSets);

            set.BackupSubject = "rm-test-set renamed";
            Assert.True(set.ModifyObject(Host, Volumes), ReplayManagerObject.ErrorMessage);
            Assert.Equal("rm-test-set renamed", RMBackupSet.Get(Host, Volumes, set.BackupSetID).BackupSubject);

            DateTime start = DateTime.Now.AddDays(1);
            // The schedule starts tomorrow at 22:00; read back, it must be Recurring and Active.
            Assert.True(set.SetSchedule(Host, true, true, false, false, 0, 0, 0, 1, RMBackupSet.ConvertDateTimeToStartDate(start), "22:00", null, TimeSpan.Zero, 5, 1), ReplayManagerObject.ErrorMessage);
            set = RMBackupSet.Get(Host, Volumes, set.BackupSetID);
            Assert.Equal(ScheduleType.Recurring, set.ScheduleType);
            Assert.Equal(ScheduleState.Active, set.ScheduleState);

            // SuspendSchedule(true) suspends and SuspendSchedule(false) resumes; each state is
            // checked with a fresh Get.
            Assert.True(set.SuspendSchedule(Host, true), ReplayManagerObject.ErrorMessage);
            Assert.Equal(ScheduleState.Suspended, RMBackupSet.Get(Host, Volumes, set.BackupSetID).ScheduleState);
            Assert.True(set.SuspendSchedule(Host, false), ReplayManagerObject.ErrorMessage);
            Assert.Equal(ScheduleState.Active, RMBackupSet.Get(Host, Volumes, set.BackupSetID).ScheduleState);

            // DeleteSchedule keeps the set but leaves it NotScheduled; Delete then removes it from
            // GetBulk.
            Assert.True(set.DeleteSchedule(Host), ReplayManagerObject.ErrorMessage);
            Assert.Equal(ScheduleType.NotScheduled, RMBackupSet.Get(Host, Volumes, set.BackupSetID).ScheduleType);

            Assert.True(set.Delete(Host), ReplayManagerObject.ErrorMessage);
            Assert.DoesNotContain(RMBackupSet.GetBulk(Host, Volumes), s => s.BackupSetID == set.BackupSetID);
        }

        [Fact]
        public void Options_EmailSettings_SetAndReadBack()
        {
            // before holds the original values for the restore at the end; options is a second
            // copy that gets changed.
            RMServiceOptions before = RMServiceOptions.Get(Host);
            RMServiceOptions options = RMServiceOptions.Get(Host);
            options.LowMapLun = 21;
            options.HighMapLun = 220;
            options.StorageCenterTimeout = 95000;
            Assert.True(options.ModifyObject(Host), ReplayManagerObject.ErrorMessage);
            options = RMServiceOptions.Get(Host);
            Assert.Equal(21, options.LowMapLun);
            Assert.Equal(220, options.HighMapLun);
            Assert.Equal(95000, options.StorageCenterTimeout);
            // A request of one changed option keeps the others as saved.
            options.LowMapLun = 22;
            Assert.True(options.ModifyObject(Host), ReplayManagerObject.ErrorMessage);
            options = RMServiceOptions.Get(Host);
            Assert.Equal(22, options.LowMapLun);
            Assert.Equal(220, options.HighMapLun);
            Assert.Equal(95000, options.StorageCenterTimeout);
            // The original option values are written back before the e-mail part begins.
            options.LowMapLun = before.LowMapLun;
            options.HighMapLun = before.HighMapLun;
            options.StorageCenterTimeout = before.StorageCenterTimeout;
            Assert.True(options.ModifyObject(Host), ReplayManagerObject.ErrorMessage);

            RMEmailSettings saved = RMEmailSettings.Get(Host);
            RMEmailSettings email = RMEmailSettings.Get(Host);
            email.SMTPServer = "127.0.0.1";
            email.ToAddress = "ops@example.test";
            email.FromAddress = "rm@example.test";
            // FailureEnabled is flipped rather than set, so the read-back proves a change whatever
            // the saved value was.
            email.FailureEnabled = !saved.FailureEnabled;
            Assert.True(email.ModifyObject(Host), ReplayManagerObject.ErrorMessage);
            email = RMEmailSettings.Get(Host);
            Assert.Equal("127.0.0.1", email.SMTPServer);
            Assert.Equal("ops@example.test", email.ToAddress);
            Assert.Equal("rm@example.test", email.FromAddress);
            Assert.Equal(!saved.FailureEnabled, email.FailureEnabled);
            // The saved mail settings are written back so other tests see the service's own
            // values.
            email.SMTPServer = saved.SMTPServer;
            email.ToAddress = saved.ToAddress;
            email.FromAddress = saved.FromAddress;
            email.FailureEnabled = saved.FailureEnabled;
            Assert.True(email.ModifyObject(Host), ReplayManagerObject.ErrorMessage);
        }

        [Fact]
        public void ArraySystem_AddedReadBackAndRemoved()
        {
            // The array stand-in in this process; the address is another one of this machine's
            // loopback addresses, so it does not meet the 005 tests' stand-in on port 443.
            string arrayHost = Environment.GetEnvironmentVariable("RMS_ARRAY_STANDIN_ADDRESS") ?? "127.0.0.17";
            var array = new StorageArrayStandIn.ArrayState("Admin", "mmm", 64317);
            using (var server = new StorageArrayStandIn.ArrayServer(array, StorageArrayStandIn.Certificate.MakeSelfSigned(arrayHost), arrayHost, 443))
            {
                server.Start();

                // Create takes only the address and credentials; the serial comes from the array
                // itself.
                RMStorageCenter added = RMStorageCenter.Create(Host, arrayHost, "Admin", "mmm", "rm-test array");
                Assert.True(added != null, ReplayManagerObject.ErrorMessage);
                try
                {
                    Assert.Equal(64317u, added.SystemSN);
                    RMStorageCenter read = RMStorageCenter.Get(Host, 64317);
                    Assert.Equal(arrayHost, read.HostName);
                    Assert.Equal("rm-test array", read.FriendlyName);

                    read.FriendlyName = "rm-test array renamed";
                    Assert.True(read.ModifyObject(Host), ReplayManagerObject.ErrorMessage);
                    Assert.Equal("rm-test array renamed", RMStorageCenter.Get(Host, 64317).FriendlyName);
                }
                finally
                {
                    // Deleting in a finally removes the entry even after a failed assertion; the
                    // check after the try confirms the removal.
                    Assert.True(added.Delete(Host), ReplayManagerObject.ErrorMessage);
                }
                // GetBulk may return null, for example when no arrays remain; the empty list keeps
                // DoesNotContain usable.
                Assert.DoesNotContain(RMStorageCenter.GetBulk(Host) ?? new List<RMStorageCenter>(), sc => sc.SystemSN == 64317);
            }
        }

        [Fact]
        public void ServerTime_ReadsThisMachinesClock()
        {
            RMServerTimeInfo time = RMServerTimeInfo.Get(Host);

            Assert.NotNull(time);
            // One minute either side absorbs the time between the service reading its clock and
            // this check.
            Assert.InRange(time.CurrentServerTime, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Licence_ShowsTheTrial()
        {
            RMLicense licence = RMLicense.Get(Host);

            Assert.NotNull(licence);
            Assert.False(licence.IsLicensed);
            // A trial licence must have between 1 and 30 days left.
            Assert.InRange(licence.DaysRemaining, 1, 30);
        }

        /// <summary>
        /// A ReplayManagerObject of type NOSUCHOBJECT with no key attributes, so the service
        /// receives a command object it does not know.
        /// </summary>
        private class UnknownObject : ReplayManagerObject
        {
            public UnknownObject() : base(null) { SetAttributeString("Name", "x"); }
            protected override string GetObjectType() { return "NOSUCHOBJECT"; }
            protected override List<string> GetKeyAttributes() { return new List<string>(); }
        }

        [Fact]
        public void UnknownCommandObject_IsAnError()
        {
            // Cleared first, so a message left by an earlier test cannot satisfy the check below.
            ReplayManagerObject.ClearErrorMessage();

            Assert.False(new UnknownObject().ModifyObject(Host));
            Assert.False(string.IsNullOrEmpty(ReplayManagerObject.ErrorMessage));
        }

        [Fact]
        public void CleanupMode_RemovesTheExtensionsSchedules()
        {
            RMBackupSet set = RMBackupSet.Create(Host, Volumes, "rm-test-cleanup", new[] { FirstVolume() }, "Full", "NonTransportable", "Sets", 1);
            Assert.True(set != null, ReplayManagerObject.ErrorMessage);
            try
            {
                Assert.True(set.SetSchedule(Host, true, true, false, false, 0, 0, 0, 1, RMBackupSet.ConvertDateTimeToStartDate(DateTime.Now.AddDays(1)), "23:00", null, TimeSpan.Zero, 5, 1), ReplayManagerObject.ErrorMessage);

                // Runs the service program with -c Volumes; it must exit 0, and the set's schedule
                // must be gone while the set itself remains.
                Assert.Equal(0, service.RunProgram("-c " + Volumes));

                Assert.Equal(ScheduleType.NotScheduled, RMBackupSet.Get(Host, Volumes, set.BackupSetID).ScheduleType);
            }
            finally
            {
                // The set is deleted even if an assertion fails.
                set.Delete(Host);
            }
        }

        private static string FirstVolume()
        {
            // Throws if the service lists no E: component.
            return RMComponentInfo.GetBulk(Host, Volumes, true).First(c => c.Name.StartsWith("E:")).Name;
        }
    }
}

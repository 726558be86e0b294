using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using Xunit;

namespace RMSExchange.Tests
{
    /// <summary>
    /// Installs the Exchange stand-in in out/ (databases on E:, logs on F:, the array volumes 26/27 of
    /// Storage Center 25809 as WindowsStorageStandIn.xml has them), starts the array stand-in at a
    /// loopback address of its own and the service, and adds the array as the service's Storage Center.
    /// </summary>
    public sealed class ServiceWithExchange : IDisposable
    {
        public const uint Serial = 25809;
        public static readonly string ArrayHost = Environment.GetEnvironmentVariable("RM020_ARRAY_ADDRESS") ?? "127.0.0.20";
        public readonly RunningService Service;
        private readonly StorageArrayStandIn.ArrayServer array;

        public ServiceWithExchange()
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));
            string outDir = Path.Combine(root, "out");
            ExchangeServerStandIn.ExchangeShell.Install(outDir);
            File.Copy(Path.Combine(root, "stubs", "WindowsStorageStandIn", "WindowsStorageStandIn.xml"), Path.Combine(outDir, "WindowsStorageStandIn.xml"), true);
            File.Delete(Path.Combine(outDir, "WindowsVssStandIn.snapshots.xml"));

            var state = new StorageArrayStandIn.ArrayState("Admin", "mmm", Serial);
            array = new StorageArrayStandIn.ArrayServer(state, StorageArrayStandIn.Certificate.MakeSelfSigned(ArrayHost), ArrayHost, 443);
            array.Start();
            string session = Regex.Match(state.Handle("<xml><cmd><cmdname>NAME_OPEN</cmdname><cmdtype>TYPE_SESSION</cmdtype><object><username>Admin</username><userpassword>mmm</userpassword></object></cmd></xml>"), "<key>(.*?)</key>").Groups[1].Value;
            foreach (uint index in new uint[] { 26, 27 })
            {
                state.Handle("<xml><sessionKey>" + session + "</sessionKey><cmd><cmdname>NAME_CREATE</cmdname><cmdtype>TYPE_VOLUME</cmdtype><object><Index>" + index + "</Index><Name>Exchange " + index + "</Name><ExpandBlockCount>2097152</ExpandBlockCount></object></cmd></xml>");
                state.Handle("<xml><sessionKey>" + session + "</sessionKey><cmd><cmdname>NAME_METHOD</cmdname><cmdtype>TYPE_VOLUME</cmdtype><cmdmethod>SetSCSIVPD</cmdmethod><object><Index>" + index + "</Index><SCSIVPDDeviceID>" + index + "</SCSIVPDDeviceID><SCSIVPDSystemID>" + Serial + "</SCSIVPDSystemID></object></cmd></xml>");
            }

            Service = new RunningService();
            ReplayManagerService.Authenticate(RunningService.Host, Service.UserName, Service.Password);
            if (RMStorageCenter.Create(RunningService.Host, ArrayHost, "Admin", "mmm", "SC25809") == null)
                throw new InvalidOperationException(ReplayManagerObject.ErrorMessage);
        }

        public void Dispose()
        {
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

        public ServiceTests(ServiceWithExchange fixture)
        {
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
            Assert.Equal(new[] { "Mailbox Database 01", "Mailbox Database 02", "Public Folder Database 01" }, components.Select(c => c.Name));
        }

        private static RMRestorePoint Backup(string name, string database, params string[] options)
        {
            RMBackupSet set = RMBackupSet.Create(Host, Extension, name, new[] { database }, "Full", "NonTransportable", "Sets", 3, options);
            Assert.True(set != null, ReplayManagerObject.ErrorMessage);
            RMRestorePoint restorePoint = RMBackupSet.SubmitEnd(Host, set.SubmitBegin(Host));
            Assert.True(restorePoint != null, ReplayManagerObject.ErrorMessage + string.Join("\n", RMRestorePoint.GetBulk(Host, Extension).Where(rp => rp.BackupSetID == set.BackupSetID).Select(rp => rp.GetReportText(Host))));
            return RMRestorePoint.Get(Host, Extension, restorePoint.SnapshotSetID);
        }

        [Fact]
        public void Backup_WithoutVerification()
        {
            RMRestorePoint restorePoint = Backup("rm-020-backup", "Mailbox Database 01");

            Assert.Equal(new[] { "Mailbox Database 01" }, restorePoint.Components);
            Assert.Equal(new[] { "E:\\", "F:\\" }, restorePoint.Snapshots.Select(s => s.OriginalMountPoint).OrderBy(m => m));
            Assert.Equal(VerificationState.NotVerified, restorePoint.Verified);
        }
    }
}

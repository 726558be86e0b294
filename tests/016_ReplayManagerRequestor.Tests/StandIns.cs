using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using ReplayManager.Data.Sqlite;
using ReplayManagerCommon.Common;
using StorageArrayStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReplayManagerRequestor.Tests
{
    /// <summary>
    /// The array stand-in holding the two array volumes the Windows storage stand-in reports as disks 1
    /// and 2 (Storage Center 25809, volumes 26 and 27, serials 000064d1-0000001a/1b). It listens on a
    /// loopback address of its own, so the 005 tests' array on 127.0.0.1:443 can run beside it.
    /// </summary>
    public sealed class SeededArray : IDisposable
    {
        public const uint Serial = 25809;
        public static readonly string Host = Environment.GetEnvironmentVariable("RM016_ARRAY_ADDRESS") ?? "127.0.0.16";
        public readonly ArrayState State = ArrayState.OfDisks("Admin", "mmm", ReplayManager.Tests.Shared.RunningService.InstalledDisks);
        private readonly ArrayServer server;
        private readonly string session;

        public SeededArray()
        {
            server = new ArrayServer(State, Certificate.MakeSelfSigned(Host), Host, 443);
            server.Start();
            session = Regex.Match(State.Handle("<xml><cmd><cmdname>NAME_OPEN</cmdname><cmdtype>TYPE_SESSION</cmdtype><object><username>Admin</username><userpassword>mmm</userpassword></object></cmd></xml>"), "<key>(.*?)</key>").Groups[1].Value;
        }

        /// <summary> One command to the array, as 005 sends it; the reply's XML. </summary>
        public string Command(string name, string type, string method, string objectXml)
        {
            string reply = State.Handle("<xml><sessionKey>" + session + "</sessionKey><cmd><cmdname>" + name + "</cmdname><cmdtype>TYPE_" + type + "</cmdtype>"
                + (method == null ? "" : "<cmdmethod>" + method + "</cmdmethod>") + "<object>" + objectXml + "</object></cmd></xml>");
            Assert.Contains("<errcode>0</errcode>", reply);
            return reply;
        }

        /// <summary> Replays (PITC) the array keeps of a volume. </summary>
        public int Replays(uint volumeIndex)
        {
            return Regex.Matches(Command("NAME_GETBULK", "PITC", null, ""), "<CreateVolumeIndex>" + volumeIndex + "</CreateVolumeIndex>").Count;
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    /// <summary>
    /// This machine as the requestor sees it in this process: settings and database in a fresh folder
    /// with the array system configured, the machine's disks as installed, no shadow copies yet.
    /// </summary>
    public sealed class Machine : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "rm016-" + Guid.NewGuid().ToString("N"));
        public readonly SeededArray Array = new SeededArray();

        public Machine()
        {
            Directory.CreateDirectory(Folder);
            // The provider logs to C:\Work\Temp (under the working folder here).
            Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "C:", "Work", "Temp"));
            typeof(XmlConfig).GetField("xmlConfigPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Folder);
            XmlConfig.Refresh();
            SqliteDataProvider.DataFolder = Folder;
            XmlConfig.AddSystemInformation(new SystemInfo
            {
                Ordinal = (int)SeededArray.Serial, Host = SeededArray.Host, UserName = "Admin", Password = "mmm", FriendlyName = "SC25809",
                ConnectionTimeout = 10, ServerName = Environment.MachineName, ServerIndex = 1
            });
            XmlConfig.Save(false);

            string disks = WindowsStorageStandIn.StorageDevices.DataFile;
            if (!File.Exists(disks + ".installed"))
                File.Copy(disks, disks + ".installed");
            File.Copy(disks + ".installed", disks, true);
            File.Delete(WindowsVssStandIn.SnapshotStore.DataFile);
        }

        public int Replays(uint volumeIndex)
        {
            return Array.Replays(volumeIndex);
        }

        public string Command(string name, string type, string method, string objectXml)
        {
            return Array.Command(name, type, method, objectXml);
        }

        public void Dispose()
        {
            Array.Dispose();
            XmlConfig.Refresh();
        }
    }

    [CollectionDefinition("machine")]
    public class MachineCollection : ICollectionFixture<Machine> { }
}

/*
 * Checks that settings written through XmlConfig come back after a Save and Refresh round trip.
 * Each test works inside a SettingsFolder, so the file lives in a temporary folder of its own. The
 * tests join the "settings" collection, which is defined with parallelization off, because the
 * settings path and XmlConfig's contents are static and shared. Most tests set values, save,
 * refresh and read again, so each read reflects the file rather than the values still in memory.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ReplayManagerCommon.Common;
using Xunit;

namespace ReplayManagerCommon.Tests
{
    /// <summary>
    /// Puts the tests in the collection defined with DisableParallelization, since two
    /// SettingsFolder instances at once would both overwrite the same static path.
    /// </summary>
    [Collection("settings")]
    public class XmlConfigTests
    {
        [Fact]
        public void StorageCenterIsSavedAndReadBackWithItsPasswordProtectedInTheFile()
        {
            using (var settings = new SettingsFolder())
            {
                XmlConfig.AddSystemInformation(new SystemInfo { Ordinal = 25809, Host = "127.0.0.1", UserName = "Admin", Password = "s3cret-pw", FriendlyName = "SC25809", ConnectionTimeout = 30 });
                XmlConfig.SetServerHighMapLUN(200);
                XmlConfig.Save(true);

                // The host is written out as text, but the password must not appear in the file.
                string file = File.ReadAllText(settings.File);
                Assert.Contains("127.0.0.1", file);
                Assert.DoesNotContain("s3cret-pw", file);

                // Refresh reloads from the file, so the values read next come from what Save
                // wrote.
                XmlConfig.Refresh();
                SystemInfo system = XmlConfig.EnumerateSystems().Single();
                Assert.Equal(25809, system.Ordinal);
                // The password read back is the plain one, so protection is undone on load.
                Assert.Equal("s3cret-pw", system.Password);
                Assert.Equal("SC25809", system.FriendlyName);
                Assert.Equal(30, system.ConnectionTimeout);
                Assert.Equal(200, XmlConfig.GetServerHighMapLUN());
            }
        }

        [Fact]
        public void ProtectedNumbersAndBytesAreReadBackAsTheyWereStored()
        {
            using (new SettingsFolder())
            {
                Key key = XmlConfig.LocalMachine.CreateSubKey(XmlConfig.ApplicationName).CreateSubKey("Protected");
                key.SetValue("Number", 25809, ProtectionLevel.Protected);
                key.SetValue("Bytes", new byte[] { 1, 2, 255 }, ProtectionLevel.Protected);
                // Read before any save, the values come back with their original types, an int and
                // a byte array.
                Assert.Equal(25809, key.GetValue("Number"));
                Assert.Equal(new byte[] { 1, 2, 255 }, key.GetValue("Bytes"));

                XmlConfig.Save(false);
                XmlConfig.Refresh();
                key = XmlConfig.LocalMachine.OpenSubKey(XmlConfig.ApplicationName).OpenSubKey("Protected");
                // And again after a save and reload, so the protected form keeps the type as well
                // as the value.
                Assert.Equal(25809, key.GetValue("Number"));
                Assert.Equal(new byte[] { 1, 2, 255 }, key.GetValue("Bytes"));
            }
        }

        [Fact]
        public void ValuesSetFromSeveralThreadsAtOnceAreAllKept()
        {
            using (new SettingsFolder())
            {
                // As the service starts, each plug-in writes its trial record on a thread-pool thread.
                Parallel.For(0, 500, i => XmlConfig.SetNamedString("value" + i, "v" + i));

                // Each of the 500 names is read back, so no write made at the same time as another
                // is lost.
                Assert.All(Enumerable.Range(0, 500), i => Assert.Equal("v" + i, XmlConfig.GetNamedString("value" + i, "")));
            }
        }

        [Fact]
        public void LoadingRepairsLunValuesOutOfRangeAndSwapsAnInvertedRange()
        {
            using (var settings = new SettingsFolder())
            {
                // High 10 below low 200 makes an inverted range; 300 is outside the accepted
                // range.
                XmlConfig.SetServerHighMapLUN(10);
                XmlConfig.SetServerLowMapLUN(200);
                XmlConfig.SetVerifyServerHighMapLUN(300);
                XmlConfig.Save(false);

                XmlConfig.Refresh();
                // After loading, low and high are swapped to 10 and 200, and the out-of-range 300
                // comes back as 254.
                Assert.Equal(10, XmlConfig.GetServerLowMapLUN());
                Assert.Equal(200, XmlConfig.GetServerHighMapLUN());
                Assert.Equal(254, XmlConfig.GetVerifyServerHighMapLUN());
            }
        }

        [Fact]
        public void LoadingKeepsTheSettingsOfAnApplicationNameSetBeforehand()
        {
            // Kept so the finally block can put the name back for the other tests.
            string applicationName = XmlConfig.ApplicationName;
            using (new SettingsFolder())
            {
                try
                {
                    // Set after SettingsFolder has already loaded, so the reload below must read
                    // this name's settings, not fall back to the default name.
                    XmlConfig.ApplicationName = "ReplayManager";
                    XmlConfig.SetServerHighMapLUN(200);
                    XmlConfig.Save(false);

                    XmlConfig.Refresh();
                    Assert.Equal(200, XmlConfig.GetServerHighMapLUN());
                }
                finally
                {
                    XmlConfig.ApplicationName = applicationName;
                }
            }
        }

        [Fact]
        public void RemovingAStorageCenterByHostFindsItsOrdinal()
        {
            using (var settings = new SettingsFolder())
            {
                XmlConfig.AddSystemInformation(new SystemInfo { Ordinal = 1, Host = "10.0.0.1", Password = "a" });
                XmlConfig.AddSystemInformation(new SystemInfo { Ordinal = 2, Host = "10.0.0.2", Password = "b" });

                // Only the host is given, so removal has to match the host to find ordinal 1.
                XmlConfig.RemoveSystemInfo(new SystemInfo { Host = "10.0.0.1" });

                Assert.Equal(new[] { 2 }, XmlConfig.EnumerateSystems().Select(s => s.Ordinal).ToArray());
            }
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using ReplayManagerCommon.Common;
using ReplayManagerLib.Common;
using ReplayManagerLib.Communication;
using StorageArrayStandIn;
using StorageCenterAPI;
using StorageCenterAPI.Volume;
using Xunit;

namespace ReplayManagerLib.Tests
{
    /// <summary>
    /// Runs the array stand-in on this machine. 005 always speaks to port 443 of its host, so this
    /// needs root; ARRAY_STANDIN_ADDRESS picks another loopback address when 127.0.0.1:443 is taken.
    /// </summary>
    public class VolumeLocatorTests
    {
        readonly string host = Environment.GetEnvironmentVariable("ARRAY_STANDIN_ADDRESS") ?? "127.0.0.1";

        [Fact]
        public void A_volume_whose_serial_names_another_system_is_found_on_the_configured_array()
        {
            ArrayState array = new ArrayState("Admin", "mmm");
            string settings = Path.Combine(Path.GetTempPath(), "rm014-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(settings);
            typeof(XmlConfig).GetField("xmlConfigPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, settings);
            XmlConfig.Refresh();
            using (ArrayServer server = new ArrayServer(array, Certificate.MakeSelfSigned(host), host, 443))
            {
                server.Start();
                try
                {
                    XmlConfig.AddSystemInformation(new SystemInfo { Ordinal = (int)array.SerialNumber, Host = host, UserName = "Admin", Password = "mmm" });

                    StorageCenter sc = ConnectionHandler.Connect(array.SerialNumber);
                    Assert.NotNull(sc);
                    Assert.Equal(array.SerialNumber, sc.SerialNumber);

                    // A copy of a volume from system 0x1A2B, which is not configured here, keeps that system's serial.
                    VolumeObject volume = VolumeObject.Create(sc, "rm-locate", 2048, 1);
                    Assert.True(volume.SetSCSIVPD(sc, 0x42, 0x1A2B));

                    Assert.Same(sc, VolumeLocator.LocateVolume("00001A2B-00000042"));
                    Assert.Null(VolumeLocator.LocateVolume("00001A2B-00000043"));
                }
                finally
                {
                    ConnectionHandler.CloseAll();
                    XmlConfig.Refresh();
                    Directory.Delete(settings, true);
                }
            }
        }
    }
}

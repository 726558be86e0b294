using System;
using System.Collections.Generic;
using StorageCenterAPI;
using StorageCenterAPI.Mapping;
using StorageCenterAPI.Server;
using StorageCenterAPI.StorageSystem;
using StorageCenterAPI.Virtualization;
using StorageCenterAPI.Volume;
using StorageCenterAPI.XML;
using StorageArrayStandIn;
using Xunit;

namespace StorageCenterAPI.Tests
{
    /// <summary>
    /// Runs the array stand-in on this machine. 005 always speaks to port 443 of its host, so the
    /// tests need root (or a lowered net.ipv4.ip_unprivileged_port_start); ARRAY_STANDIN_ADDRESS picks
    /// another loopback address when 127.0.0.1:443 is taken.
    /// </summary>
    public sealed class ArrayFixture : IDisposable
    {
        /// <summary>
        /// The environment variable overrides the default address; the self-signed certificate
        /// below is made for this same host.
        /// </summary>
        public readonly string Host = Environment.GetEnvironmentVariable("ARRAY_STANDIN_ADDRESS") ?? "127.0.0.1";
        public readonly ArrayState Array = new ArrayState("Admin", "mmm");
        readonly ArrayServer server;

        public ArrayFixture()
        {
            server = new ArrayServer(Array, Certificate.MakeSelfSigned(Host), Host, 443);
            server.Start();
        }

        public void Dispose()
        {
            // Stops the server once every test of the class has run.
            server.Dispose();
        }
    }

    public class StorageCenterTests : IClassFixture<ArrayFixture>
    {
        readonly ArrayFixture array;

        public StorageCenterTests(ArrayFixture array)
        {
            this.array = array;
        }

        [Fact]
        public void LogIn_ReadsVersionAndSerial()
        {
            StorageCenter sc = StorageCenter.Connect(array.Host, "Admin", "mmm");

            Assert.NotNull(sc);
            Assert.Equal(new Version(6, 7, 30, 1), sc.Version);
            Assert.True(sc.IsVer5AndHigher);
            Assert.Equal(array.Array.SerialNumber, sc.SerialNumber);
        }

        [Fact]
        public void Volume_Replay_ViewVolume_Map_Remove()
        {
            StorageCenter sc = StorageCenter.Connect(array.Host, "Admin", "mmm");
            // A fresh GUID tags this test's replay so the regex filter matches only it, whatever
            // other replays the array holds.
            string serial = Guid.NewGuid().ToString("N");

            VolumeObject volume = VolumeObject.Create(sc, "rm-test", 2048, 1);
            Assert.NotNull(volume);

            var pitcOptions = new Dictionary<string, string>();
            pitcOptions.Add(VolumeObject.ATTRIBUTE_FreezePitcSource, "2");
            pitcOptions.Add(VolumeObject.ATTRIBUTE_FreezePitcUserStr, "test replay");
            pitcOptions.Add(VolumeObject.ATTRIBUTE_FreezePitcAppIdStr, "set " + serial);
            Assert.True(volume.Pitc(sc, pitcOptions));

            // The filter matches the app id string, which embeds the serial set in the replay's
            // options above.
            var filter = new List<XMLFilter> { new XMLFilter(PITCObject.ATTRIBUTE_AppIdStr, serial, RegExEnum.RegexMatch) };
            List<PITCObject> replays = PITCObject.GetBulkRegEx(sc, filter);
            PITCObject replay = Assert.Single(replays);
            // A replay records the index of the volume it was taken from.
            Assert.Equal(volume.Index, replay.CreateVolumeIndex);

            // Viewing the replay creates a new volume, fetched by ViewVolumeIndex and expected to
            // be a PitcView snapshot.
            PITCObject viewed = replay.CreateViewEx(sc);
            Assert.NotNull(viewed);
            VolumeObject view = VolumeObject.Get(sc, viewed.ViewVolumeIndex);
            Assert.NotNull(view);
            Assert.Equal(SnapshotType.PitcView, view.SnapshotType);

            MappingServerObject server = MappingServerObject.GetBulk(sc)[0];
            // Maps the view to the first server the array lists; the array must assign it a
            // nonzero LUN.
            MappingProfileObject map = MappingProfileObject.Create(sc, view.Index, server.Index, 0, -1);
            Assert.NotNull(map);
            Assert.NotEqual(0u, map.LUNActual);

            // Objects are deleted in reverse order of creation (mapping, view, replay, volume);
            // afterwards neither the volume nor a replay with this serial can be found.
            Assert.True(map.DeleteObject(sc));
            Assert.True(view.DeleteObject(sc));
            Assert.True(replay.DeleteObject(sc));
            Assert.True(volume.DeleteObject(sc));
            Assert.Null(VolumeObject.Get(sc, volume.Index));
            Assert.Empty(PITCObject.GetBulkRegEx(sc, filter));
        }

        [Fact]
        public void FailedModify_IsSentAgainOnRetry()
        {
            StorageCenter sc = StorageCenter.Connect(array.Host, "Admin", "mmm");
            VolumeObject volume = VolumeObject.Create(sc, "rm-rename", 2048, 1);
            Assert.NotNull(volume);

            volume.Name = "rm-renamed";
            // A session built with a wrong password fails the modify; the pending rename must then
            // be sent again through the logged-on session and reach the array.
            Assert.False(volume.ModifyObject(new StorageCenter(array.Host, "Admin", "wrong")));
            Assert.True(volume.ModifyObject(sc));
            Assert.Equal("rm-renamed", VolumeObject.Get(sc, volume.Index).Name);

            Assert.True(volume.DeleteObject(sc));
        }

        [Fact]
        public void WrongPassword_IsNotLoggedOn()
        {
            // Connect returns null when logon fails, and a directly constructed session with the
            // wrong password gets null from its calls and an ErrorCode of NotLoggedOn.
            Assert.Null(StorageCenter.Connect(array.Host, "Admin", "wrong"));

            var sc = new StorageCenter(array.Host, "Admin", "wrong");
            Assert.Null(SystemObject.Get(sc));
            Assert.Equal((int)ErrorCode.NotLoggedOn, sc.ErrorCode);
        }

        [Fact]
        public void UnknownObject_IsApplicationSpecificError()
        {
            StorageCenter sc = StorageCenter.Connect(array.Host, "Admin", "mmm");

            // No created volume has index 999999, so the lookup returns null with
            // ApplicationSpecific and a nonempty error string.
            Assert.Null(VolumeObject.Get(sc, 999999));
            Assert.Equal((int)ErrorCode.ApplicationSpecific, sc.ErrorCode);
            Assert.NotEqual("", sc.ErrorString);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HyperVStandIn;
using ReplayManager.Data.Model;
using ReplayManagerCommon.VSS;
using ReplayManagerRequestor;
using Xunit;

namespace RMSHyperV.Tests
{
    /// <summary>
    /// The plug-in's own code in this process, against the Hyper-V host stand-in
    /// (HyperVStandIn.xml: WEB01, APP02 and FS04 running, TEST03 off).
    /// </summary>
    [Collection("hyper-v host")]
    public class PluginTests
    {
        /// <summary>
        /// Ids of three of the host's machines in upper case; tests also pass them lower-cased to
        /// check matching.
        /// </summary>
        private const string Web01 = "1CB58662-10B5-4A9A-9824-189E253EB158";
        private const string App02 = "F7AAE815-7545-443E-B250-A84BF89AFC3E";
        private const string Test03 = "02CA2068-AA44-4E47-A73E-ECB2091EB7BD";

        private readonly RMSHyperVPlugin plugin;

        public PluginTests(PluginFixture fixture)
        {
            plugin = fixture.Plugin;
        }

        /// <summary>
        /// Reads a machine's current state from the host; Single throws if the id is absent or
        /// repeated.
        /// </summary>
        private static ushort State(string id)
        {
            return HyperVHost.VirtualMachines.Single(vm => vm.Id == id).EnabledState;
        }

        private static VssComponent Component(string id, bool excluded = false)
        {
            // Names are lower-cased, so the plug-in's matching is exercised with a case that
            // differs from the host's ids.
            return new VssComponent() { Name = id.ToLowerInvariant(), IsExcluded = excluded };
        }

        [Fact]
        public void RestoreLeavesExcludedAndStoppedMachinesAsTheyWere()
        {
            VssWriter writer = new VssWriter() { Name = "Microsoft Hyper-V VSS Writer" };
            writer.Components.Add(Component(App02, excluded: true));
            writer.Components.Add(Component(Test03));
            RestorePoint restorePoint = new RestorePoint();

            bool setNewLocations;
            // Gets one excluded machine and one that is off, with null for the first argument; the
            // asserts check that neither state changes.
            plugin.OnBeforePreRestore(null, restorePoint, new List<VssWriter>() { writer }, out setNewLocations);
            Assert.Equal(2, State(App02));
            Assert.Equal(3, State(Test03));

            // PostRestoreCheck must also leave both states as they were.
            plugin.PostRestoreCheck(restorePoint);
            Assert.Equal(2, State(App02));
            Assert.Equal(3, State(Test03));
        }

        [Fact]
        public void BackupAvailabilityCountsTheVirtualMachinesOnThisHost()
        {
            Func<string[], ReplayManagerExtension.NodeComponentAvailability> check = ids =>
            {
                BackupSet backupSet = new BackupSet();
                foreach (string id in ids)
                    backupSet.SelectedComponents.Add(new BackupSetComponentInfo() { Name = id, DisplayName = id });
                return plugin.PreBackupCheckResources(backupSet);
            };
            // A fresh upper-case GUID is an id that no machine on this host has.
            string elsewhere = Guid.NewGuid().ToString().ToUpper();

            // All ids on the host give Everything, and the lower-cased TEST03 id still counts; a
            // mix gives Something, and none on the host gives None.
            Assert.Equal(ReplayManagerExtension.NodeComponentAvailability.Everything, check(new[] { Web01, Test03.ToLower() }));
            Assert.Equal(ReplayManagerExtension.NodeComponentAvailability.Something, check(new[] { Web01, elsewhere }));
            Assert.Equal(ReplayManagerExtension.NodeComponentAvailability.None, check(new[] { elsewhere }));
            // Only the id the host lacks is returned as missing.
            Assert.Equal(new[] { elsewhere }, plugin.CheckForMissingComponents(
                new List<ComponentInfo>() { new BackupSetComponentInfo() { Name = App02 }, new BackupSetComponentInfo() { Name = elsewhere } }, null, true).Select(c => c.Name));
        }

        [Fact]
        public void RestoreNeedsTheExposedSmbShareWithFilesInIt()
        {
            string share = Path.Combine(Path.GetTempPath(), "rm021-share-" + Guid.NewGuid().ToString("N"));
            RestorePoint restorePoint = new RestorePoint();
            // The first snapshot's exposed path does not exist; the SMB snapshot points at a temp
            // folder that the test creates step by step.
            restorePoint.AddSnapshot(new Snapshot() { SourceMountPoint = @"E:\", ExposedMountPoint = @"Z:\not\exposed" });
            restorePoint.AddSnapshot(new Snapshot() { SourceMountPoint = @"\\fileserver\vms", ExposedMountPoint = share });
            try
            {
                // The result is false while the share folder is missing, false while it is empty,
                // and true once it holds a file.
                Assert.False(plugin.CheckForMissingSMBShare(restorePoint));
                Directory.CreateDirectory(share);
                Assert.False(plugin.CheckForMissingSMBShare(restorePoint));
                File.WriteAllText(Path.Combine(share, "WEB01.vhdx"), "disk");
                Assert.True(plugin.CheckForMissingSMBShare(restorePoint));
            }
            finally
            {
                if (Directory.Exists(share))
                    Directory.Delete(share, true);
            }
        }
    }
}

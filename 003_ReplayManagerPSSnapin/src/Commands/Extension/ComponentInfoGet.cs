/*
 * Fetches component information for one extension, optionally forcing the server to refresh it
 * first, and rebuilds each result as the snap-in's ComponentInfo. Each component's volumes become
 * VolumeInfo objects, and each volume's disks become DiskInfo objects added to that volume, so the
 * output is a three-level tree. Objects are written one per component as they are built.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerPSSnapin.Objects;
using ComponentInfo = ReplayManagerPSSnapin.Objects.ComponentInfo;
using VolumeInfo = ReplayManagerPSSnapin.Objects.VolumeInfo;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    /// Execute a Get request for Component information
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "RMComponentInfo", DefaultParameterSetName = "GuidExt")]
    internal class ComponentInfoGet : ExtensionCommandBase
    {

        /// <summary>
        /// Extension Type - Overrides parent as mandatory
        /// </summary>
        [Parameter(ParameterSetName = "GuidExt", Mandatory = true, HelpMessage = "The extension type to connect to.")]
        public new string ExtensionType
        {
            // Mandatory here, because the component query at 261 needs a real extension type.
            get => base.ExtensionType;
            set => base.ExtensionType = value;
        }

        /// <summary>
        /// Whether to force refreshing the component information
        /// </summary>
        [Parameter(
            HelpMessage = "Whether to force refreshing the component information."
        )]
        public SwitchParameter ForceRefresh { get; set; }

        /// <summary>
        /// Handler for object records
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            // The switch value is passed as the refresh flag; ToArray takes a snapshot of the list
            // before the loop.
            RMComponentInfo[] compInfo =
                RMComponentInfo.GetBulk(rmHost, extensionType, ForceRefresh.IsPresent && ForceRefresh.ToBool()).ToArray();

            foreach (RMComponentInfo rmInfo in compInfo)
            {
                ComponentInfo info = new ComponentInfo
                {
                    Server = rmInfo.Server,
                    ServerVersion = rmInfo.ServerVersion,
                    Info = rmInfo.Info,
                    Name = rmInfo.Name
                };

                // The volume fields are renamed on copy: MountPoint becomes AccessPath and Device
                // becomes DeviceName; the Attributes list is exposed as a Collection<string>.
                foreach (ReplayManagerAPI.Server.RMVolumeInfo vInfo in rmInfo.VolumeInfo)
                {
                    VolumeInfo volInfo = new VolumeInfo
                    {
                        AccessPath = vInfo.MountPoint,
                        ClusterSharedVolume = vInfo.IsClusterSharedVolume,
                        ClusterSharedVolumeLocallyOwned = vInfo.IsClusterSharedVolumeLocalOwned,
                        DeviceName = vInfo.Device,
                        ExposedShadow = vInfo.IsExposedShadow,
                        Label = vInfo.Label,
                        FileSystem = vInfo.FileSystem,
                        Attributes = new Collection<string>(vInfo.Attributes)
                    };

                    // Disk fields are renamed as well: Caption becomes Name, ProductVersion
                    // becomes ProductRevision, and VendorID becomes Vendor.
                    foreach (ReplayManagerAPI.Server.RMDiskInfo dInfo in vInfo.DiskInfo)
                    {
                        DiskInfo di = new DiskInfo
                        {
                            DeviceName = dInfo.DiskDevice,
                            Name = dInfo.Caption,
                            ProductID = dInfo.ProductID,
                            ProductRevision = dInfo.ProductVersion,
                            SerialNumber = dInfo.SerialNumber,
                            Vendor = dInfo.VendorID
                        };

                        // Disks go straight into the volume's internal disks collection, filled
                        // after construction.
                        volInfo.disks.Add(di);
                    }

                    // The volume is attached only after all of its disks are added.
                    info.volumeInfo.Add(volInfo);
                }

                // Each component is written as soon as its tree is complete, so output streams one
                // object per component.
                WriteObject(info);
            }
        }
    }
}

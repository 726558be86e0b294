// Stand-in for the WMI queries of ReplayManagerCommon's volume providers (Win32_Volume,
// Win32_MountPoint, Win32_DiskDrive, Win32_ShadowCopy or their MSFT_* storage classes): reports
// the disks and volumes of WindowsStorageStandIn.xml, no shadow copies, and no cluster disks.
using System.Collections.Generic;
using System.Xml.Linq;
using ReplayManagerCommon.Cluster;
using ReplayManagerCommon.Utils;

namespace WindowsStorageStandIn
{
    public class VolumeUtilProviderStandIn : IVolumeUtilProvider
    {
        public List<VolumeInfoClass> GatherVolumeInfo()
        {
            List<VolumeInfoClass> volumes = new List<VolumeInfoClass>();
            foreach (XElement v in StorageDevices.Volumes())
            {
                VolumeInfoClass volume = new VolumeInfoClass()
                {
                    VolumeDeviceID = (string)v.Attribute("DeviceID"),
                    VolumeLabel = (string)v.Attribute("Label") ?? string.Empty,
                    Filesystem = (string)v.Attribute("FileSystem") ?? string.Empty
                };
                foreach (string mountPoint in ((string)v.Attribute("MountPoints") ?? string.Empty).Split('|'))
                {
                    if (mountPoint.Length > 0)
                        volume.AddVolumeMountPoint(mountPoint);
                }
                volumes.Add(volume);
            }
            return volumes;
        }

        public List<ShadowInfoClass> GatherShadowCopyInfo()
        {
            return new List<ShadowInfoClass>();
        }

        public Dictionary<uint, DiskInfoClass> GetDiskInfo(VolumeUtil volumeUtil)
        {
            Dictionary<uint, DiskInfoClass> disks = new Dictionary<uint, DiskInfoClass>();
            foreach (XElement d in StorageDevices.Disks())
            {
                DiskInfoClass disk = new DiskInfoClass()
                {
                    DiskNumber = uint.Parse((string)d.Attribute("Number")),
                    DiskDeviceID = (string)d.Attribute("DeviceID"),
                    DiskCaption = (string)d.Attribute("Caption") ?? string.Empty,
                    DiskSerialNumber = (string)d.Attribute("SerialNumber") ?? string.Empty
                };
                // The inquiry data comes through VolumeUtil, as on Windows.
                volumeUtil.GetDiskDevice(disk);
                disks[disk.DiskNumber] = disk;
            }
            return disks;
        }

        public void GetCsvVolumeInfo(Dictionary<string, ClusterSharedVolumeInfo> csvList, Dictionary<uint, DiskInfoClass> diskDevices, Dictionary<string, VolumeInfoClass> tmpVolumeInfoByName, Dictionary<string, VolumeInfoClass> tmpVolumeInfoByPath)
        {
            // This machine is not a cluster node, so there are no shared volumes.
        }

        public DiskInfoClass GetRemoteDiskInfo(string owner, uint diskNumber)
        {
            return null;
        }
    }
}

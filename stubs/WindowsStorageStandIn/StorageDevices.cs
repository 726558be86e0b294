// Stand-in for what Windows reports about this machine's disks and volumes: WMI (Win32_Volume,
// Win32_DiskDrive, Win32_MountPoint, Win32_ShadowCopy, MSFT_*) and the storage drivers' device
// calls (volume disk extents, device numbers, SCSI inquiry). It reads the disks and volumes from
// WindowsStorageStandIn.xml beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ReplayManagerCommon.Utils;

namespace WindowsStorageStandIn
{
    public static class StorageDevices
    {
        public static string DataFile
        {
            // CodeBase, not Location: a shadow-copied assembly still finds the data file where it was installed.
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(StorageDevices).Assembly.CodeBase).LocalPath), "WindowsStorageStandIn.xml"); }
        }

        private static XElement Load()
        {
            return XElement.Load(DataFile);
        }

        internal static IEnumerable<XElement> Disks()
        {
            return Load().Elements("Disk");
        }

        internal static IEnumerable<XElement> Volumes()
        {
            return Load().Elements("Volume");
        }

        private static string Attr(XElement e, string name)
        {
            return (string)e.Attribute(name) ?? string.Empty;
        }

        private static bool SameDevice(string a, string b)
        {
            return string.Equals(a.TrimEnd('\\'), b.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);
        }

        private static XElement FindVolume(string volumeOrPath)
        {
            foreach (XElement volume in Volumes())
            {
                if (SameDevice(Attr(volume, "DeviceID"), volumeOrPath))
                    return volume;
            }
            // A path on a volume: the volume with the longest mount point that contains it.
            return Volumes()
                .SelectMany(v => Attr(v, "MountPoints").Split('|').Where(m => m.Length > 0).Select(m => new { Volume = v, Mount = m }))
                .Where(x => volumeOrPath.StartsWith(x.Mount.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(x => x.Mount.Length)
                .Select(x => x.Volume)
                .FirstOrDefault();
        }

        private static XElement FindDisk(string deviceName)
        {
            foreach (XElement disk in Disks())
            {
                string number = Attr(disk, "Number");
                if (SameDevice(Attr(disk, "DeviceID"), deviceName) ||
                    SameDevice(@"\\?\PhysicalDrive" + number, deviceName) ||
                    SameDevice(@"\\.\PhysicalDrive" + number, deviceName))
                    return disk;
            }
            return null;
        }

        /// <summary>
        /// Win32_DiskDrive's DeviceID and PNPDeviceID of each disk; a SCSI disk's PNPDeviceID
        /// names its vendor and product.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetDiskDrives()
        {
            return Disks().Select(d => new KeyValuePair<string, string>(Attr(d, "DeviceID"),
                string.Format(@"SCSI\DISK&VEN_{0}&PROD_{1}\{2}", Attr(d, "Vendor"), Attr(d, "Product").Replace(' ', '_'), Attr(d, "Number")))).ToList();
        }

        public static uint[] GetVolumeExtents(string volumeId)
        {
            XElement volume = FindVolume(volumeId);
            if (volume == null)
                throw new IOException(string.Format("No volume {0}", volumeId));
            return Attr(volume, "Disks").Split(',').Where(d => d.Length > 0).Select(uint.Parse).ToArray();
        }

        public static void FillDiskDevice(DiskInfoClass diskDevice)
        {
            XElement disk = FindDisk(diskDevice.DiskDeviceID);
            if (disk == null)
                throw new IOException(string.Format("No disk {0}", diskDevice.DiskDeviceID));
            diskDevice.DiskVendorID = Attr(disk, "Vendor");
            diskDevice.DiskProductID = Attr(disk, "Product");
            diskDevice.DiskProductRev = Attr(disk, "Revision");
            if (string.IsNullOrEmpty(diskDevice.DiskSerialNumber))
                diskDevice.DiskSerialNumber = Attr(disk, "SerialNumber");
            diskDevice.DiskOperDefinition = Attr(disk, "OperDefinition");
        }

        public static string GetDeviceOperDefinition(string deviceName)
        {
            XElement disk = FindDisk(deviceName);
            if (disk == null)
            {
                // A volume device names the disk it lies on.
                XElement volume = FindVolume(deviceName);
                if (volume != null)
                    disk = FindDisk(@"\\.\PhysicalDrive" + Attr(volume, "Disks").Split(',')[0]);
            }
            return disk == null ? string.Empty : Attr(disk, "OperDefinition");
        }

        /// <summary>
        /// Only Storage Center disks keep snapshot information.
        /// </summary>
        public static bool ResetSnapshotInfo(string deviceName)
        {
            XElement disk = FindDisk(deviceName);
            return disk != null && Attr(disk, "OperDefinition").Length > 0;
        }

        public static bool GetPartitionOnDriveFromVolumeDevice(string volumeDevice, out uint driveNumber, out uint partitionNumber)
        {
            driveNumber = 0;
            partitionNumber = 0;
            XElement volume = FindVolume(volumeDevice);
            if (volume == null)
                return false;
            driveNumber = uint.Parse(Attr(volume, "Disks").Split(',')[0]);
            partitionNumber = uint.Parse(Attr(volume, "Partition"));
            return true;
        }
    }
}

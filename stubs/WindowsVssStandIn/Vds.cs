// Stand-in for what VSS learns from VDS and the volume mount manager on Windows: the LUNs under a volume
// (VDS_LUN_INFORMATION of its disks), snapshot LUNs arriving on this machine as new disks once the array
// presents them to it (and leaving again), mount points of exposed snapshot volumes, and the kernel32 volume
// name lookups. The machine's disks and volumes are those of the Windows storage stand-in
// (WindowsStorageStandIn.xml); arriving disks are added there, with the inquiry data the array gives for them.
// A volume's files lie in the folder its first mount point names beside that file (E:\ is <out>/E:); a snapshot
// volume's files lie in <out>/WindowsVssStandIn.volumes/{snapshot id}, and that folder is its device name (so do a
// file share's shadow copy's; the share \\server\share is the folder /server/share, as Mono reads it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ReplayManagerCommon.Utils;
using StorageCenterAPI;
using StorageCenterAPI.SCSI;
using StorageCenterAPI.Volume;
using MsStorLib.VDS;
using MsStorLib.VDS.Structures;

namespace WindowsVssStandIn
{
    public static class Vds
    {
        internal static readonly object sync = new object();

        internal static string DataFile
        {
            get { return WindowsStorageStandIn.StorageDevices.DataFile; }
        }

        /// <summary>
        /// The volume a name or mount point stands for; null when the machine has no such volume.
        /// </summary>
        public static VolumeInfoClass FindVolume(string volumeOrMount)
        {
            VolumeUtilEx volumes = VolumeUtilEx.CreateVolumeInfo();
            return volumes.GetVolumeByName(volumeOrMount) ?? volumes.GetVolumeByMount(volumeOrMount)
                ?? volumes.GetVolumeByName(volumeOrMount.TrimEnd('\\') + "\\") ?? volumes.GetVolumeByMount(volumeOrMount.TrimEnd('\\') + "\\");
        }

        /// <summary>
        /// A disk's serial number as its LUN reports it (SCSI unit serial number): the array's system and
        /// device parts in hex, joined by '-'.
        /// </summary>
        public static string LunSerial(string diskSerial)
        {
            if (diskSerial.Length == 16 && diskSerial.All(Uri.IsHexDigit))
                return (diskSerial.Substring(0, 8) + "-" + diskSerial.Substring(8)).ToLowerInvariant();
            return diskSerial;
        }

        /// <summary>
        /// The disks under a volume and their LUN information.
        /// </summary>
        public static List<KeyValuePair<string, Lun>> SourceLuns(VolumeInfoClass volume)
        {
            List<KeyValuePair<string, Lun>> luns = new List<KeyValuePair<string, Lun>>();
            if (volume.VolumeDisks == null)
                return luns;
            foreach (DiskInfoClass disk in volume.VolumeDisks)
            {
                luns.Add(new KeyValuePair<string, Lun>(disk.DiskDeviceID, new Lun
                {
                    VendorId = disk.DiskVendorID,
                    ProductId = disk.DiskProductID,
                    ProductRevision = disk.DiskProductRev,
                    SerialNumber = LunSerial(disk.DiskSerialNumber),
                    BusType = (int)VDS_STORAGE_BUS_TYPE.VDSBusTypeScsi
                }));
            }
            return luns;
        }

        /// <summary>
        /// Waits for the snapshot's destination LUNs to arrive: each must be a volume the array presents
        /// (mapped); it is added to the machine as a disk with the array's inquiry data, and the snapshot
        /// volume as a volume on the first of them. False when a LUN is not presented.
        /// </summary>
        public static bool Arrive(SnapshotRecord snapshot)
        {
            lock (sync)
            {
                XElement storage = XElement.Load(DataFile);
                List<XElement> disks = new List<XElement>();
                for (int i = 0; i < snapshot.DestinationLuns.Count; i++)
                {
                    Lun lun = snapshot.DestinationLuns[i];
                    StorageCenter sc = ReplayManagerLib.Common.VolumeLocator.LocateVolume(lun.SerialNumber);
                    if (sc == null)
                        return false;
                    var query = new Dictionary<string, string>();
                    query.Add(SCSIVolumeObject.ATTRIBUTE_LLSubsystemID, "15");
                    query.Add(SCSIVolumeObject.ATTRIBUTE_SerialNumber, lun.SerialNumber.ToLowerInvariant());
                    List<SCSIVolumeObject> units = SCSIVolumeObject.GetBulk(sc, query);
                    if (units == null || units.Count == 0)
                        return false;
                    VolumeObject volume = VolumeObject.Get(sc, units[0].LLDeviceID);
                    List<MappingObject> mappings = MappingObject.GetBulkByVolume(sc, units[0].LLDeviceID);
                    if (volume == null || mappings == null || mappings.Count == 0)
                        return false;

                    XElement source = storage.Elements("Disk").FirstOrDefault(d => Same((string)d.Attribute("DeviceID"), snapshot.SourceDevices.ElementAtOrDefault(i) ?? ""));
                    string oper = source == null ? "" : string.Join("|", ((string)source.Attribute("OperDefinition")).Split('|')
                        .Select(p => p.StartsWith("VOL:") ? "VOL:" + volume.Index : p.StartsWith("VolName:") ? "VolName:" + volume.Name : p));
                    int number = storage.Elements("Disk").Select(d => (int)d.Attribute("Number")).Concat(new[] { 0 }).Max() + 1;
                    XElement disk = new XElement("Disk",
                        new XAttribute("Number", number),
                        new XAttribute("DeviceID", @"\\.\PHYSICALDRIVE" + number),
                        new XAttribute("Caption", lun.VendorId + " " + lun.ProductId + " SCSI Disk Device"),
                        new XAttribute("SerialNumber", lun.SerialNumber),
                        new XAttribute("Vendor", lun.VendorId ?? ""),
                        new XAttribute("Product", lun.ProductId ?? ""),
                        new XAttribute("Revision", units[0].ProductRev ?? ""),
                        new XAttribute("OperDefinition", oper));
                    storage.Add(disk);
                    disks.Add(disk);
                }
                if (disks.Count == 0)
                    return false;

                XElement original = storage.Elements("Volume").FirstOrDefault(v => Same((string)v.Attribute("DeviceID"), snapshot.OriginalVolumeName));
                Capture(snapshot);
                string device = SnapshotFolder(snapshot) + "\\";
                storage.Add(new XElement("Volume",
                    new XAttribute("DeviceID", device),
                    new XAttribute("Label", original == null ? "" : (string)original.Attribute("Label")),
                    new XAttribute("FileSystem", original == null ? "NTFS" : (string)original.Attribute("FileSystem")),
                    new XAttribute("MountPoints", ""),
                    new XAttribute("Disks", string.Join(",", disks.Select(d => (string)d.Attribute("Number")))),
                    new XAttribute("Partition", original == null ? "1" : (string)original.Attribute("Partition"))));
                storage.Save(DataFile);

                snapshot.ArrivedDisks = disks.Select(d => (string)d.Attribute("DeviceID")).ToList();
                snapshot.SnapshotDeviceObject = device;
                return true;
            }
        }

        /// <summary>
        /// The folder that holds a snapshot volume's files.
        /// </summary>
        public static string SnapshotFolder(SnapshotRecord snapshot)
        {
            return Path.Combine(Path.GetDirectoryName(DataFile), "WindowsVssStandIn.volumes", snapshot.SnapshotId.ToString("B"));
        }

        /// <summary>
        /// The array takes the snapshot: the source volume's files as they are now are copied into the
        /// snapshot's folder (once; the snapshot keeps them until it is deleted).
        /// </summary>
        public static void Capture(SnapshotRecord snapshot)
        {
            string folder = SnapshotFolder(snapshot);
            if (Directory.Exists(folder))
                return;
            XElement original = XElement.Load(DataFile).Elements("Volume").FirstOrDefault(v => Same((string)v.Attribute("DeviceID"), snapshot.OriginalVolumeName));
            string mount = original == null ? "" : ((string)original.Attribute("MountPoints") ?? "").Split('|')[0];
            string source = Path.Combine(Path.GetDirectoryName(DataFile), Path.Combine(mount.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries)));
            if (WindowsUtil.IsUNCPath(snapshot.OriginalVolumeName)) // a file share: the folder its UNC path names
                mount = source = Path.GetFullPath(snapshot.OriginalVolumeName).TrimEnd('/');
            Directory.CreateDirectory(folder);
            if (mount.Length == 0 || !Directory.Exists(source))
                return;
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(folder, dir.Substring(source.Length + 1)));
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(folder, file.Substring(source.Length + 1)));
        }

        /// <summary>
        /// The snapshot's LUNs are copied back onto a volume's: the volume's files become the snapshot's.
        /// </summary>
        public static void Resync(SnapshotRecord snapshot, string volumeDevice)
        {
            XElement volume = XElement.Load(DataFile).Elements("Volume").FirstOrDefault(v => Same((string)v.Attribute("DeviceID"), volumeDevice));
            string files = volume == null ? null : VdsLuns.FilesOf(volume);
            if (files == null || !Directory.Exists(SnapshotFolder(snapshot)))
                return;
            Directory.CreateDirectory(files);
            foreach (string dir in Directory.GetDirectories(files))
                Directory.Delete(dir, true);
            foreach (string file in Directory.GetFiles(files))
                File.Delete(file);
            VdsLuns.Copy(SnapshotFolder(snapshot), files);
        }

        /// <summary>
        /// The snapshot is deleted: its files go.
        /// </summary>
        public static void Discard(SnapshotRecord snapshot)
        {
            if (Directory.Exists(SnapshotFolder(snapshot)))
                Directory.Delete(SnapshotFolder(snapshot), true);
        }

        /// <summary>
        /// The snapshot's disks and volume leave the machine (LUNs unmasked or deleted).
        /// </summary>
        public static void Depart(SnapshotRecord snapshot)
        {
            lock (sync)
            {
                XElement storage = XElement.Load(DataFile);
                storage.Elements("Disk").Where(d => snapshot.ArrivedDisks.Any(a => Same(a, (string)d.Attribute("DeviceID")))).Remove();
                storage.Elements("Volume").Where(v => Same((string)v.Attribute("DeviceID"), snapshot.SnapshotDeviceObject ?? "")).Remove();
                storage.Save(DataFile);
            }
            snapshot.ArrivedDisks.Clear();
            snapshot.SnapshotDeviceObject = null;
        }

        /// <summary>
        /// Mounts a snapshot volume at a path (or removes its mount point when the path is null).
        /// </summary>
        public static void SetMountPoint(string volumeDevice, string mountPoint)
        {
            lock (sync)
            {
                XElement storage = XElement.Load(DataFile);
                XElement volume = storage.Elements("Volume").FirstOrDefault(v => Same((string)v.Attribute("DeviceID"), volumeDevice));
                if (volume == null)
                    return;
                volume.SetAttributeValue("MountPoints", mountPoint == null ? "" : mountPoint.TrimEnd('\\') + "\\");
                storage.Save(DataFile);
            }
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a.TrimEnd('\\'), b.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Stand-in for kernel32's volume name functions (GetVolumePathNamesForVolumeName,
    /// GetVolumeNameForVolumeMountPoint), answered from the machine's volumes.
    /// </summary>
    public static class Kernel32
    {
        public static bool GetVolumePathNamesForVolumeName(string volumeName, StringBuilder volumePathNames, uint buffLen, ref uint retLen)
        {
            VolumeInfoClass volume = Vds.FindVolume(volumeName);
            if (volume == null)
                return false;
            // Drive letters come first, then mounted folders.
            string first = volume.VolumeMountPoints.OrderBy(m => m.Length == 3 && m[1] == ':' ? 0 : 1).FirstOrDefault() ?? "";
            retLen = (uint)volume.VolumeMountPoints.Sum(m => m.Length + 1) + 1;
            volumePathNames.Append(first);
            return true;
        }

        /// <summary>
        /// Bit n is set when drive letter 'A' + n is a mount point of a volume of this machine.
        /// </summary>
        public static uint GetLogicalDrives()
        {
            uint mask = 0;
            foreach (XElement volume in XElement.Load(Vds.DataFile).Elements("Volume"))
                foreach (string mount in ((string)volume.Attribute("MountPoints") ?? "").Split('|'))
                    if (mount.Length == 3 && mount[1] == ':')
                        mask |= 1u << (char.ToUpperInvariant(mount[0]) - 'A');
            return mask;
        }

        public static bool GetVolumeNameForVolumeMountPoint(string volumeMountPoint, StringBuilder volumeName, uint bufferLength)
        {
            VolumeInfoClass volume = Vds.FindVolume(volumeMountPoint);
            if (volume == null)
                return false;
            volumeName.Append(volume.VolumeDeviceID);
            return true;
        }
    }
}

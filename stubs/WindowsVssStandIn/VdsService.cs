// Stand-in for the Virtual Disk Service as 008 VdsUtil and 018 VdsFileSystemUtil reach it off Windows: the service
// loader (CLSID_VdsLoader), the service, its one software provider with one pack, and this machine's disks and
// volumes (WindowsStorageStandIn.xml). Reenumerate brings in each LUN an array maps to this machine's server (the
// array's server named as this machine) as a disk, and lets the disks it brought in leave once their mapping is
// gone. A LUN that shows a replay a snapshot captured carries a volume with a copy of that snapshot's files
// (<out>/WindowsVssStandIn.volumes/{volume id}). A volume's access path is a link to the folder holding its files.
// Members the callers do not reach answer E_NOTIMPL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Galnoren.Common.Logging;
using MsStorLib.VDS;
using MsStorLib.VDS.Interfaces;
using MsStorLib.VDS.Structures;
using ReplayManagerCommon.Common;
using ReplayManagerLib.Communication;
using StorageCenterAPI;
using StorageCenterAPI.SCSI;
using StorageCenterAPI.Server;
using StorageCenterAPI.Virtualization;
using StorageCenterAPI.Volume;

namespace WindowsVssStandIn
{
    public class VdsServiceLoader : IVdsServiceLoader
    {
        public uint LoadService(string pwszMachineName, out IVdsService ppService)
        {
            ppService = null;
            // A machine name other than this one gives RPC_S_SERVER_UNAVAILABLE here, unlike the
            // Windows loader, which tries to reach the Virtual Disk Service on that remote
            // machine.
            if (!string.IsNullOrEmpty(pwszMachineName) && string.Compare(pwszMachineName, Environment.MachineName, true) != 0)
                return VdsService.RPC_S_SERVER_UNAVAILABLE;
            ppService = new VdsService();
            return VdsService.S_OK;
        }
    }

    public class VdsService : IVdsService
    {
        public const uint S_OK = 0, E_NOTIMPL = 0x80004001, E_FAIL = 0x80004005, E_ACCESSDENIED = 0x80070005,
            E_INVALIDARG = 0x80070057, RPC_S_SERVER_UNAVAILABLE = 0x800706BA;
        private const int VDS_PT_SOFTWARE = 1;

        /// <summary>
        /// The stub always reports the service as ready, while Windows answers S_FALSE from
        /// IsServiceReady until the service has finished initializing, so callers here never see or
        /// wait out that state.
        /// </summary>
        public uint IsServiceReady() { return S_OK; }
        public uint WaitForServiceReady() { return S_OK; }
        public uint GetProperties(out VDS_SERVICE_PROP pServiceProp) { pServiceProp = default(VDS_SERVICE_PROP); return E_NOTIMPL; }

        public uint QueryProviders(int masks, out IEnumVdsObject ppEnum)
        {
            // Only the software bit of the mask is honoured: asking for hardware providers yields
            // nothing in this stub, whereas Windows also enumerates any installed hardware
            // providers.
            ppEnum = new VdsEnum((masks & VDS_PT_SOFTWARE) != 0 ? new object[] { new VdsSwProvider() } : new object[0]);
            return S_OK;
        }

        public uint QueryMaskedDisks(out IEnumVdsObject ppEnum) { ppEnum = null; return E_NOTIMPL; }
        public uint QueryUnallocatedDisks(out IEnumVdsObject ppEnum) { ppEnum = null; return E_NOTIMPL; }
        public uint GetObject(Guid ObjectId, VDS_OBJECT_TYPE type, out object ppObjectUnk) { ppObjectUnk = null; return E_NOTIMPL; }
        public uint QueryDriveLetters(char wcFirstLetter, int count, IntPtr pDriveLetterPropArray) { return E_NOTIMPL; }
        public uint QueryFileSystemTypes(out IntPtr ppFileSystemTypeProps, ref int plNumberOfFileSystems) { ppFileSystemTypeProps = IntPtr.Zero; return E_NOTIMPL; }

        public uint Reenumerate()
        {
            try
            {
                VdsLuns.Reenumerate();
                return S_OK;
            }
            catch (Exception e)
            {
                Logger.WriteLog("VDS stand-in: reenumeration failed: {0}", e);
                return E_FAIL;
            }
        }

        /// <summary>
        /// Disks and volumes are read afresh from the machine's data file at each query.
        /// </summary>
        public uint Refresh() { return S_OK; }
        /// <summary>
        /// Nothing is cleaned up here, unlike Windows, which removes mount points that no longer
        /// lead to a volume; stale entries in MountPoints stay until DeleteAccessPath removes them.
        /// </summary>
        public uint CleanupObsoleteMountPoints() { return S_OK; }
        public uint Advise(IVdsAdviseSink pSink, ref int pdwCookie) { return E_NOTIMPL; }
        public uint Unadvise(int dwCookie) { return E_NOTIMPL; }
        public uint Reboot() { return E_NOTIMPL; }
        public uint SetFlags(uint ulFlags) { return E_NOTIMPL; }
        public uint ClearFlags(uint ulFlags) { return E_NOTIMPL; }
    }

    public class VdsEnum : IEnumVdsObject
    {
        private readonly object[] items;
        private int next;

        public VdsEnum(object[] items) { this.items = items; }

        /// <summary>
        /// celt is ignored and at most one object comes back per call, so pcFetched is only ever 0
        /// or 1; the Windows enumerator fills up to celt slots of a caller's array, so callers must
        /// loop until S_FALSE.
        /// </summary>
        public uint Next(uint celt, out IntPtr ppObjectArray, out uint pcFetched)
        {
            ppObjectArray = IntPtr.Zero;
            pcFetched = 0;
            if (next >= items.Length)
                return 1; // S_FALSE
            ppObjectArray = Marshal.GetIUnknownForObject(items[next++]);
            pcFetched = 1;
            return VdsService.S_OK;
        }

        /// <summary>
        /// Skipping past the end still returns S_OK and leaves next beyond the item count, where
        /// standard COM enumerators answer S_FALSE; the next call to Next then returns S_FALSE.
        /// </summary>
        public uint Skip(uint celt) { next += (int)celt; return VdsService.S_OK; }
        public uint Reset() { next = 0; return VdsService.S_OK; }
        public uint Clone(out IntPtr ppEnum) { ppEnum = IntPtr.Zero; return VdsService.E_NOTIMPL; }
    }

    public class VdsSwProvider : IVdsSwProvider
    {
        public uint QueryPacks(out IEnumVdsObject ppEnum)
        {
            ppEnum = new VdsEnum(new object[] { new VdsPack() });
            return VdsService.S_OK;
        }

        public uint CreatePack(out IVdsPack ppPack) { ppPack = null; return VdsService.E_NOTIMPL; }
    }

    /// <summary>
    /// The one pack holds all of the machine's disks and volumes.
    /// </summary>
    public class VdsPack : IVdsPack
    {
        public uint QueryDisks(out IEnumVdsObject ppEnum)
        {
            XElement storage = XElement.Load(Vds.DataFile);
            ppEnum = new VdsEnum(storage.Elements("Disk").Select(d => (object)new VdsDisk(this, d, storage)).ToArray());
            return VdsService.S_OK;
        }

        public uint QueryVolumes(out IEnumVdsObject ppEnum)
        {
            ppEnum = new VdsEnum(XElement.Load(Vds.DataFile).Elements("Volume").Select(v => (object)new VdsVolume(this, v)).ToArray());
            return VdsService.S_OK;
        }

        public uint GetProperties(out VDS_PACK_PROP pPackProp) { pPackProp = default(VDS_PACK_PROP); return VdsService.E_NOTIMPL; }
        public uint GetProvider(out IVdsProvider ppProvider) { ppProvider = null; return VdsService.E_NOTIMPL; }
        public uint CreateVolume(VDS_VOLUME_TYPE type, IntPtr pInputDiskArray, int lNumberOfDisks, uint ulStripeSize, out IVdsAsync ppAsync) { ppAsync = null; return VdsService.E_NOTIMPL; }
        public uint AddDisk(Guid DiskId, VDS_PARTITION_STYLE PartitionStyle, bool bAsHotSpare) { return VdsService.E_NOTIMPL; }
        public uint MigrateDisks(ref Guid pDiskArray, int lNumberOfDisks, Guid TargetPack, bool bForce, bool bQueryOnly, ref uint pResults, ref bool pbRebootNeeded) { return VdsService.E_NOTIMPL; }
        public uint ReplaceDisk(Guid OldDiskId, Guid NewDiskId, out IVdsAsync ppAsync) { ppAsync = null; return VdsService.E_NOTIMPL; }
        public uint RemoveMissingDisk(Guid DiskId) { return VdsService.E_NOTIMPL; }
        public uint Recover(out IVdsAsync ppAsync) { ppAsync = null; return VdsService.E_NOTIMPL; }

        /// <summary>
        /// A volume's id: the GUID of its \\?\Volume{...}\ name, else one made from its name.
        /// </summary>
        internal static Guid IdOf(string name)
        {
            Guid id;
            int open = name.IndexOf('{');
            if (open >= 0 && name.IndexOf('}') > open && Guid.TryParse(name.Substring(open, name.IndexOf('}') - open + 1), out id))
                return id;
            using (MD5 md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name.ToLowerInvariant())));
        }
    }

    /// <summary>
    /// A disk: a SCSI disk (device type 7) whose LUN reports the serial number the array gives it. Its extents are
    /// its partitions in order, a reserved partition first (as Windows lays out a data disk), so a volume's extent
    /// index is its partition number; a disk with no volume is one free extent.
    /// </summary>
    public class VdsDisk : IVdsDisk, IVdsDiskOnline
    {
        private const int FILE_DEVICE_DISK = 7;
        private readonly VdsPack pack;
        private readonly XElement disk;
        private readonly List<XElement> volumes;

        public VdsDisk(VdsPack pack, XElement disk, XElement storage)
        {
            this.pack = pack;
            this.disk = disk;
            string number = (string)disk.Attribute("Number");
            volumes = storage.Elements("Volume").Where(v => ((string)v.Attribute("Disks") ?? "").Split(',').Contains(number)).ToList();
        }

        private Guid Id { get { return VdsPack.IdOf((string)disk.Attribute("DeviceID")); } }

        public uint GetProperties(out VDS_DISK_PROP pDiskProperties)
        {
            // Every disk is reported online, healthy and SCSI whatever its state, and size, sector
            // and partition-style fields stay zero or default, unlike Windows, which fills them
            // from the device.
            pDiskProperties = new VDS_DISK_PROP
            {
                id = Id,
                status = VDS_DISK_STATUS.VDS_DS_ONLINE,
                health = VDS_HEALTH.VDS_H_HEALTHY,
                dwDeviceType = FILE_DEVICE_DISK,
                BusType = VDS_STORAGE_BUS_TYPE.VDSBusTypeScsi,
                pwszName = (string)disk.Attribute("DeviceID"),
                pwszDevicePath = (string)disk.Attribute("DeviceID"),
                pwszFriendlyName = (string)disk.Attribute("Caption"),
            };
            return VdsService.S_OK;
        }

        public uint GetPack(out IVdsPack ppPack)
        {
            ppPack = pack;
            return VdsService.S_OK;
        }

        public uint GetIdentificationData(ref VDS_LUN_INFORMATION pLunInfo)
        {
            pLunInfo.m_version = 1;
            pLunInfo.m_BusType = VDS_STORAGE_BUS_TYPE.VDSBusTypeScsi;
            pLunInfo.m_szVendorId = (string)disk.Attribute("Vendor");
            pLunInfo.m_szProductId = (string)disk.Attribute("Product");
            pLunInfo.m_szProductRevision = (string)disk.Attribute("Revision");
            pLunInfo.m_szSerialNumber = Vds.LunSerial((string)disk.Attribute("SerialNumber"));
            return VdsService.S_OK;
        }

        public uint QueryExtents(out IntPtr ppExtentArray, ref uint plNumberOfExtents)
        {
            List<VDS_DISK_EXTENT> extents = new List<VDS_DISK_EXTENT>();
            int last = volumes.Select(v => (int)v.Attribute("Partition")).Concat(new[] { 0 }).Max();
            for (int partition = 0; partition <= last; partition++)
            {
                XElement volume = volumes.FirstOrDefault(v => (int)v.Attribute("Partition") == partition);
                // Only the disk id, the type and the volume id are set; offset and size stay zero,
                // unlike Windows, which gives each extent's byte offset and length on the disk.
                extents.Add(new VDS_DISK_EXTENT
                {
                    diskId = Id,
                    type = volume != null ? VDS_DISK_EXTENT_TYPE.VDS_DET_DATA : last == 0 ? VDS_DISK_EXTENT_TYPE.VDS_DET_FREE : VDS_DISK_EXTENT_TYPE.VDS_DET_MSR,
                    volumeId = volume == null ? Guid.Empty : VdsPack.IdOf((string)volume.Attribute("DeviceID")),
                });
            }
            int size = Marshal.SizeOf(typeof(VDS_DISK_EXTENT));
            ppExtentArray = Marshal.AllocCoTaskMem(size * extents.Count);
            for (int i = 0; i < extents.Count; i++)
                Marshal.StructureToPtr(extents[i], ppExtentArray + size * i, false);
            plNumberOfExtents = (uint)extents.Count;
            return VdsService.S_OK;
        }

        /// <summary>
        /// ClearFlags ignores its flags and Online changes nothing, both answering S_OK, whereas
        /// Windows clears the named disk flags and brings an offline disk online.
        /// </summary>
        public uint ClearFlags(uint ulFlags) { return VdsService.S_OK; }
        public uint Online() { return VdsService.S_OK; }
        public uint Offline() { return VdsService.E_NOTIMPL; }
        public uint ConvertStyle(VDS_PARTITION_STYLE NewStyle) { return VdsService.E_NOTIMPL; }
        public uint SetFlags(uint ulFlags) { return VdsService.E_NOTIMPL; }
    }

    /// <summary>
    /// A volume and its access paths (the MountPoints of the machine's data file).
    /// </summary>
    public class VdsVolume : IVdsVolume, IVdsVolumeMF
    {
        private readonly VdsPack pack;
        private readonly string device;

        public VdsVolume(VdsPack pack, XElement volume)
        {
            this.pack = pack;
            device = (string)volume.Attribute("DeviceID");
        }

        public uint GetProperties(out VDS_VOLUME_PROP pVolumeProperties)
        {
            // A volume is always simple, online and healthy, with size and flags left at zero,
            // unlike Windows, which reports the volume's real type, state and size.
            pVolumeProperties = new VDS_VOLUME_PROP
            {
                id = VdsPack.IdOf(device),
                type = VDS_VOLUME_TYPE.VDS_VT_SIMPLE,
                status = VDS_VOLUME_STATUS.VDS_VS_ONLINE,
                health = VDS_HEALTH.VDS_H_HEALTHY,
                pwszName = device,
            };
            return VdsService.S_OK;
        }

        public uint GetPack(out IVdsPack ppPack)
        {
            ppPack = pack;
            return VdsService.S_OK;
        }

        public uint ClearFlags(uint ulFlags) { return VdsService.S_OK; }

        /// <summary>
        /// Mounts the volume at an empty folder: the folder becomes a link to the folder holding the volume's files.
        /// </summary>
        public uint AddAccessPath(string pwszPath)
        {
            return VdsLuns.Change(device, volume =>
            {
                string files = VdsLuns.FilesOf(volume), local = VdsLuns.Local(pwszPath);
                if (files == null || !Directory.Exists(files) || local == null)
                    return VdsService.E_ACCESSDENIED;
                if (Directory.Exists(local))
                {
                    if (Directory.EnumerateFileSystemEntries(local).Any())
                        return VdsService.E_INVALIDARG;
                    Directory.Delete(local);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(local));
                if (symlink(files, local) != 0)
                    return VdsService.E_FAIL;
                volume.SetAttributeValue("MountPoints", string.Join("|", VdsLuns.MountPoints(volume).Concat(new[] { pwszPath })));
                return VdsService.S_OK;
            });
        }

        public uint QueryAccessPaths(out IntPtr pwszPathArray, ref int plNumberOfAccessPaths)
        {
            XElement volume = XElement.Load(Vds.DataFile).Elements("Volume").FirstOrDefault(v => (string)v.Attribute("DeviceID") == device);
            string[] paths = volume == null ? new string[0] : VdsLuns.MountPoints(volume).ToArray();
            pwszPathArray = Marshal.AllocCoTaskMem(IntPtr.Size * Math.Max(1, paths.Length));
            for (int i = 0; i < paths.Length; i++)
                Marshal.WriteIntPtr(pwszPathArray, IntPtr.Size * i, Marshal.StringToCoTaskMemUni(paths[i]));
            plNumberOfAccessPaths = paths.Length;
            return VdsService.S_OK;
        }

        /// <summary>
        /// The mount folder stays, empty, as on Windows.
        /// </summary>
        public uint DeleteAccessPath(string pwszPath, bool bForce)
        {
            // bForce is ignored here, whereas Windows uses it to remove the access path even while
            // the volume is in use.
            return VdsLuns.Change(device, volume =>
            {
                List<string> paths = VdsLuns.MountPoints(volume).ToList();
                if (!paths.Remove(pwszPath))
                    return VdsService.E_INVALIDARG;
                string local = VdsLuns.Local(pwszPath);
                if (local != null && unlink(local) == 0)
                    Directory.CreateDirectory(local);
                volume.SetAttributeValue("MountPoints", string.Join("|", paths));
                return VdsService.S_OK;
            });
        }

        /// <summary>
        /// Both succeed without doing anything, unlike Windows, which mounts or dismounts the file
        /// system; bForce and bPermanent have no effect.
        /// </summary>
        public uint Mount() { return VdsService.S_OK; }
        public uint Dismount(bool bForce, bool bPermanent) { return VdsService.S_OK; }

        public uint QueryPlexes(out IEnumVdsObject ppEnum) { ppEnum = null; return VdsService.E_NOTIMPL; }
        public uint Extend(VDS_INPUT_DISK pInputDiskArray, int lNumberOfDisks, out IVdsAsync ppAsync) { ppAsync = null; return VdsService.E_NOTIMPL; }
        public uint Shrink(long uNumberOfBytesToRemove, out IVdsAsync ppAsync) { ppAsync = null; return VdsService.E_NOTIMPL; }
        public uint AddPlex(Guid VolumeId, out IVdsAsync ppAsync) { ppAsync = null; return VdsService.E_NOTIMPL; }
        public uint BreakPlex(Guid plexId, out IVdsAsync ppAsync) { ppAsync = null; return VdsService.E_NOTIMPL; }
        public uint RemovePlex(Guid plexId, out IVdsAsync ppAsync) { ppAsync = null; return VdsService.E_NOTIMPL; }
        public uint Delete(bool bForce) { return VdsService.E_NOTIMPL; }
        public uint SetFlags(uint ulFlags, bool bRevertOnClose) { return VdsService.E_NOTIMPL; }
        public uint GetFileSystemProperties(out VDS_FILE_SYSTEM_PROP pFileSystemProp) { pFileSystemProp = default(VDS_FILE_SYSTEM_PROP); return VdsService.E_NOTIMPL; }
        public uint Format(VDS_FILE_SYSTEM_TYPE type, string pwszLabel, int dwUnitAllocationSize, bool bForce, bool bQuickFormat, bool bEnableCompression, out IVdsAsync ppAsync) { ppAsync = null; return VdsService.E_NOTIMPL; }
        public uint QueryReparsePoints(out IntPtr ppReparsePointProps, ref int plNumberOfReparsePointProps) { ppReparsePointProps = IntPtr.Zero; return VdsService.E_NOTIMPL; }
        public uint SetFileSystemFlags(uint ulFlags) { return VdsService.E_NOTIMPL; }
        public uint ClearFileSystemFlags(uint ulFlags) { return VdsService.E_NOTIMPL; }

        [DllImport("libc", SetLastError = true)]
        private static extern int symlink(string target, string linkPath);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlink(string path);
    }

    /// <summary>
    /// The LUNs the arrays present to this machine, and the folders that hold volumes' files.
    /// </summary>
    internal static class VdsLuns
    {
        private static string DataFolder
        {
            get { return Path.GetDirectoryName(Vds.DataFile); }
        }

        internal static IEnumerable<string> MountPoints(XElement volume)
        {
            return ((string)volume.Attribute("MountPoints") ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A Windows path on this machine: a drive-letter path lies in the data folder (E:\ is <out>/E:); a rooted
        /// path is taken as it is. Null for a path outside the data folder.
        /// </summary>
        internal static string Local(string path)
        {
            string local = path.StartsWith("/") ? path.Replace('\\', '/').TrimEnd('/')
                : Path.Combine(DataFolder, Path.Combine(path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries)));
            local = Path.GetFullPath(local);
            return local.StartsWith(DataFolder + "/") ? local : null;
        }

        /// <summary>
        /// The folder holding a volume's files: its own copy, a snapshot volume's folder, or the folder of its first
        /// drive letter or mounted folder.
        /// </summary>
        internal static string FilesOf(XElement volume)
        {
            string device = (string)volume.Attribute("DeviceID");
            if ((string)volume.Attribute("Files") != null)
                return (string)volume.Attribute("Files");
            if (device.StartsWith("/"))
                return device.TrimEnd('\\');
            string mount = MountPoints(volume).FirstOrDefault();
            return mount == null ? null : Local(mount);
        }

        /// <summary>
        /// Runs a change on one volume of the machine's data file and saves it when the change succeeds.
        /// </summary>
        internal static uint Change(string device, Func<XElement, uint> change)
        {
            lock (Vds.sync)
            {
                XElement storage = XElement.Load(Vds.DataFile);
                XElement volume = storage.Elements("Volume").FirstOrDefault(v => (string)v.Attribute("DeviceID") == device);
                if (volume == null)
                    return VdsService.E_INVALIDARG;
                uint result = change(volume);
                if (result == VdsService.S_OK)
                    storage.Save(Vds.DataFile);
                return result;
            }
        }

        private class Presented
        {
            public StorageCenter System;
            public VolumeObject Volume;
            public SCSIVolumeObject Unit;
        }

        /// <summary>
        /// Asks each array of the settings as they are now (read afresh, so an array added since this program started
        /// is asked too) which volumes it maps to this machine's server. Disks brought in before whose array answers
        /// and maps them no longer leave; LUNs not yet on the machine arrive.
        /// </summary>
        internal static void Reenumerate()
        {
            Dictionary<string, Presented> presented = new Dictionary<string, Presented>();
            HashSet<uint> asked = new HashSet<uint>();
            XmlConfig.Refresh();
            foreach (SystemInfo si in XmlConfig.EnumerateSystems())
            {
                StorageCenter sc = ConnectionHandler.Connect((uint)si.Ordinal) ?? ConnectionHandler.ConnectToSC(si.Host);
                List<ServerObject> servers = sc == null ? null : ServerObject.GetBulk(sc);
                if (servers == null)
                    continue;
                asked.Add(sc.SerialNumber);
                foreach (ServerObject server in servers.Where(s => string.Compare(s.Name, Environment.MachineName, true) == 0))
                {
                    foreach (MappingObject mapping in MappingObject.GetBulkByServer(sc, server.Index) ?? new List<MappingObject>())
                    {
                        Dictionary<string, string> query = new Dictionary<string, string>();
                        query.Add(SCSIVolumeObject.ATTRIBUTE_LLSubsystemID, "15");
                        query.Add(SCSIVolumeObject.ATTRIBUTE_LLDeviceID, mapping.VolumeID.ToString());
                        List<SCSIVolumeObject> units = SCSIVolumeObject.GetBulk(sc, query);
                        VolumeObject volume = VolumeObject.Get(sc, mapping.VolumeID);
                        if (units != null && units.Count > 0 && volume != null)
                            presented[units[0].SerialNumber] = new Presented { System = sc, Volume = volume, Unit = units[0] };
                    }
                }
            }

            lock (Vds.sync)
            {
                XElement storage = XElement.Load(Vds.DataFile);
                foreach (XElement disk in storage.Elements("Disk").Where(d => (string)d.Attribute("Arrival") == "VDS").ToList())
                {
                    string serial = (string)disk.Attribute("SerialNumber");
                    if (presented.ContainsKey(serial) || !asked.Contains(Convert.ToUInt32(serial.Substring(0, 8), 16)))
                        continue;
                    foreach (XElement volume in storage.Elements("Volume").Where(v => (string)v.Attribute("Disks") == (string)disk.Attribute("Number")).ToList())
                    {
                        if ((string)volume.Attribute("Files") != null && Directory.Exists((string)volume.Attribute("Files")))
                            Directory.Delete((string)volume.Attribute("Files"), true);
                        volume.Remove();
                    }
                    disk.Remove();
                    Logger.WriteLog("VDS stand-in: disk {0} ({1}) left", (string)disk.Attribute("DeviceID"), serial);
                }
                foreach (KeyValuePair<string, Presented> lun in presented)
                {
                    if (storage.Elements("Disk").Any(d => string.Compare(Vds.LunSerial((string)d.Attribute("SerialNumber")), Vds.LunSerial(lun.Key), true) == 0))
                        continue;
                    Arrive(storage, lun.Key, lun.Value);
                }
                storage.Save(Vds.DataFile);
            }
        }

        private static void Arrive(XElement storage, string serial, Presented lun)
        {
            string ssn = "SSN:" + lun.System.SerialNumber + "|";
            XElement sibling = storage.Elements("Disk").FirstOrDefault(d => ((string)d.Attribute("OperDefinition") ?? "").StartsWith(ssn));
            int number = storage.Elements("Disk").Select(d => (int)d.Attribute("Number")).Concat(new[] { 0 }).Max() + 1;
            XElement disk = new XElement("Disk",
                new XAttribute("Number", number),
                new XAttribute("DeviceID", @"\\.\PHYSICALDRIVE" + number),
                new XAttribute("Caption", sibling == null ? "SCSI Disk Device" : (string)sibling.Attribute("Caption")),
                new XAttribute("SerialNumber", serial),
                new XAttribute("Vendor", sibling == null ? "" : (string)sibling.Attribute("Vendor")),
                new XAttribute("Product", sibling == null ? "" : (string)sibling.Attribute("Product")),
                new XAttribute("Revision", lun.Unit.ProductRev ?? ""),
                new XAttribute("OperDefinition", ssn + "VOL:" + lun.Volume.Index + "|VolName:" + lun.Volume.Name),
                new XAttribute("Arrival", "VDS"));
            storage.Add(disk);
            Logger.WriteLog("VDS stand-in: disk {0} ({1}) arrived", (string)disk.Attribute("DeviceID"), serial);

            SnapshotRecord snapshot = SnapshotShownBy(lun.System, lun.Volume);
            if (snapshot == null)
                return;
            XElement original = storage.Elements("Volume").FirstOrDefault(v => string.Compare(((string)v.Attribute("DeviceID")).TrimEnd('\\'), (snapshot.OriginalVolumeName ?? "").TrimEnd('\\'), true) == 0);
            string device = string.Format(@"\\?\Volume{{{0}}}\", Guid.NewGuid());
            string files = Path.Combine(DataFolder, "WindowsVssStandIn.volumes", VdsPack.IdOf(device).ToString("B"));
            Copy(Vds.SnapshotFolder(snapshot), files);
            storage.Add(new XElement("Volume",
                new XAttribute("DeviceID", device),
                new XAttribute("Label", original == null ? "" : (string)original.Attribute("Label")),
                new XAttribute("FileSystem", original == null ? "NTFS" : (string)original.Attribute("FileSystem")),
                new XAttribute("MountPoints", ""),
                new XAttribute("Disks", number),
                new XAttribute("Partition", original == null ? "1" : (string)original.Attribute("Partition")),
                new XAttribute("Files", files)));
        }

        /// <summary>
        /// The snapshot whose LUN shows the same replay as a view volume (both views of one replay: their active
        /// replays have the same parent); null when none does.
        /// </summary>
        private static SnapshotRecord SnapshotShownBy(StorageCenter sc, VolumeObject view)
        {
            PITCObject shown = PITCObject.Get(sc, view.SnapshotHistoryIndex, view.ActivePITCIndex);
            if (shown == null)
                return null;
            foreach (SnapshotRecord snapshot in SnapshotStore.Snapshots())
            {
                foreach (Lun lun in snapshot.DestinationLuns)
                {
                    Dictionary<string, string> query = new Dictionary<string, string>();
                    query.Add(SCSIVolumeObject.ATTRIBUTE_LLSubsystemID, "15");
                    query.Add(SCSIVolumeObject.ATTRIBUTE_SerialNumber, (lun.SerialNumber ?? "").ToLowerInvariant());
                    List<SCSIVolumeObject> units = SCSIVolumeObject.GetBulk(sc, query);
                    VolumeObject volume = units == null || units.Count == 0 ? null : VolumeObject.Get(sc, units[0].LLDeviceID);
                    PITCObject active = volume == null ? null : PITCObject.Get(sc, volume.SnapshotHistoryIndex, volume.ActivePITCIndex);
                    if (active != null && active.History == shown.History && active.ParentIndex == shown.ParentIndex && Directory.Exists(Vds.SnapshotFolder(snapshot)))
                        return snapshot;
                }
            }
            return null;
        }

        internal static void Copy(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(target, dir.Substring(source.Length + 1)));
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(target, file.Substring(source.Length + 1)));
        }
    }
}

/*
 * Drives the Windows Virtual Disk Service to find disks by LUN serial number, give their volumes
 * partition indices, mount requested partitions as folders under the assembly's directory, check
 * that expected disks have arrived with recognized volumes, and remove those mounts again. Most
 * calls take the same path: get the service from the shared VdsUtil, collect packs from every
 * software provider, then the packs' volumes and disks, and walk each disk's extents. Reload
 * replaces the shared VdsUtil. GetVolumeMountPoints, RemoveVolumeMountPoints and
 * CheckIfVolumesHaveArrived catch and log exceptions instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Threading;
using Galnoren.Common.Logging;
using MsStorLib.VDS;
using MsStorLib.VDS.Interfaces;
using MsStorLib.VDS.Structures;

namespace ReplayManagerVerifyLib
{
    internal class VdsFileSystemUtil : IFileSystemUtil
    {
        /// <summary>
        /// Disk flag bit that CheckIfVolumesHaveArrived tests and clears on an offline disk before
        /// bringing it online.
        /// </summary>
        private const uint VdsDiskFlagReadOnly = 0x40;

        /// <summary>
        /// Root folder from which FileSystemUtilCommon.GetMountPath builds each mount folder; set
        /// once in the constructor.
        /// </summary>
        private readonly string _mountPathBase;
        /// <summary>
        /// Source of the service object for every query; Reload replaces it, and later calls work
        /// through the new instance.
        /// </summary>
        private VdsUtil _vdsUtil;

        public VdsFileSystemUtil()
        {
            Logger.WriteLogDebug("In constructor");
            try
            {
                // Uses the folder holding this assembly; if reading it throws, falls back to the
                // PROGRAMFILES environment variable, which is null when that variable is unset.
                _mountPathBase = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            }
            catch (Exception e)
            {
                _mountPathBase = Environment.GetEnvironmentVariable("PROGRAMFILES");
                Logger.WriteLogDebug("Getting assembly path failed, exception [{0}].", e);
            }
            Logger.WriteLogDebug("Mount point base path set to [{0}].", _mountPathBase);
            _vdsUtil = VdsUtil.NewVdsUtil();
        }

        public void Reload()
        {
            _vdsUtil = VdsUtil.NewVdsUtil();
        }

        public bool Rescan()
        {
            return _vdsUtil.Rescan(30);
        }

        /// <summary>
        /// Acts only when the service reports Running; in any other state the method returns
        /// without doing anything.
        /// </summary>
        public void RestartDiskService()
        {
            using (var vdsService = new ServiceController("VDS"))
            {
                vdsService.Refresh();
                if (vdsService.Status == ServiceControllerStatus.Running)
                {
                    vdsService.Stop();

                    // Polls up to 41 times, 500 ms apart (about 20 seconds), leaving as soon as
                    // the status is no longer StopPending; Refresh is needed because
                    // ServiceController caches the status.
                    int count = 0;
                    do
                    {
                        vdsService.Refresh();
                        Thread.Sleep(500);
                        if (vdsService.Status != ServiceControllerStatus.StopPending) break;
                    } while (count++ < 40);

                    Thread.Sleep(1000);

                    // After a further second, every process named vds is killed, whether or not
                    // the stop finished.
                    var vdsProcesses = Process.GetProcessesByName("vds");

                    foreach (var process in vdsProcesses)
                    {
                        process.Kill();
                    }
                }

            }
        }

        /// <summary>
        /// Takes disk serial to the partition indices wanted on it, and returns disk serial to
        /// partition index to mount folder for each partition mounted. Example: {"SN1": [0, 2]}
        /// where only partition 0 mounts gives {"SN1": {0: folder}}; a disk with nothing mounted
        /// gets no entry.
        /// </summary>
        public Dictionary<string, Dictionary<ulong, string>> GetVolumeMountPoints(Dictionary<string, List<ulong>> serialNumbers)
        {
            var results = new Dictionary<string, Dictionary<ulong, string>>(serialNumbers.Count);

            try
            {
                ResultType result;
                int count = 0;
                // Up to 11 passes, and any result other than Retry ends the loop. The results
                // dictionary is shared between passes, so mounts made in earlier passes stay in
                // it.
                do
                {
                    result = MountVolumes(serialNumbers, results);

                    if (ResultType.Retry != result) break;
                } while (count++ < 10);
            }
            catch (Exception e)
            {
                Logger.WriteLogDebug("Mount Volumes exception: {0}", e);
            }

            return results;
        }

        /// <summary>
        /// Public snapshot of disk serial to volumes; it is empty when the service cannot be
        /// obtained.
        /// </summary>
        public Dictionary<string, List<VolumeData>> GetVolumeData()
        {
            var vdsService = _vdsUtil.GetVdsService;
            return vdsService == null 
                ? new Dictionary<string, List<VolumeData>>() 
                : GetVolumeData(vdsService);
        }

        /// <summary>
        /// Mounts every requested partition it can find and records each success in results.
        /// Returns Failed only when the service is unavailable and Success otherwise, even when
        /// nothing was mounted.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        private ResultType MountVolumes(Dictionary<string, List<ulong>> serialNumbers, Dictionary<string, Dictionary<ulong, string>> results)
        {
            var vdsService = _vdsUtil.GetVdsService;
            if (vdsService == null)
                return ResultType.Failed;

            uint result;
            // Rebuilt on each pass, so the volume list reflects the disks as they are now.
            var volumeData = GetVolumeData(vdsService);
            foreach (var key in serialNumbers.Keys)
            {
                // A requested disk serial not seen on the system is skipped silently and gets no
                // entry in results.
                if (volumeData.ContainsKey(key))
                {
                    var volumeList = volumeData[key];
                    var partitionList = serialNumbers[key];

                    Logger.WriteLogDebug("Checking [{0}] volumes on disk [{1}]", volumeList.Count, key);
                    foreach (var volume in volumeList)
                    {
                        foreach (ulong partition in partitionList)
                        {
                            Logger.WriteLogDebug("Checking volume {0} partition {1} for needed partition {2}", volume.SerialNumber, volume.Partition, partition);

                            // Matches the counted partition index from GetVolumeData, not a byte
                            // offset.
                            if (volume.Partition == partition)
                            {
                                var mountPath = FileSystemUtilCommon.GetMountPath(_mountPathBase, partition, key);

                                var interfaceVol = volume.IVdsVolume;
                                if (interfaceVol != null)
                                {
                                    VDS_VOLUME_PROP volumeProperties;
                                    result = interfaceVol.GetProperties(out volumeProperties);
                                    
                                    Logger.WriteLogDebug("Getting volume properties returned 0x{0:x}", result);

                                    // VDS_S_PROPERTIES_INCOMPLETE is accepted like success, so the
                                    // flags are still checked.
                                    if ((result == 0 || result == (uint)VdsErrors.VDS_S_PROPERTIES_INCOMPLETE))
                                    {
                                        var flags = volumeProperties.ulFlags;
                                        Logger.WriteLogDebug("Volume flags are 0x{0:x}", flags);
                                        // A hidden volume has the flag cleared before mounting;
                                        // the ClearFlags result is only logged, and the mount is
                                        // tried either way.
                                        if ((flags & VDS_VOLUME_FLAG.VDS_VF_HIDDEN) == VDS_VOLUME_FLAG.VDS_VF_HIDDEN)
                                        {
                                            result = interfaceVol.ClearFlags((uint)VDS_VOLUME_FLAG.VDS_VF_HIDDEN);
                                            Logger.WriteLogDebug("Clearing hidden flag returned 0x{0:x}", result);
                                        }
                                    } 
                                }

                                // The getter casts the volume; an unsupported interface throws,
                                // and the catch in GetVolumeMountPoints then ends the whole pass.
                                var interfaceVolMf = volume.IVdsVolumeMF;
                                if (interfaceVolMf != null)
                                {
                                    int count = 0;

                                    // Makes up to 9 attempts to add the folder as an access path,
                                    // 500 ms apart, and stops at the first zero result.
                                    do
                                    {

                                        result = interfaceVolMf.AddAccessPath(mountPath);
                                        
                                        Logger.WriteLogDebug("Add access path for: [{0}], result [0x{1:X}], on [{2}]", volume.ID, result, mountPath);
                                        if (result == 0)
                                        {
                                            // A disk gets its inner dictionary only on its first
                                            // successful mount.
                                            if (!results.ContainsKey(key))
                                                results.Add(key, new Dictionary<ulong, string>());

                                            // Add throws if this disk already has an entry for the
                                            // partition, for example when the index is listed
                                            // twice; that exception ends the pass.
                                            results[key].Add(partition, mountPath);
                                            break;
                                        }

                                        Logger.WriteLogDebug("{0}", Marshal.GetExceptionForHR((int)result));

                                        Thread.Sleep(500);
                                    } while (count++ < 8);
                                }
                            }
                        }
                    }
                }
            }

            

            return ResultType.Success;
        }

        /// <summary>
        /// Removes every mount folder named in mountPaths: finds volumes whose access paths include
        /// one of them, deletes the path, force-dismounts the volume and removes the folder. Errors
        /// are logged, not thrown.
        /// </summary>
        public void RemoveVolumeMountPoints(Dictionary<string, Dictionary<ulong, string>> mountPaths)
        {
            try
            {
                var vdsService = _vdsUtil.GetVdsService;
                if (vdsService == null)
                    return;

                uint result;
                // Flattens the nested map into a plain list of folder paths; the disk and
                // partition keys play no further part.
                var paths = new List<string>(mountPaths.Count);

                foreach (var path in mountPaths.Keys)
                {
                    foreach (var extent in mountPaths[path].Keys)
                    {
                        paths.Add(mountPaths[path][extent]);
                    }
                }

                // Checks every volume of every pack, not only those mounted earlier. A path
                // matches only by exact, case-sensitive string equality, so C:\m\x does not match
                // c:\m\x.
                var vdsVolumes = GetVdsVolumes(GetVdsPacks(vdsService));
                Logger.WriteLogDebug("Got {0} volumes", vdsVolumes.Count);
                foreach (var vdsVolume in vdsVolumes.Values)
                {
                    // A volume without IVdsVolumeMF makes this cast throw, and the outer catch
                    // then ends removal of all remaining paths.
                    var mfVolume = (IVdsVolumeMF)vdsVolume;

                    IntPtr pathBase;
                    var pathCount = 0;

                    if (mfVolume.QueryAccessPaths(out pathBase, ref pathCount) == VdsUtil.S_OK)
                    {
                        foreach (var path in _vdsUtil.GetPathsFromPathArrayPtr(pathBase, pathCount))
                        {
                            if (paths.Contains(path))
                            {
                                mfVolume.DeleteAccessPath(path, true);
                                result = mfVolume.Dismount(true, true);
                                
                                // The folder is removed only when the forced dismount returns
                                // S_OK; otherwise it is left in place.
                                if (result == VdsUtil.S_OK)
                                {
                                    FileSystemUtilCommon.RemoveMountPoint(path);
                                }
                            }
                        }
                    }
                }    
            }
            catch (Exception e)
            {
                Logger.WriteLog("Error removing mount paths: {0}", e);
            }
        }

        /// <summary>
        /// Returns true when, for each given serial, a matching disk of device type 7 has at least
        /// one data extent tied to a volume. Offline matching disks have the read-only flag cleared
        /// if set and are brought online first. Example: serials {A, B} with only A's volumes
        /// recognized gives 1 found of 2, so false. An empty list gives true unless the service is
        /// unavailable or an error occurs.
        /// </summary>
        public bool CheckIfVolumesHaveArrived(IEnumerable<string> serialNumbers)
        {
            // serialNumbers is walked here and again for every candidate disk, so it must be a
            // collection that can be enumerated more than once; a duplicate serial counts twice
            // toward total.
            int total = 0;
            foreach (var sn in serialNumbers)
            {
                total++;
            }

            try
            {
                var totalFound = 0;

                var vdsService = _vdsUtil.GetVdsService;
                if (vdsService == null)
                {
                    Logger.WriteLog("Attempt to get IVdsService interface from VDS failed.");
                    return false;
                }

                var disks = GetVdsDisks(GetVdsPacks(vdsService));

                uint result;

                foreach (var disk in disks)
                {
                    VDS_DISK_PROP diskProperties;
                    result = disk.GetProperties(out diskProperties);

                    // Only disks with readable properties and device type 7 are considered.
                    if (result == VdsUtil.S_OK && diskProperties.dwDeviceType == 7)
                    {
                        VDS_LUN_INFORMATION lunInfo = new VDS_LUN_INFORMATION();
                        result = disk.GetIdentificationData(ref lunInfo);
                        if (result != VdsUtil.S_OK)
                        {
                            Logger.WriteLog("Getting disk identification info returned 0x{0:x}", result);
                            continue;
                        }

                        bool found = false;
                        // Serial matching ignores case.
                        foreach (var serial in serialNumbers)
                        {
                            if (String.Compare(serial, lunInfo.m_szSerialNumber, true) == 0)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found) continue;

                        // An offline match is brought online; failures here are only logged, and
                        // its extents are still examined below.
                        if (diskProperties.status == VDS_DISK_STATUS.VDS_DS_OFFLINE)
                        {
                            // Clear read only flag to bring disk online
                            try
                            {
                                Logger.WriteLog("Disk flags are 0x{0:x}", diskProperties.ulFlags);
                                if ((diskProperties.ulFlags & VdsDiskFlagReadOnly) == VdsDiskFlagReadOnly)
                                {
                                    Logger.WriteLogDebug("Clearing read only flag");
                                    result = disk.ClearFlags(VdsDiskFlagReadOnly);
                                    Logger.WriteLogDebug("ClearFlags result was [0x{0:x}]", result);
                                }

                                // A disk lacking IVdsDiskOnline makes this cast throw, which the
                                // catch below logs.
                                var diskOnline = (IVdsDiskOnline)disk;
                                if (diskOnline != null)
                                {
                                    result = diskOnline.Online();
                                    Logger.WriteLogDebug("Online disk returned [0x{0:x}]", result);
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.WriteLogDebug("Error getting IVdsDiskOnline interface to online disk, {0}", e.Message);
                            }
                        }

                        IntPtr extentArray;
                        var numberOfExtents = 0u;
                        result = disk.QueryExtents(out extentArray, ref numberOfExtents);
                        // A matching disk whose extents cannot be read ends the whole check with
                        // false, unlike GetVolumeData, which skips such a disk.
                        if (result != VdsUtil.S_OK || numberOfExtents == 0)
                        {
                            Logger.WriteLogDebug("Unable to get extents for disk [{0}]", lunInfo.m_szSerialNumber);
                            return false;
                        }

                        var volumeFound = false;
                        var extents = GetExtents(extentArray, numberOfExtents);

                        // A data extent with no volume id only logs a warning event; the disk
                        // counts as found once any data extent carries a volume id.
                        for (var i = 0; i < extents.Count; i++)
                        {
                            if (extents[i].volumeId == Guid.Empty && extents[i].type == VDS_DISK_EXTENT_TYPE.VDS_DET_DATA)
                            { 
                                Logger.WriteEventWarning("Verification LUN '{0}' has arrived but Windows has not recognized its volumes yet, retrying...", lunInfo.m_szSerialNumber);
                            }
                            else if (extents[i].volumeId != Guid.Empty && extents[i].type == VDS_DISK_EXTENT_TYPE.VDS_DET_DATA)
                            {
                                volumeFound = true;
                            }
                        }

                        if (volumeFound) totalFound++;
                    }
                }

                return totalFound == total;
            }
            catch (Exception e)
            {
                Logger.WriteLogDebug(e.ToString());
            }
            
            // Reached only after an exception.
            return false;
        }

        /// <summary>
        /// Builds disk serial to VolumeData list for every disk of device type 7 that has a serial.
        /// Each volume gets a partition index that counts only DATA, ESP, LDM and MSR extents.
        /// Example: extents [free, DATA vol A, free, DATA vol B] give A index 0 and B index 1;
        /// [ESP, MSR, DATA vol A] give A index 2.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted=true)]
        private Dictionary<string, List<VolumeData>> GetVolumeData(IVdsService pService)
        {
            var resultMap = new Dictionary<string, List<VolumeData>>();

            var packs = GetVdsPacks(pService);
            var vdsVolumes = GetVdsVolumes(packs);
            Logger.WriteLogDebug("Collected VDS info for [{0}] volumes", vdsVolumes.Count);

            var disks = GetVdsDisks(packs);
            Logger.WriteLogDebug("Collected VDS info for [{0}] disks", disks.Count);
            packs = null;

            foreach (var disk in disks)
            {
                VDS_DISK_PROP diskProperties;

                if (disk.GetProperties(out diskProperties) == VdsUtil.S_OK && diskProperties.dwDeviceType == 7)
                {
                    VDS_LUN_INFORMATION lunInfo = new VDS_LUN_INFORMATION();
                    if ((disk.GetIdentificationData(ref lunInfo) == VdsUtil.S_OK) && lunInfo.m_szSerialNumber != null)
                    {
                        // The serial gets an entry before extents are read, so a disk whose
                        // extents cannot be read still appears with an empty list.
                        if (!resultMap.ContainsKey(lunInfo.m_szSerialNumber))
                            resultMap.Add(lunInfo.m_szSerialNumber, new List<VolumeData>());

                        IntPtr extentArray;
                        uint numberOfExtents = 0;
                        if (disk.QueryExtents(out extentArray, ref numberOfExtents) != VdsUtil.S_OK || numberOfExtents == 0)
                        {
                            Logger.WriteLogDebug("Unable to get extents for disk [{0}]", lunInfo.m_szSerialNumber);
                            continue;
                        }

                        int freeExtents = 0;
                        List<VDS_DISK_EXTENT> extents = GetExtents(extentArray, numberOfExtents);
                        for (int i = 0; i < extents.Count; i++)
                        {
                            VDS_DISK_EXTENT extent = extents[i];

                            Logger.WriteLogDebug("Extent type on '{0}' is {1}", lunInfo.m_szSerialNumber, extent.type);

                            if (extent.type != VDS_DISK_EXTENT_TYPE.VDS_DET_DATA && extent.type != VDS_DISK_EXTENT_TYPE.VDS_DET_ESP && extent.type != VDS_DISK_EXTENT_TYPE.VDS_DET_LDM && extent.type != VDS_DISK_EXTENT_TYPE.VDS_DET_MSR)
                            {
                                freeExtents++;
                                continue;
                            }

                            // Such extents still count toward the index; they just produce no
                            // VolumeData.
                            if(extent.volumeId == Guid.Empty)
                                Logger.WriteLogDebug("Disk extent is of type data but no volume association!!!!");

                            // Only volumes also found by GetVdsVolumes are added; the others are
                            // skipped but still use up an index.
                            if (vdsVolumes.ContainsKey(extent.volumeId) && extent.volumeId != Guid.Empty )
                            {
                                Logger.WriteLogDebug("Found volume [{0}] on extent [{1}] of disk [{2}] index {3}", extent.volumeId, extent.ullOffset, lunInfo.m_szSerialNumber, i - freeExtents);
                                VolumeData volData = new VolumeData(vdsVolumes[extent.volumeId], extent.volumeId, (ulong)(i - freeExtents),
                                        lunInfo.m_szSerialNumber);
                                resultMap[lunInfo.m_szSerialNumber].Add(volData);
                            }
                        }
                    }
                }
            }

            return resultMap;
        }

        /// <summary>
        /// One volume on a disk: its interface, id, partition index and disk serial, as built by
        /// GetVolumeData.
        /// </summary>
        public class VolumeData
        {
            private string diskSN;
            private ulong partition;
            private Guid volumeID;
            private IVdsVolume volumeInterface;

            /// <summary>
            /// The third argument is stored as Partition; GetVolumeData passes the counted
            /// partition index.
            /// </summary>
            public VolumeData(IVdsVolume volume, Guid id, ulong offset, string serialNumber)
            {
                volumeInterface = volume;
                volumeID = id;
                partition = offset;
                diskSN = serialNumber;
            }

            public IVdsVolume IVdsVolume
            {
                get { return volumeInterface; }
            }

            /// <summary>
            /// Casts on every read and throws InvalidCastException if the volume lacks that
            /// interface.
            /// </summary>
            public IVdsVolumeMF IVdsVolumeMF
            {
                get { return (IVdsVolumeMF)volumeInterface; }
            }

            public Guid ID
            {
                get { return volumeID; }
            }

            public ulong Partition
            {
                get { return partition; }
            }

            public string SerialNumber
            {
                get { return diskSN; }
            }
        }

        /// <summary>
        /// Copies numberOfExtents structures from a contiguous unmanaged array, moving the pointer
        /// by the marshaled structure size each time; for example, three extents are read at base,
        /// base + size and base + 2 * size. If marshaling throws, the extents read so far are
        /// returned.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        private static List<VDS_DISK_EXTENT> GetExtents(IntPtr extentArray, uint numberOfExtents)
        {
            var extents = new List<VDS_DISK_EXTENT>((int)numberOfExtents);

            try
            {
                for (int i = 0; i < numberOfExtents; i++)
                {
                    VDS_DISK_EXTENT extent = (VDS_DISK_EXTENT) Marshal.PtrToStructure(extentArray, typeof (VDS_DISK_EXTENT));

                    extents.Add(extent);

                    extentArray = extentArray +
                                  Marshal.SizeOf(typeof (VDS_DISK_EXTENT));
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Error getting extents: {0}", e);
            }

            return extents;
        }

        /// <summary>
        /// Collects the packs of every software provider the service reports. Returns an empty list
        /// when the provider query fails, and skips providers whose pack query fails.
        /// </summary>
        private static List<IVdsPack> GetVdsPacks(IVdsService pService)
        {
            IEnumVdsObject enumSwProviders;

            var packs = new List<IVdsPack>(0);

            if (pService.QueryProviders(1, out enumSwProviders) == 0)
            {
                foreach (IVdsSwProvider swProvider in VdsUtil.GetVdsEnumObjects<IVdsSwProvider>(enumSwProviders))
                {
                    // Reusing enumSwProviders does not disturb the loop, because foreach already
                    // holds the sequence built from the provider enumeration.
                    if (swProvider.QueryPacks(out enumSwProviders) == VdsUtil.S_OK)
                    {
                        packs.AddRange(VdsUtil.GetVdsEnumObjects<IVdsPack>(enumSwProviders));
                    }
                }
            }

            return packs;
        }

        /// <summary>
        /// Maps volume id to volume across all packs. Volumes whose properties come back incomplete
        /// are kept only with a non-empty id; other failures are logged and skipped. A repeated id
        /// makes Add throw, and nothing here catches it.
        /// </summary>
        private static Dictionary<Guid, IVdsVolume> GetVdsVolumes(List<IVdsPack> packs)
        {
            var volumes = new Dictionary<Guid, IVdsVolume>();
            IEnumVdsObject enumVolumes;
            uint result;

            foreach (var pack in packs)
            {
                result = pack.QueryVolumes(out enumVolumes);
                if (result == VdsUtil.S_OK)
                {
                    foreach (var volume in VdsUtil.GetVdsEnumObjects<IVdsVolume>(enumVolumes))
                    {
                        VDS_VOLUME_PROP volProp;
                        result = volume.GetProperties(out volProp);
                        if (result == VdsUtil.S_OK)
                        {
                            volumes.Add(volProp.id, volume);
                        }
                        else if (result == (uint)VdsErrors.VDS_S_PROPERTIES_INCOMPLETE)
                        {
                            if(volProp.id != Guid.Empty)
                                volumes.Add(volProp.id, volume);
                        }
                        else
                        {
                            Logger.WriteLog("Failed to get properties for volume [0x{0:X}]", result);
                            continue;
                        }
                    }
                }
            }

            return volumes;
        }

        /// <summary>
        /// Gathers the disks of every pack, skipping packs whose disk query fails.
        /// </summary>
        private static List<IVdsDisk> GetVdsDisks(List<IVdsPack> packs)
        {
            var disks = new List<IVdsDisk>(0);
            IEnumVdsObject enumDisks;

            foreach (var pack in packs)
            {
                if (pack.QueryDisks(out enumDisks) == VdsUtil.S_OK)
                {
                    disks.AddRange(VdsUtil.GetVdsEnumObjects<IVdsDisk>(enumDisks));
                }
            }

            return disks;
        }

        /// <summary>
        /// Outcome of one MountVolumes pass; GetVolumeMountPoints repeats a pass only on Retry.
        /// </summary>
        private enum ResultType
        {
            Success,
            Failed,
            Retry
        }
    }
}

/*
 * Builds the volume, disk and shadow-copy lists of IVolumeUtilProvider from the Windows Storage
 * Management WMI classes. GatherVolumeInfo gets four separate result sets from the nested
 * SmapiWmiUtil helper: volumes, partitions, partition-to-volume links and deduplicated volume ids.
 * These are normally fetched on four threads and then joined in memory, so each volume is tied to
 * its partition through the link table and takes that partition's access paths as mount points.
 * GetDiskInfo reads MSFT_Disk rows into DiskInfoClass objects keyed by disk number.
 * GetCsvVolumeInfo flags cluster shared volumes in lookup tables the caller built, and shadow
 * copies and remote disks are handed to VolumeUtilProviderCommon.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Linq;
using System.Threading;
using Galnoren.Common.Logging;
using MsStorLib.SMAPI;

using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;

using System.ServiceModel;
using System.ServiceModel.Description;

using System.IO;

using System.Security.Principal;


using MsStorLib.SMAPI.Instances;


using ReplayManagerCommon.Cluster;

namespace ReplayManagerCommon.Utils
{
    class VolumeUtilProviderSmapi : IVolumeUtilProvider
    {
        /// <summary>
        /// WMI namespace that GetDiskInfo passes explicitly to ManagementObjectSearcher, since a
        /// searcher without a scope queries root\cimv2 instead.
        /// </summary>
        const string WMI_NAMESPACE_SMAPI   = @"Root\Microsoft\Windows\Storage";
        /// <summary>
        /// Queried only by GetMSFT_DedupVolume; when this namespace or its class is absent, the
        /// resulting error is swallowed without a log entry.
        /// </summary>
        const string WMI_NAMESPACE_DEDUPE  = @"Root\Microsoft\Windows\Deduplication";

        public const string FLAG_Dedup = "Dedup";


        /// <summary>
        /// Does not use diskDevices and only updates the two tables the caller built. For each
        /// cluster shared volume, the entry keyed by its upper-cased GUID name and the entry keyed
        /// by its upper-cased full path are flagged as CSV and not as an exposed shadow. The tables
        /// therefore need upper-case keys or a case-insensitive comparer for a match.
        /// </summary>
        public void GetCsvVolumeInfo(Dictionary<string, ClusterSharedVolumeInfo> csvList, Dictionary<uint, DiskInfoClass> diskDevices, Dictionary<string, VolumeInfoClass> tmpVolumeInfoByName, Dictionary<string, VolumeInfoClass> tmpVolumeInfoByPath)
        {
            foreach (ClusterSharedVolumeInfo csv in csvList.Values)
            {
                try
                {
                    string volumeGuidName = csv.VolumeGuidName.ToUpper();
                    string volumeFullPath = csv.VolumeFullPath.ToUpper();

                    // A CSV missing from either table throws KeyNotFoundException, which the catch
                    // below logs before moving on to the next CSV. If the name lookup succeeds but
                    // the path lookup fails, the name entry stays flagged.
                    tmpVolumeInfoByName[volumeGuidName].IsExposedShadow = false;
                    tmpVolumeInfoByName[volumeGuidName].IsCsvVolume = true;

                    tmpVolumeInfoByPath[volumeFullPath].IsExposedShadow = false;
                    tmpVolumeInfoByPath[volumeFullPath].IsCsvVolume = true;
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("Get csv volumes error: {0}", ex.ToString());
                }
            }//foreach
            return;
        }//func

        /// <summary>
        /// Joins the four SmapiWmiUtil result sets into the final list. For a volume whose
        /// RelativePath is R, vol2part[R] gives the partition path P. Every part2mount entry whose
        /// RelativePath equals P, ignoring case, supplies its access paths, and all of them except
        /// volume-GUID paths become mount points. A volume with no link gets only its dedup flag
        /// here.
        /// </summary>
        public List<VolumeInfoClass> GatherVolumeInfo()
        {
            Logger.WriteLog("Entering method");
            List<VolumeInfoClass> volumeList = null;
            HashSet<string> deDupedVolumes = null;
            Dictionary<string, string> vol2part = null;
            List<VolumePartMountData> part2mount = null;

            // true selects the threaded fetch. No out value comes back null, because each fetch
            // method creates its collection before querying, so a failed query yields an empty
            // collection.
            SmapiWmiUtil.GatherAllInfo(true, out volumeList, out vol2part, out part2mount, out deDupedVolumes);


            // Times only the in-memory join below; the WMI queries above time themselves.
            Stopwatch sw = Stopwatch.StartNew();

            foreach (VolumeInfoClass vic in volumeList)
            {
                string volumeRelativePath = vic.RelativePath;
                string volumeLookupId = vic.VolumeDeviceID;

                //Check if this volume has dedupe enabled
                if (deDupedVolumes.Contains(volumeLookupId))
                {
                    // The dedup set uses the default case-sensitive comparer, so its ids must
                    // match VolumeDeviceID exactly.
                    vic.AddVolumeAttribute(FLAG_Dedup);
                }

                //look up the corresponding disk/part via the vol2part lookup table
                if (vol2part.ContainsKey(volumeRelativePath))
                {
                    // vol2part was built with an ordinal ignore-case comparer, so the ContainsKey
                    // check and this lookup ignore case.
                    string partVpmd = vol2part[volumeRelativePath];

                    //find the matching part element for this volume
                    var partElements = part2mount.Where(item => string.Equals(item.RelativePath, partVpmd, StringComparison.InvariantCultureIgnoreCase)).ToList();

                    // No match means the link names a partition that GetMSFT_Partition dropped
                    // (null disk number) or never returned; the volume then gets no mount points.
                    if(partElements.Count == 0)
                    {
                        Logger.WriteLog("No part2mount object found for [{0}] for volume [{1}]", partVpmd, volumeLookupId);
                    }
                    else
                    {
                        Logger.WriteLogDebug("Got back a list of {0} partitions for volume [{1}]...", partElements.Count, volumeLookupId);


                        foreach (VolumePartMountData part in partElements)
                        {
                            // MountPoints is the partition's AccessPaths value and is null when
                            // none were reported.
                            if (part.MountPoints == null)
                            {
                                Logger.WriteLog("No mount points to add (null) to volume [{0}]", volumeLookupId);
                            }
                            else
                            {
                                Logger.WriteLogDebug("Adding [{0}] mount points to volume [{1}]", part.MountPoints.Length, volumeLookupId);
                                // Example: access paths { "D:\", "\\?\Volume{...}\" } add only
                                // "D:\" to the volume.
                                foreach (string mp in part.MountPoints)
                                {
                                    //Filter out volume guid paths.  New method gets loaded with them it seems. Next step is to filter these out from the 
                                    //mount point results
                                    if (mp.StartsWith(@"\\?\Volume{", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        continue;
                                    }
                                    vic.AddVolumeMountPoint(mp);
                                }
                            }
                        }
                    }

                }
                else
                {
                    Logger.WriteLog("No vol2part object found for [{0}]", volumeLookupId);
                }

            }

            sw.Stop();

            Logger.WriteLogDebug("~~~ Join took {0:0.000} seconds", sw.Elapsed.TotalSeconds);
            return volumeList;
        }//func
        /// <summary>
        ///   Find all the shadow sets/copies, that is, the point in time snapshot used by VSS to create a standard backup.
        /// </summary>
        public List<ShadowInfoClass> GatherShadowCopyInfo()
        {
            return VolumeUtilProviderCommon.GatherShadowCopyInfo();
        }//func
        /// <summary>
        ///   Goes through all the disks in system and builds up a generic disk struct
        ///   which contains all the bit of info what we need.
        /// </summary>
        public Dictionary<uint, DiskInfoClass> GetDiskInfo(VolumeUtil volumeUtil)
        {
            // Trace.AutoFlush is static, so this setting applies to every Trace write in the
            // process from now on.
            Trace.AutoFlush = true;
            Trace.WriteLine("In GetDiskInfo");

            Dictionary<uint, DiskInfoClass> diskInfo = new Dictionary<uint, DiskInfoClass>();

            try
            {
                // Only the listed MSFT_Disk properties are fetched, and every dd[...] read below
                // uses one of them.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WMI_NAMESPACE_SMAPI, "SELECT FriendlyName, Number, Model, Manufacturer, FirmwareVersion, SerialNumber, UniqueId, Guid, PartitionStyle, Signature from MSFT_Disk"))
                {
                using (ManagementObjectCollection dds = searcher.Get())
                {
                    foreach (ManagementObject dd in dds)
                    {
                        using (dd)
                        {
                            if (dd["Number"] == null) // Only count those devices for which a disk number is known.
                                continue;
                            try
                            {
                                DiskInfoClass diskDevice = new DiskInfoClass();
                                diskDevice.DiskCaption = (string)dd["FriendlyName"];
                                diskDevice.DiskProductID = (string)dd["Model"];
                                diskDevice.DiskVendorID = (string)dd["Manufacturer"];
                                diskDevice.DiskProductRev = (string)dd["FirmwareVersion"];
                                diskDevice.DiskSerialNumber = (string)dd["SerialNumber"];
                                string uniqueId = (string)dd["UniqueId"];
                                // Example: Number 2 gives DiskDeviceID \\.\PhysicalDrive2 and
                                // DiskNumber 2.
                                diskDevice.DiskDeviceID = string.Format(@"\\.\PhysicalDrive{0}", dd["Number"]);
                                diskDevice.DiskNumber = Convert.ToUInt32(dd["Number"]);

                                // 1 is mapped to MBR, which also reads Signature, and 2 to GPT,
                                // which also reads Guid. Any other value leaves style, signature
                                // and GUID at their defaults.
                                int partition = Convert.ToInt32(dd["PartitionStyle"]);

                                if (partition == 1)
                                {
                                    diskDevice.DiskPartitionStyle = DiskInfoClass.PartitionStyleEnum.MBR;
                                    diskDevice.DiskSignature = Convert.ToInt64(dd["Signature"]);
                                }
                                else if (partition == 2)
                                {
                                    diskDevice.DiskPartitionStyle = DiskInfoClass.PartitionStyleEnum.GPT;
                                    diskDevice.DiskGuid = (string)dd["Guid"];
                                }

                                // Handed to volumeUtil only after every WMI field above has been
                                // set.
                                volumeUtil.GetDiskDevice(diskDevice);

                                Logger.WriteLog("Found disk info : device id [{0}], caption [{1}], operating definition [{2}], diskNumber [{3}]", diskDevice.DiskDeviceID, diskDevice.DiskCaption, diskDevice.DiskOperDefinition, diskDevice.DiskNumber);

                                //Add the dict indexed by the disk number just in case we need it
                                diskInfo.Add(diskDevice.DiskNumber, diskDevice);
                            }
                            catch (Exception ex)
                            {
                                // A duplicate disk number makes Add throw. That, or any cast or
                                // conversion failure, drops only the current disk and is logged
                                // here.
                                Logger.WriteLog("Get disk error: {0}", ex.ToString());
                            }
                        }//using dd
                    } //foreach dd
                    } //using dds
                } //using searcher
            }
            catch(Exception e)
            {
                // A failure of the query itself is logged and rethrown, so the caller gets no
                // dictionary. Per-disk failures, by contrast, only shorten the result.
                Logger.WriteLog("Get disk error: {0}", e.ToString());
                throw;
            } //catch

            return diskInfo;
        }//func

        public DiskInfoClass GetRemoteDiskInfo(string owner, uint diskNumber)
        {
            return VolumeUtilProviderCommon.GetRemoteDiskInfo(owner, diskNumber);
        }//func


        /// <summary>
        /// One partition row from GetMSFT_Partition. RelativePath is the join key matched against
        /// vol2part values, and MountPoints carries the partition's access paths.
        /// </summary>
        struct VolumePartMountData
        {
            public string VolumeId { get; set; }
            public string DiskId { get; set; }
            public UInt64 Offset { get; set; }
            public string[] MountPoints { get; set; }
            public string RelativePath { get; set; }
        }//struct


        /// <summary>
        /// Holds the four WMI result sets for one GatherAllInfo call. Each Get method fills exactly
        /// one field and catches its own errors, so the threads in RunParallel share no field and
        /// take no lock.
        /// </summary>
        class SmapiWmiUtil
        {
            HashSet<string> dedupedVolumeIds;
            List<VolumePartMountData> part2mount;
            Dictionary<string, string> vol2part;
            List<VolumeInfoClass> volumeList;


            /// <summary>
            /// Private, so instances come only from GatherAllInfo, which uses each one once.
            /// </summary>
            private SmapiWmiUtil()
            {
            }//func

            /// <summary>
            /// Collects the VolumeId of every MSFT_DedupVolume row whose Enabled flag is true; rows
            /// with a null or empty id are left out.
            /// </summary>
            void GetMSFT_DedupVolume()
            {
                dedupedVolumeIds = new HashSet<String>();

                Stopwatch sw = Stopwatch.StartNew();

                try
                {
                    Logger.WriteLog("Getting Deduped volumes");
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(WMI_NAMESPACE_DEDUPE, "SELECT VolumeId, Enabled  FROM MSFT_DedupVolume"))
                    {
                        using (ManagementObjectCollection volumes = searcher.Get())
                        {
                            foreach (ManagementObject mo in volumes)
                            {
                                using (mo)
                                {

                                    String volumeId = mo["VolumeId"] as String;
                                    // A row whose Enabled is null makes this cast throw. The loop
                                    // then ends through the catch below, keeping the ids gathered
                                    // so far.
                                    bool enabled = (bool)mo["Enabled"];

                                    Logger.WriteLog("Dedup: [{0}]   [{1}]", volumeId, enabled);

                                    if (enabled && !string.IsNullOrEmpty(volumeId))
                                    {
                                        dedupedVolumeIds.Add(volumeId);
                                    }

                                }//using mo
                            }//foreach wmi object
                        }//using Collection 
                    } //using Searcher
                }
                catch (Exception ex)
                {
                    //Exclude ManagementException error code 0x8004100e (windows 2008, invalid Namespace)
                    //Exclude ManagementException error code 0x80041010 (windows 2012, invalid Class)
                    var log = true;
                    var me = ex as ManagementException;
                    if (me != null)
                    {
                        // In either branch the set keeps whatever was gathered before the error,
                        // often nothing; the two listed codes only suppress the log entry.
                        if (me.ErrorCode == ManagementStatus.InvalidNamespace ||
                            me.ErrorCode == ManagementStatus.InvalidClass)
                        {
                            log = false;
                        }
                    }

                    if (log)
                    {
                        Logger.WriteLog("Error getting dedup info: {0}", ex);
                    }
                }//catch


                sw.Stop();

                Logger.WriteLogDebug("~~~ Dedup check took {0:0.000} seconds", sw.Elapsed.TotalSeconds);
                return;
            }//func

            /// <summary>
            /// Reads every partition with the four listed properties and keeps only those whose
            /// disk number is not null.
            /// </summary>
            void GetMSFT_Partition()
            {
                part2mount = new List<VolumePartMountData>();
                Stopwatch sw = Stopwatch.StartNew();

                try
                {
                    foreach (MsStorLib.SMAPI.Partition p in MsStorLib.SMAPI.Partition.GetInstances( new[] { "DiskId", "Offset", "AccessPaths", "DiskNumber" }))
                    {
                        if (!p.IsDiskNumberNull)
                        {
                            var info = new VolumePartMountData() { DiskId = p.DiskId, Offset = p.Offset, MountPoints = p.AccessPaths, RelativePath = p.Path.RelativePath };
                            part2mount.Add(info);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is logged, and part2mount keeps any rows added before the
                    // failure.
                    Logger.WriteLog("Error while querying SMAPI via wmi: {0}", ex.Message);
                }
                sw.Stop();
                Logger.WriteLogDebug("~~~ MSFT_Partition took {0:0.000} seconds", sw.Elapsed.TotalSeconds);

                return;
            }//func

            /// <summary>
            /// Builds the link table from volume relative path to partition relative path, ignoring
            /// case. If a volume appears in several links, the last one read wins.
            /// </summary>
            void GetMSFT_PartitionToVolume()
            {
                vol2part = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                Stopwatch sw = Stopwatch.StartNew();
                
                try
                {
                    foreach (var v2part in MsStorLib.SMAPI.PartitionToVolume.GetInstances())
                    {
                        // Links with either end missing are skipped, so such volumes later log "No
                        // vol2part object found".
                        if (v2part.Volume != null && v2part.Partition != null)
                        {
                            vol2part[v2part.Volume.RelativePath] = v2part.Partition.RelativePath;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("Error while querying SMAPI via wmi: {0}", ex.Message);
                }
                sw.Stop();


                Logger.WriteLogDebug("~~~ MSFT_PartitionToVolume took {0:0.000} seconds", sw.Elapsed.TotalSeconds);

                return;
            }//func

            /// <summary>
            /// Builds one VolumeInfoClass per returned volume. VolumeDeviceID comes from Path0, and
            /// RelativePath is kept as the key for the vol2part lookup in GatherVolumeInfo.
            /// </summary>
            void GetMSFT_Volume()
            {
                volumeList = new List<VolumeInfoClass>();
                Stopwatch sw = Stopwatch.StartNew();

                try
                {
                    //Only grab normal volumes - documentation tells me so: http://msdn.microsoft.com/en-us/library/windows/desktop/hh830534.aspx
                    var volumes = MsStorLib.SMAPI.Volume.GetInstances("DriveType = 3", new[] { "ObjectId", "Path", "FileSystemLabel", "FileSystem" });

                    foreach (var v in volumes)
                    {
                        // A null label or file system is stored as an empty string.
                        var vic = new VolumeInfoClass()
                        {
                            VolumeDeviceID = v.Path0,
                            VolumeLabel = v.FileSystemLabel ?? string.Empty,
                            Filesystem = v.FileSystem ?? string.Empty,
                            RelativePath = v.Path.RelativePath

                        };

                        volumeList.Add(vic);
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("Error while querying SMAPI via wmi: {0}", ex.Message);
                }


                sw.Stop();

                Logger.WriteLogDebug("~~~ MSFT_Volume took {0:0.000} seconds", sw.Elapsed.TotalSeconds);

                return;
            }//func

            /// <summary>
            /// Used when GatherAllInfo gets false. The order of the calls has no effect, because no
            /// method reads another method's field.
            /// </summary>
            void RunSerial()
            {
                GetMSFT_DedupVolume();
                GetMSFT_Partition();
                GetMSFT_PartitionToVolume();
                GetMSFT_Volume();
            }//func

            /// <summary>
            /// Starts all four fetches before joining any of them, and returns only after every
            /// thread has been joined. The join order only affects the debug log, and Join makes
            /// each thread's field writes visible to the caller.
            /// </summary>
            void RunParallel()
            {
                Thread tPart    = new Thread(new ThreadStart(GetMSFT_Partition));
                Thread tVol     = new Thread(new ThreadStart(GetMSFT_Volume));
                Thread tPartVol = new Thread(new ThreadStart(GetMSFT_PartitionToVolume));
                Thread tDedup   = new Thread(new ThreadStart(GetMSFT_DedupVolume));


                tPart.Start();
                tVol.Start();
                tPartVol.Start();
                tDedup.Start();

                Logger.WriteLogDebug("All threads started");



                tPartVol.Join();
                Logger.WriteLogDebug("tPartVol joined");

                tDedup.Join();
                Logger.WriteLogDebug("tDedup joined");


                tVol.Join();
                Logger.WriteLogDebug("tVol joined");

                tPart.Join();
                Logger.WriteLogDebug("tPart joined");
            }//func

            /// <summary>
            /// Creates a fresh helper for each call and copies out its four fields. With the
            /// parallel run they are read only after RunParallel has joined every thread.
            /// </summary>
            internal static void GatherAllInfo(bool runParrallel, out List<VolumeInfoClass> volumeList, out Dictionary<string, string> vol2part, out List<VolumePartMountData> part2mount, out HashSet<string> dedupedVolumeIds)
            {
                SmapiWmiUtil util = new SmapiWmiUtil();

                if (runParrallel)
                {
                    util.RunParallel();
                }
                else
                {
                    util.RunSerial();
                }

                volumeList = util.volumeList;
                vol2part = util.vol2part;
                part2mount = util.part2mount;
                dedupedVolumeIds = util.dedupedVolumeIds;
            }//func

        }//class

    }//class
}//namespace

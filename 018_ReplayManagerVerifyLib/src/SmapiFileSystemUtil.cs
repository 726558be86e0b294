/*
 * Mounts, unmounts and onlines disks through the Windows Storage Management API, matching each
 * disk by its serial number. CheckIfVolumesHaveArrived onlines the listed disks and clears their
 * read-only flag. GetVolumeMountPoints repeats MountVolumes with a Rescan between failures and
 * returns a map from serial number to extent to mount folder. RemoveVolumeMountPoints takes a map
 * of that same shape to drop the access paths again. The mount folders live under _mountPathBase,
 * which is set once in the constructor and passed to FileSystemUtilCommon.GetMountPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Management;
using System.Reflection;
using System.Threading;
using MsStorLib.SMAPI;
using ReplayManagerCommon.Utils;
using Galnoren.Common.Logging;

namespace ReplayManagerVerifyLib
{
    internal class SmapiFileSystemUtil : IFileSystemUtil
    {
        /// <summary>
        /// Root under which mount folders are created; it is only read after construction.
        /// </summary>
        private readonly string _mountPathBase;

        public SmapiFileSystemUtil()
        {
            Logger.WriteLogDebug("In constructor");
            // Uses the directory holding the executing assembly as the base; if resolving it
            // throws, the PROGRAMFILES environment variable is used instead, which gives null when
            // that variable is unset.
            try
            {
                _mountPathBase = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            }
            catch (Exception e)
            {
                _mountPathBase = Environment.GetEnvironmentVariable("PROGRAMFILES");
                Logger.WriteLog("Getting assembly path failed, exception [{0}].", e.ToString());
            }
            Logger.WriteLog("Mount point base path set to [{0}].", _mountPathBase);
        }

        public void Reload()
        {
            // not needed
        }

        public bool Rescan()
        {
            // Returns false only when the cache update throws; a nonzero status from
            // UpdateHostStorageCache is logged but still reported as success. GetVolumeMountPoints
            // ignores this result either way.
            bool success = true;
            try
            {
                uint status = StorageSetting.UpdateHostStorageCache(); // scans and updates driver

                if (status != 0)
                {
                    string message = CommonSMAPI.LookupResultMessage(status, null);
                    Logger.WriteLog("Error updating host storage cache: {0}", message);
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Exception caught: {0}", e);
                success = false;
            }
            return success;
        }

        public void RestartDiskService()
        {
            // not needed on VDS2012
        }

        /// <summary>
        /// Calls MountVolumes until it succeeds, running Rescan and sleeping one second after each
        /// failure. The counter is tested with a postfix increment, so attempts run with numTries 0
        /// through 20, which gives up to 21 tries and 21 sleeps. The map from the last attempt is
        /// returned even when that attempt failed, so it may list folders that were never mounted
        /// or hold empty inner maps for missing disks.
        /// </summary>
        public Dictionary<string, Dictionary<ulong, string>> GetVolumeMountPoints(Dictionary<string, List<ulong>> serialNumbers)
        {
            Logger.WriteLogDebug("Entering method");

            Dictionary<string, Dictionary<ulong, string>> results = null; // Serial Number, Extent, Mount Path

            try
            {
                int numTries = 0;
                const int maxTries = 20; // 20 seconds
                bool success;
                // New method, does all attach and mounting in one go after confirming disk is there
                do
                {
                    Logger.WriteLog("Try# {0}", numTries);
                    success = MountVolumes(serialNumbers, out results);

                    if (!success)
                    {
                        Rescan();
                        Thread.Sleep(1000);
                    }

                    if (success) break;
                } while (numTries++ < maxTries);
            }
            catch (Exception e)
            {
                // If an exception escapes here, the map from the last completed attempt is
                // returned, or null if no attempt finished.
                Logger.WriteLog("Mount Volumes exception: {0}", e.Message);
            }
            return results;
        }

        /// <summary>
        /// Makes one pass over the requested disks. For each disk it looks the disk up by serial
        /// number and maps its partitions. It unhides hidden partitions and adds the GetMountPath
        /// folder as an access path where that path is not already present. Returns true only if no
        /// disk, extent or access-path step failed; results is filled as the pass goes and may be
        /// partial.
        /// </summary>
        private bool MountVolumes(
                Dictionary<string, List<ulong>> serialNumbers,
                out Dictionary<string, Dictionary<ulong, string>> results)
        {
            Logger.WriteLogDebug("Entering Method...");
            // Set by a missing disk, a missing extent, a missing WMI object or a failed
            // AddAccessPath, but the pass carries on so other disks and extents are still mounted;
            // an unhide failure does not set it.
            bool errorEncountered = false;
            results = new Dictionary<string, Dictionary<ulong, string>>(); // Serial Number, Extent, Mount Path

            // SMAPI datastructures
            ManagementBaseObject outParams = null;
            // Reused later on
            uint status;

            try
            {
                // Cache the disk list in a dictionary so we can count them
                Dictionary<string, Disk> disks = new Dictionary<string, Disk>();
                // Disks with no serial number cannot be matched and are skipped; if two disks
                // report the same serial, the one enumerated later replaces the earlier one.
                foreach (Disk disk in Disk.GetInstances())
                {
                    if (string.IsNullOrEmpty(disk.SerialNumber))
                    {
                        Logger.WriteLog("Disk Friendly Name[{0}] does not have a serial number.  Skipping...", disk.FriendlyName);
                        continue;
                    }

                    disks[disk.SerialNumber] = disk;
                }

                foreach (KeyValuePair<string, List<ulong>> diskExtent in serialNumbers)
                {
                    var serialNumber = diskExtent.Key;
                    var extents = diskExtent.Value; // partitions extents

                    // Add an entry for this disk into results dictionary
                    results[serialNumber] = new Dictionary<ulong, string>();

                    #region Online and RW disks

                    // A serial not found among the current disks still leaves an empty inner map
                    // in results and marks the pass as failed, which makes GetVolumeMountPoints
                    // rescan and retry.
                    if (disks.ContainsKey(serialNumber))
                    {
                        // ------------- Disk ------------
                        Disk disk = disks[serialNumber];
                        Logger.WriteLogDebug("Found disk [{0}] at #{1}", serialNumber, disk.Number);
                        Logger.WriteLogDebug("Disk Debug --- [Readonly: {0}] [Offline: {1}] [Partitioncount: {2}] [Reason: {3}]", disk.IsReadOnly, disk.IsOffline, disk.NumberOfPartitions, disk.OfflineReason);
                        
                        // The underlying WMI object is needed to walk the related MSFT_Partition
                        // instances; without it this disk is skipped and the pass fails.
                        var diskMo = disk.LateBoundObject as ManagementObject;

                        if (diskMo == null)
                        {
                            Logger.WriteLog("Can't find SMAPI disk object for [{0}]", serialNumber);
                            errorEncountered = true;
                            continue;
                        }

                        Dictionary<ulong, Partition> partitions = new Dictionary<ulong, Partition>();
                        using (var partMos = diskMo.GetRelated(@"MSFT_Partition"))
                        {
                            foreach (ManagementBaseObject mbo in partMos)
                            {
                                using (mbo)
                                {
                                    if (mbo is ManagementObject)
                                    {
                                        Partition partition = new Partition(mbo as ManagementObject);
                                        // Partitions are keyed by PartitionNumber minus one, so
                                        // requested extents are zero-based: extent 0 selects
                                        // partition number 1, and extent 1 selects partition
                                        // number 2.
                                        partitions[partition.PartitionNumber - 1] = partition;
                                    }
                                    else
                                    {
                                        // VDS Behavior: object was disposed despite the Dispose call...  Try passing the mbo back without the cast
                                        // and hope.  If this fails, mount path will remain empty for this partition.
                                        Logger.WriteLogDebug("Unable to cast Partition Object...  May cause SMAPI methods to fail silently.");
                                        Partition partition = new Partition(mbo);
                                        partitions[partition.PartitionNumber - 1] = partition;
                                    }
                                }
                            }
                        }
                        Logger.WriteLogDebug("Found {0} partitions on [{1}]", partitions.Count, serialNumber);

                        foreach (var extent in extents)
                        {
                            // An extent with no matching partition is logged and fails the pass,
                            // while the remaining extents are still processed.
                            if (!partitions.ContainsKey(extent))
                            {
                                Logger.WriteLog("Unable to find extent: [{0}]/[{1}]", serialNumber, extent);
                                errorEncountered = true;
                                continue;
                            }

                            // ---------------------------- Partition Attributes ----------
                            Partition p = partitions[extent];
                            //  Partition attributes -> ONLINE
                            //  remove partition attribute hidden
                            if (p.IsHidden)
                            {
                                Logger.WriteLogDebug("Partition is hidden");
                                // An unhide failure is only logged; it does not set
                                // errorEncountered, so mounting is still attempted.
                                status = p.SetAttributes(default(bool?), false, false, true, out outParams); // Unhide it
                                if (status != 0)
                                {
                                    string errMessage = CommonSMAPI.LookupResultMessage(status, outParams);
                                    Logger.WriteLog("Error setting partition attributes: {0}", errMessage);
                                }
                                else Logger.WriteLogDebug("Success - Partition unhidden on [{0}]/[{1}]", p.DiskNumber, p.PartitionNumber);
                            }

                            /* --------------------------- Mount the partition! ---------------*/
                            string mountPath = FileSystemUtilCommon.GetMountPath(_mountPathBase, extent, serialNumber);
                            Logger.WriteLog("Mount Point Access Path for [{0}]-[{1}] is [{2}]", serialNumber, extent, mountPath);
                            // The path enters results before the mount is attempted, so it is
                            // reported even if AddAccessPath fails. A duplicate extent for one
                            // serial makes Add throw, which the outer catch turns into a false
                            // return.
                            results[serialNumber].Add(extent, mountPath);
                            // Access paths are matched by exact, case-sensitive string comparison
                            // with the trailing backslash included, so a path is added only when
                            // that exact string is absent from the partition.
                            if (p.AccessPaths == null || p.AccessPaths.Length == 0 || !p.AccessPaths.Contains(mountPath))
                            {
                                outParams = null;
                                // A fresh Partition is opened from p.Path for this call and
                                // disposed right after it.
                                using (Partition partition = new Partition(p.Path))
                                    status = partition.AddAccessPath(mountPath, false, out outParams);
                                if (status != 0)
                                {
                                    string errMessage = CommonSMAPI.LookupResultMessage(status, outParams);
                                    Logger.WriteLog("Error adding access path [{0}]: {1}",mountPath,  errMessage);
                                    errorEncountered = true;
                                }
                                else Logger.WriteLogDebug("Partition was mounted successfully");
                            }
                            else
                            {
                                Logger.WriteLogDebug("Partition is already mounted!!!");
                            }
                        }
                    }
                    #endregion
                    else
                    {
                        Logger.WriteLog("Disk seems to be missing... [{0}]", serialNumber);
                        errorEncountered = true;
                    }
                }

            }
            catch (Exception e)
            {
                Logger.WriteLog("Error while mounting volumes: {0}", e.Message);
                Logger.WriteLogDebug("Error while mounting volumes (DEBUG): {0}", e.StackTrace);
                // Any exception abandons the rest of the pass and reports failure; results keeps
                // the entries added before it.
                return false;
            }

            return !errorEncountered;
        }

        /// <summary>
        /// Removes the SMAPI access paths named in a map shaped like the result of
        /// GetVolumeMountPoints. The folders themselves are not deleted here. Paths not currently
        /// assigned to any partition are skipped without logging.
        /// </summary>
        public void RemoveVolumeMountPoints(Dictionary<string, Dictionary<ulong, string>> mountPaths)
        {
            Logger.WriteLogDebug("Entering Method");

            if (mountPaths == null) return;
            // First, get a big list of mount paths from our dictionary
            List<string> allPaths = mountPaths.Values.SelectMany(o => o.Values).ToList();
            Dictionary<string, Partition> accessPaths = null;
            try
            {
                // Second, get a lookup from Access path to Partition using SMAPI...
                accessPaths = new Dictionary<string, Partition>();
                // Builds a lookup from access path to partition across all partitions; if two
                // partitions list the same path, the later one wins. If enumeration fails, the
                // whole removal is abandoned before any path is touched.
                foreach (Partition p in Partition.GetInstances())
                {
                    if (p != null && p.AccessPaths != null)
                        foreach (string ap in p.AccessPaths)
                            accessPaths[ap] = p;
                }

            }
            catch (Exception e)
            {
                Logger.WriteLog("Error gathering partition and accesspath lists from SMAPI: {0}", e.ToString());
                return;
            }

            foreach (string mp in allPaths)
            {
                // Each path is removed inside its own try, so a failure is logged and the
                // remaining paths are still processed; a nonzero status is also only logged.
                try
                {
                    if (accessPaths.ContainsKey(mp))
                    {
                        Logger.WriteLogDebug("Removing mount point [{0}] from [{1}-{2}]", mp, accessPaths[mp].DiskNumber, accessPaths[mp].PartitionNumber);
                        ManagementBaseObject outParams = null;
                        uint status = accessPaths[mp].RemoveAccessPath(mp, out outParams);
                        if (status != 0)
                        {
                            string message = CommonSMAPI.LookupResultMessage(status, outParams);
                            Logger.WriteLog("Error removing access path [{0}]: {1}", mp, message);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Error removing mount paths: {0}", e.ToString());
                }
            }
        }

        /// <summary>
        /// Returns true only when every requested serial matches a present disk, each matched disk
        /// comes online and has its read-only flag cleared, and each reports at least one
        /// partition. Duplicates break the count match: input ["A","A"] with one disk A gives 1 of
        /// 2, and input ["A"] with two disks reporting A gives 2 of 1, and both return false.
        /// </summary>
        public bool CheckIfVolumesHaveArrived(IEnumerable<string> serialNumbers)
        {
            Logger.WriteLogDebug("Entering Method");
            try
            {
                List<string> serials = new List<string>(serialNumbers);
                List<Disk> disks = new List<Disk>();
                foreach (Disk disk in Disk.GetInstances())
                {
                    Logger.WriteLogDebug("Checking disk SN [{0}]...",disk.SerialNumber);
                    if (serials.Contains(disk.SerialNumber))
                    {
                        Logger.WriteLogDebug("Found disk [{0}]", disk.SerialNumber);
                        disks.Add(disk);
                        ManagementBaseObject outParams = null;
                        uint status = 0;
                        // Read-only is cleared both before and after onlining; a failure on this
                        // first pass is only logged, while a failure on the second pass below
                        // returns false.
                        if (disk.IsReadOnly)
                        {
                            status = disk.SetAttributes(null, false, null, out outParams);
                            if (status != 0)
                            {
                                string message = CommonSMAPI.LookupResultMessage(status, outParams);
                                Logger.WriteLog(
                                    "Error clearing readonly attribute on disk (1st pass): {0}",
                                    message);
                            }
                            else Logger.WriteLogDebug("Success - Disk is read/write (1st pass) [{0}]", disk.SerialNumber);
                        }
                        // An online failure returns false at once, so disks later in the
                        // enumeration are not processed.
                        status = disk.Online(out outParams);
                        if (status != 0)
                        {
                            string message = CommonSMAPI.LookupResultMessage(status, outParams);
                            Logger.WriteLog("Error onlining disk [{0}]: {1}", disk.SerialNumber, message);
                            return false;
                        }
                        else Logger.WriteLogDebug("Success - Disk is onlined [{0}]", disk.SerialNumber);

                        if (disk.IsReadOnly)
                        {
                            status = disk.SetAttributes(null, false, null, out outParams);
                            if (status != 0)
                            {
                                string message = CommonSMAPI.LookupResultMessage(status, outParams);
                                Logger.WriteLog(
                                    "Error clearing readonly attribute on disk: {0}",
                                    message);
                                return false;
                            }
                            else Logger.WriteLogDebug("Success - Disk is read/write [{0}]",disk.SerialNumber);
                        }
                    }
                }
                // - Found all disks?
                Logger.WriteLogDebug("Found {0}/{1} disks", disks.Count, serials.Count());
                // Partition counts are checked only after every disk has been found; any disk
                // reporting zero partitions makes the whole check fail.
                if (disks.Count == serials.Count())
                {
                    // Validate partition count on each disk
                    foreach (Disk disk in disks)
                    {
                        if (disk.NumberOfPartitions == 0)
                        {
                            Logger.WriteLog("No partitions found on [{0}]", disk.SerialNumber);
                            return false;
                        }
                        else Logger.WriteLogDebug("Found {0} partitions on [{1}]", disk.NumberOfPartitions, disk.SerialNumber);
                    }
                }
                else // Didn't find all disks
                {
                    Logger.WriteLog("Not all disks have arrived");
                    return false;
                }
            }
            catch(Exception e)
            {
                // Any exception, including one thrown partway through onlining, returns false
                // after a 2.5-second pause.
                Logger.WriteLog("Exception caught while scanning disks: {0}",e.Message);
                // Sleep to prevent double-offlining
                Thread.Sleep(2500);
                return false;
            }
            return true;
        }
    }
}

/*
 * Builds and caches a table of the machine's volumes and answers lookups by device id, by mount
 * point, by any file path and by disk serial number. CreateVolumeInfo picks one platform provider
 * the first time it runs. On every call it refreshes a single shared instance through
 * GetAllVolumesInfo. That method gathers disks, shadow copies, cluster shared volumes and volumes,
 * joins them into VolumeInfoClass and DiskInfoClass objects, and swaps them into two dictionaries
 * that share one lock with all the readers. PathComparer makes keys match regardless of case and
 * of a trailing backslash, and VolumeUtilProviderCommon supplies WMI queries that a provider can
 * use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management;
using Galnoren.Common.Logging;
using System.Runtime.Serialization;
using System.Diagnostics;
using ReplayManagerCommon.Cluster;
using System.Threading;

namespace ReplayManagerCommon.Utils
{
    /// <summary>
    /// Process-wide volume table, reached only through CreateVolumeInfo or GetVolumeInfoNoRefresh
    /// because the constructor is private; every instance method reads the dictionaries under the
    /// static lock.
    /// </summary>
    public class VolumeUtilEx
    {
        private const string STR_SMB = "SMB";

        /// <summary>
        /// One static lock guards creation of the provider and the instance, both dictionaries, and
        /// the LastRefresh and RefreshTime values written during a refresh.
        /// </summary>
        private static readonly object lockingObj = new object();
        private static VolumeUtilEx volumeUtilObj;
        /// <summary>
        /// Chosen once per process in CreateVolumeInfo and never replaced, so all later refreshes
        /// use the same platform provider.
        /// </summary>
        private static IVolumeUtilProvider volumeUtilProvider;

        /// <summary>
        /// Keyed by volume device id; the PathComparer means "X:" and "x:\" are the same key.
        /// </summary>
        private Dictionary<string, VolumeInfoClass> volumeInfoByName = new Dictionary<string, VolumeInfoClass>(new PathComparer());

        /// <summary>
        /// Keyed by mount point, so several keys can point at the same VolumeInfoClass when a
        /// volume has more than one mount point.
        /// </summary>
        private Dictionary<string, VolumeInfoClass> volumeInfoByPath = new Dictionary<string, VolumeInfoClass>(new PathComparer());

        private VolumeUtilEx()
        {
        }

        /// <summary>
        /// Compares volume paths.
        /// </summary>
        public static bool VolumePathCompare(string pathA, string pathB, bool compareExact)
        {
            // With compareExact, "C:" and "c:\" differ because only case is ignored; without it,
            // PathComparer adds the missing trailing backslash first, so the same pair counts as
            // equal.
            bool result = false;

            PathComparer comparer = new PathComparer();
            if(string.IsNullOrEmpty(pathA) != string.IsNullOrEmpty(pathB))
            {
                result = false;
            }

            if(compareExact)
            {
                result = string.Compare(pathA, pathB, StringComparison.OrdinalIgnoreCase) == 0 ? true : false;
            }
            else
            {
                result = comparer.Equals(pathA, pathB);
            }

            return result;
        }

        /// <summary>
        /// Returns the shared instance and always re-scans the volumes before returning, so each
        /// call pays the full discovery cost; callers that only need the cached table use
        /// GetVolumeInfoNoRefresh.
        /// </summary>
        public static VolumeUtilEx CreateVolumeInfo()
        {
            if (volumeUtilProvider == null)
            {
                lock (lockingObj)
                {
                    if (volumeUtilProvider == null)
                    {
                        // Off Windows NT the provider type is loaded by its assembly-qualified
                        // name, and Type.GetType with throwOnError true throws if that assembly
                        // can't be found; on Windows the choice depends only on whether the OS is
                        // 2012 or later.
                        if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                        {
                            // No WMI off Windows: the storage stand-in reports the disks and volumes.
                            volumeUtilProvider = (IVolumeUtilProvider)Activator.CreateInstance(Type.GetType("WindowsStorageStandIn.VolumeUtilProviderStandIn, WindowsStorageStandIn", true));
                        }
                        else if (WindowsUtil.IsWindows2012Up())
                        {
                            volumeUtilProvider = new VolumeUtilProviderSmapi();
                        }
                        else
                        {
                            volumeUtilProvider = new VolumeUtilProviderVds();
                        }
                    }
                }
            }

            if (volumeUtilObj == null)
            {
                lock (lockingObj)
                {
                    if (volumeUtilObj == null)
                    {
                        volumeUtilObj = new VolumeUtilEx();
                    }
                }
            }
            // Runs outside the lock; GetAllVolumesInfo builds its tables privately and takes the
            // lock only to publish them, so readers see the old table until the swap.
            volumeUtilObj.GetAllVolumesInfo();

            return volumeUtilObj;
        }

        /// <summary>
        /// Gets the VolumeInfoClass object but does not refresh the volume info
        /// unless the object is null.
        /// </summary>
        public static VolumeUtilEx GetVolumeInfoNoRefresh()
        {
            // The first call still pays for one full scan through CreateVolumeInfo; after that it
            // returns whatever the last refresh published.
            if(volumeUtilObj == null)
            {
                CreateVolumeInfo();
            }
            return volumeUtilObj;
        }

        public IEnumerable<VolumeInfoClass> VolumeInformation
        {
            get
            {
                lock (lockingObj)
                {
                    // Copies the values under the lock, so callers get a snapshot that a later
                    // refresh won't change.
                    return new List<VolumeInfoClass>(this.volumeInfoByName.Values).AsReadOnly();
                }
            }
        }

        public VolumeInfoClass GetVolumeByMount(string mountPoint)
        {
            lock (lockingObj)
            {
                // Exact key lookup only, with no walking up to parent folders, so pass a mount
                // point such as one returned by GetMountPoint; a miss returns null.
                if (volumeInfoByPath.ContainsKey(mountPoint))
                {
                    return volumeInfoByPath[mountPoint];
                }
            }
            return null;
        }

        public VolumeInfoClass GetVolumeByName(string volumeName)
        {
            lock (lockingObj)
            {
                // On 2012 and later a UNC path is never looked up as given: its share root from
                // Path.GetPathRoot, uppercased, becomes the key, so any path under the same share
                // maps to one entry.
                if (WindowsUtil.IsWindows2012Up() && WindowsUtil.IsUNCPath(volumeName))
                {
                    string key = Path.GetPathRoot(volumeName).ToUpper();
                    if (!volumeInfoByName.ContainsKey(key))
                    {
                        var volInfo = new VolumeInfoClass()
                        {
                            IsUNC = true
                        };
                        volInfo.AddVolumeMountPoint(key);
                        volInfo.Filesystem = STR_SMB;
                        // The synthetic SMB entry is cached in the name table, so it shows up in
                        // VolumeInformation and VolumeCount until the next refresh clears both
                        // tables.
                        volumeInfoByName[key] = volInfo;
                        return volInfo;
                    }
                    return volumeInfoByName[key];
                }
                else if (volumeInfoByName.ContainsKey(volumeName))
                {
                    return volumeInfoByName[volumeName];
                }
            }
            return null;
        }

        public string GetVolumeNameByMount(string mountPoint)
        {
            lock (lockingObj)
            {
                // A miss returns an empty string rather than null, unlike the other lookups.
                if (volumeInfoByPath.ContainsKey(mountPoint))
                {
                    return volumeInfoByPath[mountPoint].VolumeDeviceID;
                }
            }
            return "";
        }

        public IList<string> GetVolumeMountByName(string volumeName)
        {
            lock (lockingObj)
            {
                if (volumeInfoByName.ContainsKey(volumeName))
                {
                    // AsReadOnly wraps the volume's live list, so mount points added to that
                    // volume later are visible through the returned collection.
                    return volumeInfoByName[volumeName].VolumeMountPoints;
                }
            }
            return null;
        }

        public string GetMountPoint(string dirFilePath)
        {
            // A path that does not exist returns an empty string before File.GetAttributes is
            // called, since that call would throw on it.
            // The path as this machine's file system spells it (the same on Windows).
            string fsPath = dirFilePath.Replace('\\', Path.DirectorySeparatorChar);
            // Resolves any existing file or folder to the longest known mount point above it;
            // paths with forward or back slashes are both accepted because the check uses the
            // local separator.
            if (!File.Exists(fsPath) && !Directory.Exists(fsPath))
            {
                return string.Empty;
            }

            // UNC paths skip the walk and use the share root as their mount point, adding an SMB
            // entry to the path table on first use (not to the name table, as GetVolumeByName
            // does).
            if (WindowsUtil.IsWindows2012Up() && WindowsUtil.IsUNCPath(dirFilePath))
            {
                var key = Path.GetPathRoot(dirFilePath).ToUpper();
                lock (lockingObj)
                {
                    if (!volumeInfoByPath.ContainsKey(key))
                    {
                        var smbVol = new VolumeInfoClass()
                        {
                            IsUNC = true
                        };
                        smbVol.AddVolumeMountPoint(key);
                        smbVol.Filesystem = STR_SMB;
                        volumeInfoByPath.Add(key, smbVol);
                    }
                }
                return key;
            }

            // Keys in the path table end in a backslash and the walk below trims from the last
            // backslash, so the working value is kept in backslash form and uppercase.
            string dlid = dirFilePath.ToUpper();
            string diridx;

            // if it is not a directory, get its directory then.
            if ((File.GetAttributes(fsPath) & FileAttributes.Directory) != FileAttributes.Directory)
            {
                // For a file the walk starts at its folder, turned back into backslash form since
                // GetDirectoryName returns the local separator.
                dlid = Path.GetDirectoryName(fsPath).Replace(Path.DirectorySeparatorChar, '\\').ToUpper();
            }

            // start from file directory, compare with mount point.
            // and move one level up for the next round until find a match.
            while (true)
            {
                // Example: for C:\Data\a.txt the walk tries "C:\DATA\" and then "C:\"; the first
                // key found in the path table is returned, so a volume mounted at C:\Data wins
                // over the drive.
                diridx = string.Format(@"{0}\", dlid);
                lock (lockingObj)
                {
                    // contains the drive letter key
                    if (volumeInfoByPath.ContainsKey(diridx))
                    {
                        return diridx;
                    }
                }

                int idSplitter = dlid.LastIndexOf(@"\");
                // Reached once no backslash is left, meaning no mount point above the path is
                // known.
                if (idSplitter == -1)
                {
                    return "";
                }

                dlid = dlid.Substring(0, idSplitter);
            }
        }

        public DiskInfoClass GetDiskBySerialNumber(string serialNumber)
        {
            lock (lockingObj)
            {
                // Searches every volume's disk list and returns the first case-insensitive serial
                // match; a disk spanning several volumes is found through whichever volume comes
                // first.
                foreach (VolumeInfoClass volumeInfo in volumeInfoByName.Values)
                {
                    foreach (DiskInfoClass diskInfo in volumeInfo.VolumeDisks)
                    {
                        if (string.Compare(diskInfo.DiskSerialNumber, serialNumber, true) == 0)
                        {
                            return diskInfo;
                        }
                    }
                }
            }
            return null;
        }

        private void GetAllVolumesInfo()
        {
            // New tables are filled off-lock and only copied into the live ones at the end, so a
            // failure part-way leaves the previous table in place.
            Dictionary<string, VolumeInfoClass> tmpVolumeByVolID = new Dictionary<string, VolumeInfoClass>(new PathComparer());
            Dictionary<string, VolumeInfoClass> tmpVolumeByPath = new Dictionary<string, VolumeInfoClass>(new PathComparer());
            try
            {
                Stopwatch totalSw = new Stopwatch();
                totalSw.Start();
                Stopwatch sw = new Stopwatch();

                VolumeUtil volumeUtil = new VolumeUtil();
                List<ShadowInfoClass> cpList;
                Dictionary<uint, DiskInfoClass> diskInforByExtent = new Dictionary<uint, DiskInfoClass>();
                Dictionary<string, ClusterSharedVolumeInfo> csvList = new Dictionary<string, ClusterSharedVolumeInfo>();
                Dictionary<string, double> timings = new Dictionary<string, double>();


                sw.Reset();
                sw.Start();
                // Disks, shadow copies and cluster shared volumes are gathered before the volume
                // list because the per-volume loop joins against all three; each step's elapsed
                // seconds is kept for the timing log line.
                diskInforByExtent = volumeUtilProvider.GetDiskInfo(volumeUtil);
                sw.Stop();
                timings["GetDiskInfo"] = sw.Elapsed.TotalSeconds;

                sw.Reset();
                sw.Start();
                cpList = volumeUtilProvider.GatherShadowCopyInfo();
                sw.Stop();
                timings["GatherShadowCopyInfo"] = sw.Elapsed.TotalSeconds;

                sw.Reset();
                sw.Start();
                GatherClusterSharedVolumes(csvList);
                sw.Stop();
                timings["GatherClusterSharedVolumes"] = sw.Elapsed.TotalSeconds;

                sw.Reset();
                sw.Start();
                List<VolumeInfoClass> volumeList = volumeUtilProvider.GatherVolumeInfo();
                sw.Stop();
                timings["GatherVolumeInfo"] = sw.Elapsed.TotalSeconds;

                sw.Reset();
                sw.Start();
                foreach (VolumeInfoClass volumeInfo in volumeList)
                {
                    try
                    {
                        // check if it is a shadow volume
                        foreach (ShadowInfoClass cp in cpList)
                        {
                            // A volume counts as an exposed shadow copy when a locally exposed
                            // copy's device object equals its device id, ignoring case and
                            // trailing backslashes.
                            if (cp.ExposedLocally && cp.DeviceObject != null && volumeInfo.VolumeDeviceID != null
                                && string.Compare(cp.DeviceObject.TrimEnd(new char[] { '\\' }),
                                                  volumeInfo.VolumeDeviceID.TrimEnd(new char[] { '\\' }), true) == 0)
                            {
                                volumeInfo.IsExposedShadow = true;
                                break;
                            }
                        }

                        Logger.WriteLog("Found volume info : device id [{0}], volume mount [{1}], label [{2}], is exposed shadow [{3}]",
                                                                            volumeInfo.VolumeDeviceID,
                                                                            volumeInfo.GetJoinedMountPointString(),
                                                                            volumeInfo.VolumeLabel,
                                                                            volumeInfo.IsExposedShadow);

                        // Check if CSV and update mount from GUID to actual mount point
                        if (volumeInfo.VolumeMountPoints.Count == 1 &&
                            volumeInfo.VolumeDeviceID == volumeInfo.VolumeMountPoints[0] &&
                            csvList.ContainsKey(volumeInfo.VolumeDeviceID))
                        {
                            ClusterSharedVolumeInfo cluster = csvList[volumeInfo.VolumeDeviceID];
                            volumeInfo.IsCsvVolume = true;
                            volumeInfo.IsCsvLocallyOwned = false;
                            // An empty owner or one equal to this machine's name counts as locally
                            // owned; the same rule is applied again further down.
                            if (string.IsNullOrEmpty(cluster.Owner) ||
                                string.Compare(cluster.Owner, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                // Local owner
                                volumeInfo.IsCsvLocallyOwned = true;
                            }
                            Logger.WriteLog("Changing {0} to {1}", volumeInfo.VolumeDeviceID, csvList[volumeInfo.VolumeDeviceID].VolumeFullPath);
                            // The volume's only mount point was its device id, so the cluster's
                            // full path replaces it; removing the entry from csvList leaves only
                            // the cluster volumes that no local volume matched.
                            volumeInfo.ReplaceVolumeMountPoint(volumeInfo.VolumeDeviceID, csvList[volumeInfo.VolumeDeviceID].VolumeFullPath);
                            csvList.Remove(volumeInfo.VolumeDeviceID);
                        }

                        // Add disk information
                        foreach (uint extent in volumeUtil.GetVolumeExtents(volumeInfo.VolumeDeviceID))
                        {
                            // Extents with no matching disk entry are skipped, so a volume can end
                            // up with an empty disk list.
                            if (diskInforByExtent.ContainsKey(extent))
                            {
                                volumeInfo.VolumeDisks.Add(diskInforByExtent[extent]);
                            }
                        }

                        // Update mount point tables
                        tmpVolumeByVolID[volumeInfo.VolumeDeviceID] = volumeInfo;
                        // A later volume with the same device id or mount point overwrites the
                        // earlier one in the temporary tables.
                        foreach (string mountPoint in volumeInfo.VolumeMountPoints)
                        {
                            tmpVolumeByPath[mountPoint] = volumeInfo;
                        }
                    }
                    catch (Exception e)
                    {
                        // A volume that throws is logged, and if the throw came before the table
                        // step it is left out of this refresh.
                        Logger.WriteLog("Get volumes error: {0}", e.ToString());
                    }
                }
                sw.Stop();
                timings["foreach-volumeList"] = sw.Elapsed.TotalSeconds;

                // Cluster shared volumes still in csvList are handed to the provider, which
                // receives the temporary tables and the disk map.
                if (csvList.Count > 0)
                {
                    sw.Reset();
                    sw.Start();
                    volumeUtilProvider.GetCsvVolumeInfo(csvList, diskInforByExtent, tmpVolumeByVolID, tmpVolumeByPath);
                    sw.Stop();
                    timings["GetCsvVolumeInfo"] = sw.Elapsed.TotalSeconds;
                }

                // Remaining cluster entries whose key matches a device id already in the temporary
                // table get the same CSV flags and owner rule as in the main loop.
                foreach (var item in csvList)
                {
                    ClusterSharedVolumeInfo cluster = item.Value;
                    // Note, at this point the key is volume mount always since we have updated it
                    if (tmpVolumeByVolID.ContainsKey(item.Key))
                    {
                        VolumeInfoClass volume = tmpVolumeByVolID[item.Key];
                        volume.IsCsvVolume = true;
                        volume.IsCsvLocallyOwned = false;
                        if (string.IsNullOrEmpty(cluster.Owner) ||
                            string.Compare(cluster.Owner, Environment.MachineName, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            // Local owner
                            volume.IsCsvLocallyOwned = true;
                        }
                    }
                }

                totalSw.Stop();
                // Clearing and refilling under the lock makes the new table visible to readers all
                // at once; entries added by UNC lookups since the last refresh are dropped here.
                lock (lockingObj)
                {
                    volumeInfoByName.Clear();
                    volumeInfoByPath.Clear();
                    // swap dictionaries to make changes available
                    foreach (var item in tmpVolumeByVolID)
                    {
                        volumeInfoByName[item.Key] = item.Value;
                    }
                    foreach (var item in tmpVolumeByPath)
                    {
                        volumeInfoByPath[item.Key] = item.Value;
                    }

                    // RefreshTime was stopped before the lock, so it covers discovery but not the
                    // publishing step.
                    LastRefresh = DateTime.Now;
                    RefreshTime = totalSw.Elapsed;
                }

                try
                {
                    // Produces one log line such as "TOTAL TIME = 1.234, GetDiskInfo = 0.500, ..."
                    // in seconds to three decimals; a failure while formatting is ignored so it
                    // can't undo the refresh.
                    List<string> tlist = new List<string>();
                    // Add a normalized value of the total time by its self
                    tlist.Add(string.Format("{0} = {1:0.000}", "TOTAL TIME", totalSw.Elapsed.TotalSeconds));
                    foreach (var item in timings)
                    {
                        tlist.Add(string.Format("{0} = {1:0.000}", item.Key, item.Value));
                    }
                    if (tlist.Count > 0)
                    {
                        Logger.WriteLog("Timings for GetAllVolumeInfo:  {0}", string.Join(", ", tlist.ToArray()));
                    }
                }
                catch
                {
                }
            }
            catch (Exception e)
            {
                // Anything thrown outside the per-volume loop is only logged; if that happens
                // before publishing, the previous table stays in place and LastRefresh is not
                // updated.
                Logger.WriteLog(e.ToString());
            }
        }

        /// <summary>
        /// Adds this node's cluster shared volumes to the caller's dictionary, keyed by volume GUID
        /// name; it returns without changes before Windows Server 2008 R2, when
        /// %SystemDrive%\ClusterStorage does not exist, or when the cluster check fails.
        /// </summary>
        public static void GatherClusterSharedVolumes(Dictionary<string, ClusterSharedVolumeInfo> csvList)
        {
            Version winVersion = Environment.OSVersion.Version;
            bool hit_bug = false;
            int count = 0;
            bool exists = false;

            if (!WindowsUtil.IsWindowsServer2008R2() && !WindowsUtil.IsWindows2012Up())
            {
                // Only supported on server 2008R2+ and above
                return;
            }

            // The DirectoryInfo.Exists property implemented in the .NET Framework 3.5 and greater is failing.
            // The issue is with the way DirectoryInfo.Exists is implemented and has nothing to do with the code
            // referencing it. Until this bug is fixed, we will get around it by implementing our own directory exists code.
            // [https://connect.microsoft.com/VisualStudio/feedback/details/788555/system-nullreferenceexception-when-directory-path-is-on-a-dfs-mount]
            do
            {
                try
                {
                    // Only a NullReferenceException is retried, after a one-second pause; count
                    // stops the loop after the second failure, so there are at most two attempts,
                    // and any other exception leaves exists false.
                    hit_bug = false;
                    exists = new System.IO.DirectoryInfo(string.Format(@"{0}\ClusterStorage",
                        Environment.GetEnvironmentVariable("SystemDrive"))).Exists;
                }
                catch (NullReferenceException)
                {
                    hit_bug = true;
                    count++;
                    Logger.WriteLog("Hit NullRef bug in DirectoryInfo.Exists, retrying {0}", count);
                    Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Caught unexpected exception: {0}", e);
                }
            } while (hit_bug && count <= 1);

            if (exists && ClusterApi.IsClustered(true))
            {
                var sharedVolumes = ClusterApi.GetClusterSharedVolumeInfo();
                if (sharedVolumes != null)
                {
                    // Entries with a null GUID name are skipped, and for a repeated GUID the first
                    // entry is kept, since the dictionary allows one entry per key.
                    foreach (var volume in sharedVolumes)
                    {
                        // each device can have multiple SMB paths and those are separately reported above so handle as needed
                        if (volume.VolumeGuidName != null && !csvList.ContainsKey(volume.VolumeGuidName))
                        {
                            csvList.Add(volume.VolumeGuidName, volume);
                        }
                    }
                }
            }
            else
            {
                Logger.WriteLog("No cluster shared volumes detected.");
            }
        }

        /// <summary>
        /// Counts entries in the name table, which includes SMB entries added by GetVolumeByName
        /// since the last refresh.
        /// </summary>
        public int VolumeCount
        {
            get
            {
                lock (lockingObj)
                {
                    return volumeInfoByName.Count;
                }
            }
        }

        /// <summary>
        /// Set only at the end of a refresh that got as far as publishing, in local time.
        /// </summary>
        public static DateTime LastRefresh { get; private set; }

        public static TimeSpan RefreshTime { get; private set; }
    }

    /// <summary>
    /// One shadow copy record from the Win32_ShadowCopy WMI class; GetAllVolumesInfo uses
    /// DeviceObject and ExposedLocally to flag volumes that are exposed shadow copies.
    /// </summary>
    [Serializable]
    public class ShadowInfoClass
    {
        private string shadowDevice = string.Empty;

        private string shadowVolume = string.Empty;

        private bool shadowExposed = false;

        public string DeviceObject
        {
            get { return shadowDevice; }
            set { shadowDevice = value; }
        }

        public string VolumeName
        {
            get { return shadowVolume; }
            set { shadowVolume = value; }
        }

        public bool ExposedLocally
        {
            get { return shadowExposed; }
            set { shadowExposed = value; }
        }
    }

    /// <summary>
    /// Serializable description of one volume; mount point changes take a lock on the object
    /// itself, and every stored mount point ends in exactly one backslash.
    /// </summary>
    [Serializable]
    public class VolumeInfoClass
    {
        private string volumeDevice = string.Empty;

        /// <summary>
        /// Setting this also adds the value to the mount point list; reading it returns the
        /// caption, which AddVolumeMountPoint sets to the first real mount path.
        /// </summary>
        [Obsolete("Use MountPoints instead", false)]
        public string VolumeMountPoint
        {
            get { return volumeCaption; }
            set { volumeCaption = value; AddVolumeMountPoint(value); }
        }

        private string volumeCaption = string.Empty;

        /// <summary>
        /// The fields marked as added in version 2 may be missing from older serialized data, and
        /// the OnDeserialized method below then fills in empty collections instead of leaving
        /// nulls.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        private List<string> mountPoints = new List<string>();

        /// <summary>
        /// Runs after deserialization so that mount point and attribute calls never meet a null
        /// collection from older data.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMountPoints(StreamingContext context)
        {
            if (mountPoints == null)
            {
                mountPoints = new List<string>();
            }
            if (attributes == null)
            {
                attributes = new HashSet<string>();
            }
        }

        /// <summary>
        /// Reading returns a read-only view of the live list; the protected setter replaces the
        /// list through AddVolumeMountPoint, so new values are trimmed, given a trailing backslash
        /// and checked for duplicates.
        /// </summary>
        public ReadOnlyCollection<string> VolumeMountPoints
        {
            get
            {
                lock (this)
                {
                    return mountPoints.AsReadOnly();
                }
            }
            protected set
            {
                lock (this)
                {
                    mountPoints.Clear();
                    AddVolumeMountPoints(value);
                }
            }
        }

        /// <summary>
        /// With includeDeviceId the device id is added, then the list is sorted and duplicates are
        /// removed by exact match; without it, any entry equal to the device id (ignoring case) is
        /// left out.
        /// </summary>
        public string[] GetVolumeMountPointArray(bool includeDeviceId = false)
        {
            lock (this)
            {
                if (includeDeviceId)
                {
                    var newlist = new List<string>(mountPoints){ VolumeDeviceID };
                    newlist.Sort();
                    return newlist.Distinct().ToArray();
                }
                return mountPoints.Where(mp => !string.Equals(mp, this.VolumeDeviceID, StringComparison.InvariantCultureIgnoreCase)).ToArray();
            }
        }

        /// <summary>
        /// Example: mount points "C:\" and "D:\Mnt\" give "C:\|D:\Mnt\".
        /// </summary>
        public string GetJoinedMountPointString(bool includeDeviceId = false)
        {
            return string.Join("|", this.GetVolumeMountPointArray(includeDeviceId));
        }

        /// <summary>
        /// Trims trailing backslashes and adds one, so "E:", "E:\" and "E:\\" all store as "E:\"; a
        /// duplicate (ignoring case) is ignored. A new real path removes a device-id entry from the
        /// list and becomes the caption if none is set, and the list is re-sorted only when
        /// something was added.
        /// </summary>
        public void AddVolumeMountPoint(string mount_point)
        {
            lock (this)
            {
                bool sorted = false;
                string mp = mount_point.TrimEnd(new char[] { '\\' });
                string mp_trailing_slash = string.Format(@"{0}\", mp);
                if (!MountPointContains(mp_trailing_slash))
                {
                    // Don't keep DeviceID as a mountpoint
                    mountPoints.Remove(this.VolumeDeviceID);
                    sorted = true;
                    mountPoints.Add(mp_trailing_slash);

                    // If we don't have a volumeCaption, set it to the first mounted path.
                    if (string.IsNullOrEmpty(volumeCaption) ||
                        string.Equals(volumeCaption, this.VolumeDeviceID, StringComparison.InvariantCultureIgnoreCase))
                    {
                        volumeCaption = mp_trailing_slash;
                    }
                }
                if (sorted) // Do not keep sorting each time we add a mount point
                {
                    mountPoints.Sort();
                }
            }
        }

        /// <summary>
        /// Case-insensitive exact match, so the caller must already have normalized the trailing
        /// backslash.
        /// </summary>
        private bool MountPointContains(string mount_point)
        {
            return mountPoints.Exists(
                delegate(string s)
                {
                    return string.Equals(s, mount_point, StringComparison.InvariantCultureIgnoreCase);
                });
        }

        public void AddVolumeMountPoints(IEnumerable<string> mount_points)
        {
            lock (this)
            {
                foreach (var mp in mount_points)
                {
                    AddVolumeMountPoint(mp);
                }
            }
        }

        /// <summary>
        /// Returns false and changes nothing when the old mount point isn't present; the new one is
        /// normalized and, if it is already present, not duplicated.
        /// </summary>
        public bool ReplaceVolumeMountPoint(string oldMountPoint, string newMountPoint)
        {
            lock (this)
            {
                if (MountPointContains(oldMountPoint))
                {
                    mountPoints.Remove(oldMountPoint);
                    AddVolumeMountPoint(newMountPoint);
                    return true;
                }
            }
            return false;
        }

        public string RelativePath { get; set; }

        public string VolumeDeviceID
        {
            get { return volumeDevice; }
            set { volumeDevice = value; }
        }

        public string VolumeLabel
        {
            get { return volumeLabel; }
            set { volumeLabel = value; }
        }

        public bool IsExposedShadow
        {
            get { return volumeExposedShadow; }
            set { volumeExposedShadow = value; }
        }

        public List<DiskInfoClass> VolumeDisks
        {
            get { return diskDevices; }
            set { diskDevices = value; }
        }

        public bool IsCsvVolume
        {
            get { return volumeClusterShared; }
            set { volumeClusterShared = value; }
        }

        /// <summary>
        /// Meaningful only when IsCsvVolume is true; set when the cluster owner is empty or equals
        /// this machine's name.
        /// </summary>
        public bool IsCsvLocallyOwned { get; set; }

        /// <summary>
        /// True for the SMB share entries created from UNC paths, which carry no disks.
        /// </summary>
        public bool IsUNC { get; set; }

        [OptionalField(VersionAdded = 2)]
        private string filesystem = string.Empty;

        public string Filesystem
        {
            get { return filesystem; }
            set { filesystem = value; }
        }

        [OptionalField(VersionAdded = 2)]
        private HashSet<string> attributes = new HashSet<string>();

        /// <summary>
        /// Returns a copy, so changes to the set afterwards don't show in it.
        /// </summary>
        public ReadOnlyCollection<string> Attributes
        {
            get { return new List<string>(attributes).AsReadOnly(); }
        }

        /// <summary>
        /// Backed by a HashSet, so adding an existing value does nothing; removing a missing one
        /// does nothing.
        /// </summary>
        public void AddVolumeAttribute(string value)
        {
            attributes.Add(value);
        }

        public void RemoveVolumeAttribute(string value)
        {
            attributes.Remove(value);
        }

        private string volumeLabel = string.Empty;

        private bool volumeExposedShadow = false;

        private List<DiskInfoClass> diskDevices = new List<DiskInfoClass>();

        private bool volumeClusterShared = false;
    }

    /// <summary>
    /// Serializable description of one disk; besides plain properties it parses a
    /// "key:value|key:value" definition string into a lookup table reached through the string
    /// indexer.
    /// </summary>
    [Serializable]
    public class DiskInfoClass
    {
        private string diskDevice = string.Empty;

        private string diskCaption = string.Empty;

        private string diskGuid = string.Empty;

        private uint diskNumber = 0;

        private uint diskDevType = 0;

        private uint diskPartititon = 0;

        private string diskProductID = string.Empty;

        private string diskVendorID = string.Empty;

        private string diskProductRev = string.Empty;

        private string diskSenseBuffer = string.Empty;

        private string diskSerialNumber = string.Empty;

        private string diskOperDefinition = string.Empty;

        private long diskSignature = 0;

        private PartitionStyleEnum diskPartitionStyle = PartitionStyleEnum.Unknown;

        /// <summary>
        /// Filled only from DiskOperDefinition and read only by the indexer, with the first value
        /// seen for each key kept.
        /// </summary>
        private Hashtable operDefin = new Hashtable();

        public static readonly string INFO_SSN = "SSN";

        public static readonly string INFO_VOL = "VOL";

        public static readonly string INFO_CID = "CID";

        public static readonly string INFO_MIP = "MIP";

        public static readonly string INFO_VOLNAME = "VolName";

        public static readonly string INFO_ETH0IP = "ETH0IP";

        public static readonly string INFO_SYSNAME = "SysName";

        public string DiskCaption
        {
            get
            {
                return diskCaption;
            }
            set
            {
                diskCaption = value;
            }
        }

        public string DiskDeviceID
        {
            get { return diskDevice; }
            set { diskDevice = value; }
        }

        public string DiskGuid
        {
            get { return diskGuid; }
            set { diskGuid = value; }
        }

        public long DiskSignature
        {
            get { return diskSignature; }
            set { diskSignature = value; }
        }

        public PartitionStyleEnum DiskPartitionStyle
        {
            get { return diskPartitionStyle; }
            set { diskPartitionStyle = value; }
        }

        public uint DiskNumber
        {
            get { return diskNumber; }
            set { diskNumber = value; }
        }

        public uint DiskPartition
        {
            get { return diskPartititon; }
            set { diskPartititon = value; }
        }

        public uint DistDevType
        {
            get { return diskDevType; }
            set { diskDevType = value; }
        }

        public string DiskProductID
        {
            get { return diskProductID; }
            set { diskProductID = value; }
        }

        public string DiskVendorID
        {
            get { return diskVendorID; }
            set { diskVendorID = value; }
        }

        public string DiskProductRev
        {
            get { return diskProductRev; }
            set { diskProductRev = value; }
        }

        public string DiskSenseBuffer
        {
            get { return diskSenseBuffer; }
            set { diskSenseBuffer = value; }
        }

        public string DiskSerialNumber
        {
            get { return diskSerialNumber; }
            set { diskSerialNumber = value; }
        }

        /// <summary>
        /// Each assignment parses the new string into the lookup table, but keys already present
        /// keep their earlier values.
        /// </summary>
        public string DiskOperDefinition
        {
            get { return diskOperDefinition; }
            set { diskOperDefinition = value; AddOperDefiniton(diskOperDefinition); }
        }

        /// <summary>
        /// A missing key returns an empty string, never null.
        /// </summary>
        public string this[string defName]
        {
            get
            {
                if (operDefin.ContainsKey(defName))
                {
                    return (string)operDefin[defName];
                }
                return "";
            }
        }

        /// <summary>
        /// Example: "SSN:123|VOL:abc" stores SSN -&gt; "123" and VOL -&gt; "abc"; a part without a
        /// colon is skipped, and a value with further colons keeps only the text up to the next
        /// colon.
        /// </summary>
        private void AddOperDefiniton(string operDefinition)
        {
            string[] listDef = operDefinition.Split(new char[] { '|' });
            try
            {
                foreach (string def in listDef)
                {
                    string[] kv = def.Split(new char[] { ':' });
                    if (kv.Length > 1)
                    {
                        if (!operDefin.ContainsKey(kv[0]))
                        {
                            // new char[1] holds a single '\0', so trailing null characters are
                            // trimmed from each value.
                            operDefin.Add(kv[0], (kv[1]).TrimEnd(new char[1]));
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Explicit numeric values, so the names map to fixed integers when stored or compared as
        /// numbers.
        /// </summary>
        public enum PartitionStyleEnum : int
        {
            Unknown = 0,
            MBR = 1,
            GPT = 2
        }
    }

    /// <summary>
    /// Equality and hashing for path keys: both sides get a trailing backslash and are compared
    /// ignoring case, so "c:" and "C:\" match and hash the same.
    /// </summary>
    internal class PathComparer : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            bool result = false;
            string left = this.appendSlash(x);
            string right = this.appendSlash(y);

            if(string.IsNullOrEmpty(left) != string.IsNullOrEmpty(right))
            {
                result = false;
            }

            if (string.Compare(left, right, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Null and empty both become an empty string; a path already ending in a backslash is
        /// returned unchanged.
        /// </summary>
        private string appendSlash(string path)
        {
            string result = path;

            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            if (!path.EndsWith(@"\"))
            {
                result += @"\";
            }
            return result;
        }

        /// <summary>
        /// Uppercases before adding the backslash so that strings differing only in case or in the
        /// trailing backslash give the same hash, as the dictionaries need.
        /// </summary>
        public int GetHashCode(string obj)
        {
            if (!(obj is string))
            {
                throw new ArgumentException("GetHashCode error: parameters must be of type string.");
            }

            if (obj == null || obj.ToString() == null)
            {
                return 0;
            }

            return this.appendSlash(obj.ToString().ToUpperInvariant()).GetHashCode();
        }
    }

    /// <summary>
    /// WMI helpers for volume providers: shadow copy listing, a disk query against another node,
    /// and building entries for cluster shared volumes that no local volume matched.
    /// </summary>
    internal static class VolumeUtilProviderCommon
    {
        /// <summary>
        /// Lists shadow copies through WMI; a failure is logged and whatever was collected before
        /// it is returned, so callers get an empty list rather than an exception.
        /// </summary>
        public static List<ShadowInfoClass> GatherShadowCopyInfo()
        {
            List<ShadowInfoClass> cpList = new List<ShadowInfoClass>();

            try
            {
                // query snapshot info
                using (ManagementObjectSearcher scInforSearcher =
                        new ManagementObjectSearcher("SELECT DeviceObject, ExposedLocally, VolumeName FROM Win32_ShadowCopy"))
                using (ManagementObjectCollection scInfos = scInforSearcher.Get())
                    foreach (ManagementObject scInfo in scInfos)
                        using (scInfo)
                        {
                            ShadowInfoClass cpInfor = new ShadowInfoClass();
                            cpInfor.DeviceObject = (string)scInfo["DeviceObject"]; //deviceId(\\?\Volume{d70dd00f-178c-11e1-a508-b34c490e4fb1}\) vs mountpoint(e:\)
                            cpInfor.VolumeName = (string)scInfo["VolumeName"]; //use device id as volume name here
                            // A missing ExposedLocally value counts as not exposed, so that copy
                            // never marks a volume as an exposed shadow.
                            cpInfor.ExposedLocally = scInfo["ExposedLocally"] != null ? (bool)scInfo["ExposedLocally"] : false;
                            Logger.WriteLogDebug("Found shadow info : device object [{0}], volume name [{1}], exposed localy [{2}]",
                                                                                cpInfor.DeviceObject,
                                                                                cpInfor.VolumeName,
                                                                                cpInfor.ExposedLocally);

                            cpList.Add(cpInfor);
                        }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Get shadows error: {0}", e.ToString());
            }
            return cpList;
        }

        /// <summary>
        /// Queries Win32_DiskDrive on the owner node for the disk with the given index; returns the
        /// last record found, or null when none matches, and lets WMI exceptions reach the caller,
        /// which retries.
        /// </summary>
        public static DiskInfoClass GetRemoteDiskInfo(string owner, uint diskNumber)
        {
            DiskInfoClass diskInfo = null;

            Logger.WriteLog("Querying {0} for disk {1}", owner, diskNumber);
            using (ManagementObjectSearcher disksInfoSearcher =
                new ManagementObjectSearcher(string.Format(@"\\{0}\root\cimv2", owner),
                    string.Format("SELECT DeviceID, Caption, SerialNumber FROM Win32_DiskDrive WHERE Index={0}", diskNumber)))
            using (ManagementObjectCollection disksInfo = disksInfoSearcher.Get())
                foreach (ManagementObject diskInfor in disksInfo)
                    using (diskInfor)
                    {
                        // Create a new disk info container for every discovered record
                        diskInfo = new DiskInfoClass();
                        diskInfo.DiskDeviceID = (diskInfor["DeviceID"] as string) ?? string.Empty;
                        diskInfo.DiskCaption = (diskInfor["Caption"] as string) ?? string.Empty;
                        diskInfo.DiskSerialNumber = (diskInfor["SerialNumber"] as string) ?? string.Empty;
                        // When the caption contains a particular product name, fixed product and
                        // vendor ids are filled in, since this query does not read them.
                        if (diskInfo.DiskCaption.Contains("Galnoren"))
                        {
                            diskInfo.DiskProductID = "Galnoren Vol";
                            diskInfo.DiskVendorID = "COMPELNT";
                        }
                    }
            return diskInfo;
        }

        /// <summary>
        /// Builds a new volume entry for each cluster shared volume in csvList and writes it into
        /// the caller's temporary tables, overwriting any entry with the same key; one volume's
        /// failure is logged without stopping the rest.
        /// </summary>
        public static void GetCsvVolumeInfo(Dictionary<string, ClusterSharedVolumeInfo> csvList, Dictionary<uint, DiskInfoClass> diskDevices,
            Dictionary<string, VolumeInfoClass> tmpVolumeInfoByName, Dictionary<string, VolumeInfoClass> tmpVolumeInfoByPath)
        {
            foreach (var cluster in csvList.Values)
            {
                try
                {
                    VolumeInfoClass volumeInfo = new VolumeInfoClass();
                    volumeInfo.VolumeDeviceID = cluster.VolumeGuidName;
                    volumeInfo.AddVolumeMountPoint(cluster.VolumeFullPath);
                    volumeInfo.VolumeLabel = cluster.VolumeLabel;
                    volumeInfo.IsExposedShadow = false;
                    volumeInfo.IsCsvVolume = true;

                    // A locally owned volume takes its disk from the local disk map by disk
                    // number; any other owner is asked over WMI.
                    if (string.IsNullOrEmpty(cluster.Owner) ||
                        cluster.Owner.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Local owner, find disk info
                        if (diskDevices.ContainsKey(cluster.DiskNumber))
                        {
                            volumeInfo.VolumeDisks.Add(diskDevices[cluster.DiskNumber]);
                        }
                    }
                    else
                    {
                        // query via remote node
                        // We need to loop and wait for remote disk info
                        DiskInfoClass diskInfo = null;
                        int count = 0;
                        // Up to three attempts, one second apart after errors; an access-denied
                        // error stops at once, and if nothing is found the volume is kept without
                        // a disk.
                        while (diskInfo == null && count++ < 3)
                        {
                            try
                            {
                                diskInfo = GetRemoteDiskInfo(cluster.Owner, cluster.DiskNumber);
                            }
                            catch (UnauthorizedAccessException e2)
                            {
                                Logger.WriteLog("Process does not have access to query remote disk information. {0}", e2.Message);
                                break;
                            }
                            catch (Exception e2)
                            {
                                Logger.WriteLog("Error getting remote disk information: {0}", e2.Message);
                                Thread.Sleep(1000);
                            }
                        }
                        if (diskInfo != null)
                        {
                            volumeInfo.VolumeDisks.Add(diskInfo);
                        }
                    }
                    // Keys are uppercased here, though the PathComparer on the tables already
                    // ignores case.
                    tmpVolumeInfoByName[volumeInfo.VolumeDeviceID.ToUpper()] = volumeInfo;
                    foreach (string path in volumeInfo.VolumeMountPoints)
                    {
                        tmpVolumeInfoByPath[path.ToUpper()] = volumeInfo;
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Get csv volumes error: {0}", e.ToString());
                }
            }
        }
    }
}

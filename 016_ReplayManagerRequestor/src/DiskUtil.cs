/*
 * Changes volume state for restored snapshot volumes: it sets or clears the hidden attribute,
 * clears read-only state, resets snapshot info on the underlying disks and renames the backing
 * storage volume. DiskUtil picks one of two nested implementations when it is constructed and
 * forwards every IDiskUtil call to it. On Windows 2012 and later that is a WMI-based one built on
 * Volume, Partition and Disk wrappers; on older systems it walks the VDS COM interfaces. Both
 * inherit DiskUtilBase, which holds two callbacks set through SetCallBacks: a report logger and a
 * lookup from mount point to unique volume name. SetCallBacks should run before
 * ClearVolumeSnapshotFlags. Within one ClearVolumeSnapshotFlags call, a shared list of SSN|VOL
 * keys ensures each storage volume is renamed at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using Galnoren.Common.Logging;
using MsStorLib;
using MsStorLib.SMAPI;
using MsStorLib.VDS;
using MsStorLib.VDS.Interfaces;
using MsStorLib.VDS.Structures;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using ReplayManagerLib.Communication;

namespace ReplayManagerRequestor
{
    /// <summary>
    /// Class enabling setting/configuring hidden flag on volumes.
    /// </summary>
    internal class DiskUtil : IDiskUtil
    {
        #region Member Variables
        /// <summary>
        /// Implementation chosen once in the constructor. All three public members delegate to it,
        /// so callbacks set through SetCallBacks land on this instance.
        /// </summary>
        readonly IDiskUtil _idu;
        #endregion

        #region Constructor
        /// <summary>
        /// Uses the class pointed to by IDiskUtil to handle the changing of hidden flags.
        /// </summary>
        public DiskUtil()
        {
            // WindowsUtil.IsWindows2012Up selects the WMI-based DiskUtilSmapi; otherwise
            // DiskUtilVds drives the VDS COM objects. The choice is fixed for the lifetime of this
            // object.
            if (WindowsUtil.IsWindows2012Up())
            {
                _idu = new DiskUtilSmapi();
            }
            else
            {
                _idu = new DiskUtilVds();
            }
        }
        #endregion

        #region IDiskUtil Members

        /// <summary>
        /// Pure delegation. The meaning of the returned success flag and of requiredChange comes
        /// from the chosen implementation; DiskUtilSmapi.SetHiddenFlag spells out its rules below.
        /// </summary>
        public bool SetHiddenFlag(string volumeDeviceName, bool setHidden, out bool requiredChange)
        {
            return _idu.SetHiddenFlag(volumeDeviceName, setHidden, out requiredChange);
        }

        /// <summary>
        /// Returns whatever subset of uniqueVolumes the chosen implementation reports as processed;
        /// the two implementations count differently, as described at each.
        /// </summary>
        public List<string> ClearVolumeSnapshotFlags(RestorePoint restorePoint, List<string> uniqueVolumes)
        {
            return _idu.ClearVolumeSnapshotFlags(restorePoint, uniqueVolumes);
        }

        /// <summary>
        /// Must run before ClearVolumeSnapshotFlags for reports to reach the caller and for the VDS
        /// path to resolve any volume name at all.
        /// </summary>
        public void SetCallBacks(ReportLogDelegate reportLog, Func<string, string> getUniqueVolumeNameForMountPoint)
        {
            _idu.SetCallBacks(reportLog, getUniqueVolumeNameForMountPoint);
        }
        #endregion

        #region DiskUtilBase class
        /// <summary>
        /// Shared state and reporting helpers for both implementations; subclasses supply only
        /// SetHiddenFlag and ClearVolumeSnapshotFlags.
        /// </summary>
        protected abstract class DiskUtilBase : IDiskUtil
        {
            #region Member Variables
            /// <summary>
            /// Null until SetCallBacks runs, in which case ReportLog falls back to Logger.
            /// </summary>
            ReportLogDelegate _reportMethod;
            /// <summary>
            /// Null until SetCallBacks runs, in which case GetUniqueVolumeNameForMountPoint returns
            /// null for every input.
            /// </summary>
            Func<string, string> _getUniqueVolumeNameForMountPoint;
            /// <summary>
            /// Timestamp pattern for the rename text, giving names such as 'Exposed - [yyyy/MM/dd
            /// HH:mm:ss]' with the current local time filled in.
            /// </summary>
            protected const string DateFormat = "yyyy/MM/dd HH:mm:ss";
            #endregion

            #region Base class implemented IDiskUtil methods
            public abstract bool SetHiddenFlag(string volumeDeviceName, bool setHidden, out bool requiredChange);
            public abstract List<string> ClearVolumeSnapshotFlags(RestorePoint restorePoint, List<string> uniqueVolumes);
            #endregion

            #region Protected Helper methods
            /// <summary>
            /// Hands the unformatted string and its arguments to the callback together with both
            /// context objects. Without a callback, the message is formatted here and written to
            /// Logger with a prefix, and backupSet and restorePoint are dropped.
            /// </summary>
            protected void ReportLog(BackupSet backupSet, RestorePoint restorePoint, string reportString, params object[] args)
            {
                if (_reportMethod == null)
                {
                    Logger.WriteLog("Report Method is Null! -- {0}", string.Format(reportString, args));
                    return;
                }

                _reportMethod(backupSet, restorePoint, reportString, args);
            }

            /// <summary>
            /// Convenience overloads that fill the missing context argument with null before
            /// calling the full ReportLog.
            /// </summary>
            protected void ReportLog(RestorePoint restorePoint, string reportString, params object[] args)
            {
                ReportLog(null, restorePoint, reportString, args);
            }

            protected void ReportLog(BackupSet backupSet, string reportString, params object[] args)
            {
                ReportLog(backupSet, null, reportString, args);
            }

            /// <summary>
            /// Returns null when no lookup callback is set. The VDS ClearVolumeSnapshotFlags treats
            /// null as a failed lookup and skips the volume, so it then returns an empty list.
            /// </summary>
            protected string GetUniqueVolumeNameForMountPoint(string mountPoint)
            {
                return _getUniqueVolumeNameForMountPoint == null ? null : _getUniqueVolumeNameForMountPoint.Invoke(mountPoint);
            }
            #endregion

            /// <summary>
            /// Replaces both callbacks at once; passing null for either restores the fallback
            /// behaviour described above.
            /// </summary>
            public void SetCallBacks(ReportLogDelegate log, Func<string, string> getUniqueVolumeNameForMountPoint)
            {
                _reportMethod = log;
                _getUniqueVolumeNameForMountPoint = getUniqueVolumeNameForMountPoint;
            }
        }
        #endregion

        #region DiskUtilVds Class
        /// <summary>
        /// Pre-2012 implementation that walks VDS providers, packs and volumes through COM
        /// interfaces.
        /// </summary>
        class DiskUtilVds : DiskUtilBase, IDiskUtil
        {
            #region Member Variables
            /// <summary>
            /// Created with the object and used only by SetHiddenFlag here.
            /// </summary>
            private readonly VdsUtil _vdsUtil = VdsUtil.NewVdsUtil();
            #endregion

            #region IDiskUtil Members

            public override bool SetHiddenFlag(string volumeDeviceName, bool setHidden, out bool requiredChange)
            {
                return _vdsUtil.SetHiddenFlag(volumeDeviceName, setHidden, out requiredChange);
            }

            /// <summary>
            /// Walks every software provider, its packs and their volumes. For each non-hidden
            /// volume whose unique name equals an entry of uniqueVolumes, it clears the read-only
            /// flag, dismounts and remounts the volume, resets snapshot info on its disks and
            /// renames its storage volume. A volume is returned only after the clear, dismount and
            /// mount calls all succeed; ClearSnapshotInfo and RenameVolume log their own failures
            /// and do not affect the result.
            /// </summary>
            public override List<string> ClearVolumeSnapshotFlags(RestorePoint restorePoint, List<string> uniqueVolumes)
            {
                List<string> returnVolumes = new List<string>();

                List<SystemInfo> regSystems = XmlConfig.EnumerateSystems();
                // Shared by every matched volume in this call, so RenameVolume can skip an SSN|VOL
                // pair it has already renamed.
                List<string> renamedVolumeOperDefs = new List<string>();

                //Enumerate all of the volumes (through VDS) looking for the requested unique volumes
                IVdsService pService = VdsUtil.NewVdsUtil().GetVdsService;
                IEnumVdsObject pEnumObj;
                // Only software providers are queried. If that query fails, the empty list is
                // returned at once; later pack or volume query failures are only reported, and
                // that branch is skipped.
                uint vdsResult = pService.QueryProviders((int)VDS_QUERY_PROVIDER_FLAG.VDS_QUERY_SOFTWARE_PROVIDERS, out pEnumObj);
                if (vdsResult != (uint)VDS_E.VDS_S_OK)
                {
                    ReportLog(restorePoint, "BreakSnapshotSet failed to query VDS providers, {0}.", VssVdsErrorCode.GetErrorString(vdsResult));
                    return returnVolumes;
                }

                foreach (IVdsSwProvider pSwProv in VdsUtil.GetVdsEnumObjects<IVdsSwProvider>(pEnumObj))
                {
                    IEnumVdsObject pEnumPack;
                    vdsResult = pSwProv.QueryPacks(out pEnumPack);
                    if (vdsResult != (uint)VDS_E.VDS_S_OK)
                    {
                        ReportLog(restorePoint, "BreakSnapshotSet failed to query VDS packs, {0}.", VssVdsErrorCode.GetErrorString(vdsResult));
                    }
                    else
                    {
                        foreach (IVdsPack pVdsPack in VdsUtil.GetVdsEnumObjects<IVdsPack>(pEnumPack))
                        {
                            IEnumVdsObject pEnumVolume;
                            vdsResult = pVdsPack.QueryVolumes(out pEnumVolume);
                            if (vdsResult != (uint)VDS_E.VDS_S_OK)
                            {
                                ReportLog(restorePoint, "BreakSnapshotSet failed to query VDS volumes, {0}.", VssVdsErrorCode.GetErrorString(vdsResult));
                            }
                            else
                            {
                                foreach (IVdsVolume pVdsVolume in VdsUtil.GetVdsEnumObjects<IVdsVolume>(pEnumVolume))
                                {
                                    VDS_VOLUME_PROP pVolumeProperties = new VDS_VOLUME_PROP();
                                    vdsResult = pVdsVolume.GetProperties(out pVolumeProperties);
                                    // VDS_S_PROPERTIES_INCOMPLETE is accepted, so the volume is
                                    // still processed with whatever properties came back. Any
                                    // other result skips the volume without a report.
                                    if (vdsResult == (uint)VDS_E.VDS_S_OK || vdsResult == (uint)VdsErrors.VDS_S_PROPERTIES_INCOMPLETE)
                                    {
                                        //We don't want to get any hidden, which is system only volumes.
                                        //VDS_VF_HIDDEN flag means the volume will not appear to users or applications.
                                        if (((ulong)pVolumeProperties.ulFlags & (ulong)VDS_VOLUME_FLAG.VDS_VF_HIDDEN) == (ulong)VDS_VOLUME_FLAG.VDS_VF_HIDDEN)
                                        {
                                            ReportLog(restorePoint, "\tVDS skipping hidden volume [{0}]", pVolumeProperties.pwszName);
                                            continue;
                                        }

                                        bool volumeFound = false;
                                        // The VDS name is mapped through the caller's callback
                                        // into the same form as uniqueVolumes. The loop below then
                                        // does an exact, case-sensitive string comparison; a null
                                        // or empty mapping skips the volume.
                                        string uniqueMountPoint = GetUniqueVolumeNameForMountPoint(pVolumeProperties.pwszName);
                                        if (string.IsNullOrEmpty(uniqueMountPoint))
                                        {
                                            ReportLog(restorePoint, "\tVDS failed to get unique volume name for volume [{0}]", pVolumeProperties.pwszName);
                                            continue;
                                        }
                                        foreach (string uniqueVolume in uniqueVolumes)
                                        {
                                            if (uniqueMountPoint == uniqueVolume)
                                            {
                                                volumeFound = true;
                                                break;
                                            }
                                        }

                                        if (volumeFound)
                                        {
                                            ReportLog(restorePoint, "BreakSnapshotSet clearing read only state for volume [{0}]", uniqueMountPoint);
                                            // Clear, dismount and mount run in this order, and
                                            // each runs only if the step before returned VDS_S_OK.
                                            // A failure is reported and leaves the volume out of
                                            // the result.
                                            vdsResult = pVdsVolume.ClearFlags((uint)VDS_VOLUME_FLAG.VDS_VF_READONLY);
                                            if (vdsResult != (uint)VDS_E.VDS_S_OK)
                                            {
                                                ReportLog(restorePoint, "BreakSnapshotSet failed to clear volume [{0}] readonly flag, {1}.", uniqueMountPoint, VssVdsErrorCode.GetErrorString(vdsResult));
                                            }
                                            else
                                            {
                                                IVdsVolumeMF pVolumeMF = (IVdsVolumeMF)pVdsVolume;
                                                // The same COM object is cast to IVdsVolumeMF for
                                                // Dismount(true, false) and the following Mount.
                                                vdsResult = pVolumeMF.Dismount(true, false);
                                                if (vdsResult != (uint)VDS_E.VDS_S_OK)
                                                {
                                                    ReportLog(restorePoint, "BreakSnapshotSet failed to dismount volume [{0}], {1}.", uniqueMountPoint, VssVdsErrorCode.GetErrorString(vdsResult));
                                                }
                                                else
                                                {
                                                    vdsResult = pVolumeMF.Mount();
                                                    if (vdsResult != (uint)VDS_E.VDS_S_OK)
                                                    {
                                                        ReportLog(restorePoint, "BreakSnapshotSet failed to mount volume [{0}], {1}.", uniqueMountPoint, VssVdsErrorCode.GetErrorString(vdsResult));
                                                    }
                                                    else
                                                    {
                                                        // Runs only after the remount succeeds. Neither this
                                                        // call nor RenameVolume changes whether the volume
                                                        // is added below.
                                                        ClearSnapshotInfo(restorePoint, pVdsVolume, pService);
                                                        RenameVolume(pVolumeProperties, pVolumeMF, renamedVolumeOperDefs, regSystems);

                                                        returnVolumes.Add(uniqueMountPoint);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return returnVolumes;
            }

            /// <summary>
            /// Rename a volume with the new standard. Exposed - (first sasPath) [exposureDateTime]
            /// </summary>
            void RenameVolume(VDS_VOLUME_PROP volProp, IVdsVolumeMF pVolumeMF, List<string> renamedVolumeOperDefs, List<SystemInfo> regSystems)
            {
                // The oper definition is a '|' separated list of key:value segments. For example,
                // 'SSN:101|VOL:7' yields SSN 101, VOL 7 and the dedup key '101|7'. Segments that
                // do not split into exactly two parts on ':' are ignored. A missing SSN or VOL
                // key, a repeated key or any other exception is logged by the catch below, and the
                // volume keeps its name.
                try
                {
                    string operDef = new VolumeUtil().GetDeviceOperDefinition(volProp.pwszName);
                    string[] splitSSNVOL = operDef.Split('|');
                    // The test is on the raw string length, so strings shorter than six characters
                    // skip renaming without a log entry.
                    if (operDef.Length >= 6)
                    {
                        Dictionary<string, string> ssnVol = new Dictionary<string, string>(splitSSNVOL.Length);
                        foreach (string s in splitSSNVOL)
                        {
                            string[] decodeString = s.Split(':');
                            if (decodeString.Length == 2)
                            {
                                ssnVol.Add(decodeString[0], decodeString[1]);
                            }
                        }

                        string ssnvolOperDef = $"{ssnVol["SSN"]}|{ssnVol["VOL"]}";
                        // Ensures each SSN|VOL pair is renamed at most once per
                        // ClearVolumeSnapshotFlags call.
                        if (!renamedVolumeOperDefs.Contains(ssnvolOperDef))
                        {
                            //Build default volume name, reset it later if
                            // we get anything with QueryAccessPaths
                            string volumeName = $"Exposed - [{DateTime.Now.ToString(DateFormat)}]";

                            // get access paths
                            int numPaths = 0;
                            IntPtr paths;
                            // QueryAccessPaths yields a pointer to an array of string pointers,
                            // and only the first entry is read. The default name stays when the
                            // call fails, returns no paths, or the first path is empty. A first
                            // path 'E:\' gives 'Exposed - (E:\) [yyyy/MM/dd HH:mm:ss]'.
                            if (pVolumeMF.QueryAccessPaths(out paths, ref numPaths) == (uint)VDS_E.VDS_S_OK && numPaths > 0)
                            {
                                //At least one, use the first path
                                string firstPath = Marshal.PtrToStringUni(Marshal.ReadIntPtr(paths));
                                if (!string.IsNullOrEmpty(firstPath))
                                {
                                    volumeName = $"Exposed - ({firstPath}) [{DateTime.Now.ToString(DateFormat)}]";
                                    Logger.WriteLog("Using volume name {0}", volumeName);
                                }
                            }

                            // Attempt to set the volume's name
                            StorageCenterAPI.StorageCenter sc = ConnectionHandler.Connect(ssnVol["SSN"]);
                            // A failed connection leaves the pair out of renamedVolumeOperDefs, so
                            // a later volume with the same pair tries again.
                            if (sc != null)
                            {
                                uint volId;
                                // A VOL value that is not an unsigned integer skips the rename,
                                // but the pair is still recorded as done below.
                                if (uint.TryParse(ssnVol["VOL"], out volId))
                                {
                                    StorageCenterAPI.Volume.VolumeObject vol = StorageCenterAPI.Volume.VolumeObject.Get(sc, volId);
                                    vol.Name = volumeName;
                                    Logger.WriteLog("Result of modifying volume is {0}", vol.ModifyObject(sc));
                                }

                                renamedVolumeOperDefs.Add(ssnvolOperDef);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Error renaming volume: {0}", e);
                }
            }

            /// <summary>
            /// For each plex of the volume, reads its disk extents, resolves each extent's diskId
            /// to an IVdsDisk and resets snapshot info on that disk through its device name.
            /// Failures are logged per extent or per plex and the loop moves on; only a failed
            /// QueryPlexes is sent through ReportLog.
            /// </summary>
            void ClearSnapshotInfo(RestorePoint restorePoint, IVdsVolume pVolume, IVdsService pVdsService)
            {
                IEnumVdsObject pEnumPlex;
                uint vdsResult = pVolume.QueryPlexes(out pEnumPlex);
                if (vdsResult != (uint)VDS_E.VDS_S_OK)
                {
                    ReportLog(restorePoint, "Error getting volume plexes to clear snapshot structure on disk. {0}", VssVdsErrorCode.GetErrorString(vdsResult));
                    return;
                }

                // Stride for the extent array: entry x starts extentSize * x bytes after
                // ppExtents, so entry 2 of a 3-entry array starts at 2 * extentSize.
                int extentSize = Marshal.SizeOf(typeof(VDS_DISK_EXTENT));
                foreach (IVdsVolumePlex pPlex in VdsUtil.GetVdsEnumObjects<IVdsVolumePlex>(pEnumPlex))
                {
                    // Starts with room for three extents and an extentCount of 3; QueryExtents
                    // receives both by reference. If the call fails, the buffer is freed and the
                    // plex skipped.
                    IntPtr ppExtents = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(VDS_DISK_EXTENT)) * 3);
                    int extentCount = 3;
                    vdsResult = pPlex.QueryExtents(ref ppExtents, ref extentCount);
                    if (vdsResult != (int)VDS_E.VDS_S_OK)
                    {
                        Marshal.FreeCoTaskMem(ppExtents);
                        continue;
                    }
                    try
                    {
                        // extentCount, as left by QueryExtents, bounds the loop. A disk that backs
                        // several extents has ResetSnapshotInfo called once per extent.
                        for (int x = 0; x < extentCount; x++)
                        {
                            //http://msdn.microsoft.com/en-us/library/windows/desktop/hh448246(v=vs.85).aspx
                            //Most applications will just need to read 3 extents to get the underlying disks
                            int incx = extentSize * x;
                            VDS_DISK_EXTENT diskExtent = (VDS_DISK_EXTENT)Marshal.PtrToStructure(ppExtents + incx, typeof(VDS_DISK_EXTENT));
                            object queryResultAsObject;
                            vdsResult = pVdsService.GetObject(diskExtent.diskId, VDS_OBJECT_TYPE.VDS_OT_DISK, out queryResultAsObject);
                            if (vdsResult != (uint)VDS_E.VDS_S_OK)
                            {
                                Logger.WriteLog("Error getting disk object for disk {0}", diskExtent.diskId);
                                continue;
                            }

                            // GetObject returns a plain object; anything that is not an IVdsDisk
                            // is skipped without logging.
                            IVdsDisk pVdsDisk = queryResultAsObject as IVdsDisk;
                            if (pVdsDisk == null)
                            {
                                continue;
                            }

                            VDS_DISK_PROP prop;
                            vdsResult = pVdsDisk.GetProperties(out prop);
                            if (vdsResult != (uint)VDS_E.VDS_S_OK)
                            {
                                Logger.WriteLog("Error getting disk properties for disk {0}", diskExtent.diskId);
                                continue;
                            }
                            // pwszName from the disk properties is the device path handed to
                            // VolumeUtil.ResetSnapshotInfo. Its boolean result only chooses which
                            // message is logged.
                            if (VolumeUtil.ResetSnapshotInfo(prop.pwszName))
                            {
                                Logger.WriteLog("Snapshot info cleared on disk {0}.", prop.pwszName);
                            }
                            else
                            {
                                Logger.WriteLog("Error clearing snapshot info from disk {0}.", prop.pwszName);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLog("Error clearing snapshot info: {0}", e);
                    }
                    // Freed after the extents are read, including when the loop above threw and
                    // the catch logged it.
                    Marshal.FreeCoTaskMem(ppExtents);
                }
            }
            #endregion
        }
        #endregion

        #region DiskUtilSmapi Class
        /// <summary>
        /// Implementation for Windows 2012 and later, built on the Volume, Partition and Disk
        /// wrappers over WMI management objects.
        /// </summary>
        class DiskUtilSmapi : DiskUtilBase, IDiskUtil
        {
            #region Helper Methods
            /// <summary>
            /// Normalises the name to exactly one trailing backslash: '\\?\Volume{g}' and
            /// '\\?\Volume{g}\\' both become '\\?\Volume{g}\'.
            /// </summary>
            static string FixDeviceName(string deviceName)
            {
                return $@"{deviceName.TrimEnd('\\')}\";
            }
            #endregion

            #region IDiskUtil Members

            /// <summary>
            /// Finds the volume by ObjectId and changes the hidden attribute on its related
            /// partition. Returns false when zero or several volumes match, when no partition is
            /// related, or when SetAttributes fails. Returns true when the attribute already
            /// matched or was set. requiredChange is true only when the current value differed from
            /// setHidden, and it stays true even if setting it then failed.
            /// </summary>
            public override bool SetHiddenFlag(string volumeDeviceName, bool setHidden, out bool requiredChange)
            {
                Logger.WriteLogDebug("Entering Method");
                // Backslashes are doubled to escape them inside the WQL string literal, so
                // '\\?\Volume{g}\' is queried as '\\\\?\\Volume{g}\\'.
                Volume.VolumeCollection volumes = Volume.GetInstances($"ObjectId='{FixDeviceName(volumeDeviceName).Replace(@"\", @"\\")}'");
                if (volumes == null)
                {
                    Logger.WriteLog("Couldn't locate the volume [{0}] - null", volumeDeviceName);
                    requiredChange = false;
                    return false;
                }

                // The collection is copied into a list so its count can be checked; exactly one
                // match is required to continue.
                List<Volume> volsFound = new List<Volume>();
                foreach (Volume vol in volumes)
                {
                    volsFound.Add(vol);
                }

                if (volsFound.Count == 0)
                {
                    Logger.WriteLog("Couldn't locate the volume [{0}]", volumeDeviceName);
                    requiredChange = false;
                    return false;
                }

                if (volsFound.Count == 1)
                {
                    Logger.WriteLogDebug("Getting Related Partition [{0}]", volumeDeviceName);
                    List<Partition> returnParts = new List<Partition>();
                    // Wraps each related MSFT_Partition object; only the first wrapper is ever
                    // checked or changed.
                    using (ManagementObjectCollection relatedParts = ((ManagementObject)volsFound[0].LateBoundObject).GetRelated("MSFT_Partition"))
                    {
                        foreach (ManagementBaseObject obj in relatedParts)
                            returnParts.Add(new Partition(obj));
                    }

                    if (returnParts.Count == 0)
                    {
                        Logger.WriteLog("Couldn't locate the related partition [{0}]", volumeDeviceName);
                        requiredChange = false;
                        return false;
                    }

                    if (returnParts.Count > 1)
                    {
                        Logger.WriteLog("Found multiple ({0}) related partitions [{1}].  Will only set first one", returnParts.Count, volumeDeviceName);
                    }

                    if (returnParts[0].IsHidden != setHidden)
                    {
                        requiredChange = true;

                        ManagementBaseObject outBase = null;
                        // Only the second argument carries a value here, the hidden setting; the
                        // other attribute arguments are passed as null.
                        uint result = returnParts[0].SetAttributes(null, setHidden, null, null, out outBase);
                        // A non-zero WMI return code means failure.
                        // CommonSMAPI.LookupResultMessage turns the code and the output object
                        // into log text.
                        if (result != 0)
                        {
                            Logger.WriteLog("Unable to set attributes: {0}", CommonSMAPI.LookupResultMessage(result, outBase));
                            return false;
                        }
                        return true;
                    }

                    requiredChange = false;
                    return true;
                }

                // Reached only when the ObjectId query matched more than one volume; nothing is
                // changed.
                requiredChange = false;
                Logger.WriteLog("Found multiple volumes ({0}) with Query! [{1}]", volsFound.Count, volumeDeviceName);
                return false; //We didn't succeed..  Just didn't know what to do..
            }

            /// <summary>
            /// Clears the readonly flags on the partitions of the given volumes, resets the snapshot info on their disks and renames the volumes.
            /// </summary>
            public override List<string> ClearVolumeSnapshotFlags(RestorePoint restorePoint, List<string> uniqueVolumes)
            {
                Logger.WriteLogDebug("Entering Method");

                // A requested ID is added once for each partition whose read-only flag was
                // cleared. A volume with two such partitions therefore appears twice, and one with
                // none cleared does not appear; order follows uniqueVolumes.
                List<string> volumesWithReadOnlyFlagCleared = new List<string>(uniqueVolumes.Count);
                List<string> renamedVolumeOperDefs = new List<string>();

                // Maps each requested ID string to the system volume that matched it by ObjectId
                // or Path0. Each system volume is filed under the first requested ID it matches;
                // if two system volumes match the same ID, the later one replaces the earlier.
                // Null entries in uniqueVolumes are skipped here and in the loop below.
                Dictionary<string, Volume> dictIDandVolume = new Dictionary<string, Volume>();
                // GetInstances without a filter enumerates every volume on the system.
                foreach (Volume volume in Volume.GetInstances())
                {
                    if (volume == null)
                        continue;

                    foreach (string uniqueVolume in uniqueVolumes)
                    {
                        if (uniqueVolume == null)
                            continue;

                        if (VolumeUtilEx.VolumePathCompare(volume.ObjectId, uniqueVolume, false) || VolumeUtilEx.VolumePathCompare(volume.Path0, uniqueVolume, false))
                        {
                            dictIDandVolume[uniqueVolume] = volume;
                            break;
                        }
                    }
                }

                // Nothing matched, so the empty list is returned before any partition or disk is
                // touched.
                if (dictIDandVolume.Count == 0)
                {
                    Logger.WriteLog("No matching volumes were found.");
                    return volumesWithReadOnlyFlagCleared;
                }

                foreach (string uniqueVolumeID in uniqueVolumes)
                {
                    Logger.WriteLogDebug("Volume ID: [{0}]", uniqueVolumeID);

                    Volume theVolume;
                    if (uniqueVolumeID == null || !dictIDandVolume.TryGetValue(uniqueVolumeID, out theVolume))
                    {
                        Logger.WriteLog("No matching volume was found for [{0}].", uniqueVolumeID);
                        continue;
                    }

                    // Both lists come from WMI associations of this volume and are fetched before
                    // any attribute is changed.
                    List<Partition> partitions = GetPartitions(theVolume); //Get the partitions on this volume
                    List<Disk> disks = GetDisks(theVolume);

                    //Clear the readonly flag for each partition
                    foreach (Partition partition in partitions)
                    {
                        try
                        {
                            Logger.WriteLogDebug("Clearing read only flag on partition: {0}/{1} [{2}]", partition.DiskNumber, partition.PartitionNumber, partition.Guid);

                            ManagementBaseObject outbase = null;
                            // The third argument, false, clears the read-only attribute; the
                            // others are passed as null. A non-zero result or an exception skips
                            // only this partition.
                            uint result = partition.SetAttributes(null, null, false, null, out outbase);
                            if (result != 0)
                            {
                                string message = CommonSMAPI.LookupResultMessage(result, outbase);
                                Logger.WriteLog("Error while clearing read only flag on {0}/{1} [{2}]: {3}", partition.DiskNumber, partition.PartitionNumber, partition.Guid, message);
                                continue;
                            }

                            volumesWithReadOnlyFlagCleared.Add(uniqueVolumeID);
                        }
                        catch (Exception e)
                        {
                            Logger.WriteLog("Error clearing read only flag: {0}", e);
                        }
                    }

                    //Reset the snapshot info on each disk of the volume.
                    foreach (Disk disk in disks)
                    {
                        try
                        {
                            // Disks are addressed by number, so disk 2 becomes
                            // '\\?\PhysicalDrive2'. The same name is used for the snapshot reset
                            // and for the oper definition lookup in RenameVolume.
                            string deviceName = $@"\\?\PhysicalDrive{disk.Number}";
                            Logger.WriteLogDebug("Resetting snapshot info on [{0}]", deviceName);
                            // A failed reset is logged, but the access-path search and the rename
                            // still run for this disk.
                            if (!VolumeUtil.ResetSnapshotInfo(deviceName))
                            {
                                Logger.WriteLog("Unable to ResetSnapshotInfo on [{0}]", deviceName);
                            }

                            //Hack: Use the info obtained from partitions to get to the access path for rename volume.
                            string awkwardAccessPath = string.Empty;
                            // Uses the first partition with two or more access paths, taking its
                            // first path that does not start with '\\?\'. For example, 'E:\' is
                            // chosen from '\\?\Volume{g}\' and 'E:\'. If no partition qualifies,
                            // the path stays empty. If a qualifying partition has no path without
                            // that prefix, First throws, and the catch below logs it and skips the
                            // rename for this disk.
                            foreach (Partition p in partitions)
                            {
                                if (p.AccessPaths == null || p.AccessPaths.Length <= 1)
                                    continue;

                                string possibleAccessPath = p.AccessPaths.First(o => !o.StartsWith(@"\\?\")); //For some reason, getting access paths returns one with this \\?\ in the name first.. get first NOT one that has that.
                                if (string.IsNullOrEmpty(possibleAccessPath))
                                    continue;

                                awkwardAccessPath = possibleAccessPath; //Works..
                                break;
                            }

                            Logger.WriteLogDebug("AccessPath is [{0}]", awkwardAccessPath);
                            RenameVolume(deviceName, awkwardAccessPath, renamedVolumeOperDefs);
                        }
                        catch (Exception e)
                        {
                            Logger.WriteLog("Exception while resetting disk info: {0}", e);
                        }
                    }
                }

                return volumesWithReadOnlyFlagCleared;
            }

            /// <summary>
            /// Wraps each MSFT_Disk associated with the volume. Objects that are not
            /// ManagementObject go through the base-object constructor instead, and the debug
            /// message warns that later calls on such wrappers may fail. Each source object is
            /// disposed once its wrapper exists.
            /// </summary>
            static List<Disk> GetDisks(Volume volume)
            {
                List<Disk> returnDisks = new List<Disk>();
                using (ManagementObjectCollection relatedEnum = ((ManagementObject)volume.LateBoundObject).GetRelated("MSFT_Disk"))
                {
                    foreach (ManagementBaseObject obj in relatedEnum)
                    {
                        using (obj)
                        {
                            if (obj is ManagementObject)
                            {
                                Disk disk = new Disk(obj as ManagementObject);
                                returnDisks.Add(disk);
                            }
                            else
                            {
                                Logger.WriteLogDebug("Unable to cast Disk Object...  May cause SMAPI methods to fail silently.");
                                returnDisks.Add(new Disk(obj));
                            }
                        }
                    }
                }

                return returnDisks;
            }

            /// <summary>
            /// Same pattern as GetDisks, applied to the associated MSFT_Partition objects.
            /// </summary>
            static List<Partition> GetPartitions(Volume volume)
            {
                List<Partition> returnPartitions = new List<Partition>();
                using (ManagementObjectCollection relatedEnum = ((ManagementObject)volume.LateBoundObject).GetRelated("MSFT_Partition"))
                {
                    foreach (ManagementBaseObject obj in relatedEnum)
                    {
                        using (obj)
                        {
                            if (obj is ManagementObject)
                            {
                                Partition disk = new Partition(obj as ManagementObject);
                                returnPartitions.Add(disk);
                            }
                            else
                            {
                                Logger.WriteLogDebug("Unable to cast Partition Object...  May cause SMAPI methods to fail silently.");
                                returnPartitions.Add(new Partition(obj));
                            }
                        }
                    }
                }

                return returnPartitions;
            }

            /// <summary>
            /// Rename a volume with the new standard. Exposed - (first sasPath) [exposureDateTime]
            /// </summary>
            void RenameVolume(string deviceName, string mainAccessPath, List<string> renamedVolumeOperDefs)
            {
                // Parses and deduplicates the oper definition exactly as the VDS RenameVolume
                // does, but the device name and access path come from the caller instead of VDS.
                // Null arguments throw before the try block; everything inside it is caught and
                // logged.
                Logger.WriteLogDebug("Entering Method");
                if (deviceName == null)
                {
                    throw new ArgumentNullException(nameof(deviceName));
                }
                if (renamedVolumeOperDefs == null)
                {
                    throw new ArgumentNullException(nameof(renamedVolumeOperDefs));
                }
                try
                {
                    VolumeUtil vu = new VolumeUtil();
                    string operDef = vu.GetDeviceOperDefinition(deviceName);
                    Logger.WriteLogDebug("OperDef for [{0}] is: {1}", deviceName, operDef);
                    string[] splitSSNVOL = operDef.Split('|');
                    if (operDef.Length >= 6)
                    {
                        Dictionary<string, string> ssnVol = new Dictionary<string, string>(splitSSNVOL.Length);
                        foreach (string s in splitSSNVOL)
                        {
                            string[] decodeString = s.Split(':');
                            if (decodeString.Length == 2)
                            {
                                ssnVol.Add(decodeString[0], decodeString[1]);
                            }
                        }

                        string ssnvolOperDef = $"{ssnVol["SSN"]}|{ssnVol["VOL"]}";
                        if (!renamedVolumeOperDefs.Contains(ssnvolOperDef))
                        {
                            //Build default volume name, reset it later if
                            // we get anything with mainAccessPath
                            string volumeName = $"Exposed - [{DateTime.Now.ToString(DateFormat)}]";

                            // An empty or null path keeps the plain 'Exposed - [timestamp]' name.
                            if (!string.IsNullOrEmpty(mainAccessPath))
                            {
                                volumeName = $"Exposed - ({mainAccessPath}) [{DateTime.Now.ToString(DateFormat)}]";
                                Logger.WriteLog("Using volume name {0}", volumeName);
                            }

                            // Attempt to set the volume's name
                            StorageCenterAPI.StorageCenter sc = ConnectionHandler.Connect(ssnVol["SSN"]);
                            // As in the VDS path, the pair is recorded only once a connection
                            // exists, even when VOL does not parse as a number.
                            if (sc != null)
                            {
                                uint volId;
                                if (uint.TryParse(ssnVol["VOL"], out volId))
                                {
                                    StorageCenterAPI.Volume.VolumeObject vol = StorageCenterAPI.Volume.VolumeObject.Get(sc, volId);
                                    vol.Name = volumeName;
                                    Logger.WriteLog("Result of modifying volume is {0}", vol.ModifyObject(sc));
                                }

                                renamedVolumeOperDefs.Add(ssnvolOperDef);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Error renaming volume: {0}", e);
                }
            }
            #endregion
        }
        #endregion
    }
}

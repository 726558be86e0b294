/*
 * Creates verification copies of storage volumes and maps them to a verification server, and can
 * undo that work. MapVolumeList takes each source volume through several steps: connect to its
 * Storage Center, find a snapshot PITC, create a view volume from it, file it in a folder, map it
 * to the matching verification server, and read its SCSI serial number. Each MountVolume entry
 * records what was created for one source volume. MaskVolumeList reads those entries to delete the
 * mappings and view volumes and then empty the list. VolumeMapsHash then pairs each original
 * serial number with its new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Management.Automation;

using RMSExchange.Util;
using ReplayManagerCommon.Common;
using ReplayManagerLib.VSS;
using ReplayManagerLib.Communication;
using Galnoren.Common.Logging;
using StorageCenterAPI;
using StorageCenterAPI.SCSI;
using StorageCenterAPI.StorageSystem;
using StorageCenterAPI.Mapping;
using StorageCenterAPI.Ports;
using StorageCenterAPI.Virtualization;
using StorageCenterAPI.Volume;
using StorageCenterAPI.Server;

namespace RMSExchange.Util
{
    /// <summary>
    /// Owns the list of MountVolume records for one mapping run; the list is the only state shared
    /// between MapVolumeList, MaskVolumeList and VolumeMapsHash.
    /// </summary>
    public class VolumeMapMount
    {
        private List<MountVolume> mountPoints = new List<MountVolume>();

        /// <summary>
        /// The setter replaces the list that MaskVolumeList walks and clears, so whatever list is
        /// assigned here is the one that cleanup later empties.
        /// </summary>
        public List<MountVolume> VolumeMaps
        {
            get { return mountPoints; }
            set { mountPoints = value; }
        }


        /// <summary>
        /// Builds a new Hashtable on every read from the current list, keyed by original serial
        /// number with the new serial number as value. When two records share an original serial
        /// number, only the first one's pair is kept. Records whose mapping failed still carry the
        /// empty-string default for NewVolSerialNumber.
        /// </summary>
        public Hashtable VolumeMapsHash
        {
            get 
            { 
                Hashtable volsHash = new Hashtable();
                foreach(MountVolume item in mountPoints)
                {
                    if (!volsHash.Contains(item.OrigVolSerialNumber))
                    {
                        volsHash.Add(item.OrigVolSerialNumber, item.NewVolSerialNumber);
                    }
                }

                return volsHash;
            }
        }

        #region public methods

        /// <summary>
        /// Returns true only when every volume in volList was mapped; on the first failure it stops
        /// the loop, deletes everything created in this call, and returns false. A null or empty
        /// list is logged as an error, but the method keeps going and returns true. A null list
        /// would fail at the foreach.
        /// </summary>
        public bool MapVolumeList(List<ProviderVolumeInfo> volList)
        {
            if (volList == null)
                Logger.WriteLog("ERROR - Entered Function.  volList is null");
            else if (volList.Count == 0)
                Logger.WriteLog("ERROR - Entered Function.  volList has no items (.Count = 0)");
            else
                Logger.WriteLogDebug("Entered Function. volList.Count = {0}", volList.Count);

            // Runs cleanup before starting, so mappings and view volumes left from an earlier call
            // on this instance are deleted and the list begins empty.
            MaskVolumeList();

            VolumeFolderObject dLogFolder = null;
            // Get low and high map lun (guest visible lun) from xml file.
            int lowMapLun = XmlConfig.GetVerifyServerLowMapLUN(1);
            // The two arguments are passed to the config readers as given; both mapping methods
            // check the range again before using it.
            int highMapLun = XmlConfig.GetVerifyServerHighMapLUN(254);

            // Get list of systems that are configured for Verification.
            List<SystemInfo> systems = XmlConfig.EnumerateSystems();

            // Set to false by every failure branch below; after the loop it decides whether
            // cleanup runs.
            bool noProblem = true;
            foreach (ProviderVolumeInfo vol in volList)
            {
                // The record is added to mountPoints before any storage work, so a failure partway
                // through still leaves a record that MaskVolumeList can use to delete whatever was
                // already created for it.
                MountVolume newMountPoint = new MountVolume();
                newMountPoint.OrigVolSerialNumber = vol.Orig.SerialNumber;
                mountPoints.Add(newMountPoint);

                PITCObject volViewPITCInfo = null;

                //////////////////////////////////////////////////////////
                // connect to storage center using provider info
                //////////////////////////////////////////////////////////
                newMountPoint.System = ConnectionHandler.ConnectToScUsingProviderInfo(vol.Orig.StorageCenterSSN, vol.Orig.System);
                // If the connection built from the original volume's provider info fails, the view
                // volume's info is tried next. Both are needed only when the first attempt returns
                // null.
                if (newMountPoint.System == null)
                    newMountPoint.System = ConnectionHandler.ConnectToScUsingProviderInfo(vol.View.StorageCenterSSN, vol.View.System);
                if (newMountPoint.System == null)
                {
                    Logger.WriteLog("Failed to connect Storage Center [ip: {0}, ssn: {1}] or [ip: {2}, ssn: {3}]",
                        vol.Orig.System, vol.Orig.StorageCenterSSN, vol.View.System, vol.View.StorageCenterSSN);
                    noProblem = false;
                    // Every failure uses break rather than continue, so one bad volume stops the
                    // rest of the list from being processed.
                    break;
                }
                //////////////////////////////////////////////////////////

                // Verify DLOG API Call
                VolumeObject testVolume = VolumeObject.Get(newMountPoint.System, vol.Orig.VolumeID);
                // testVolume is used only for this null check; the original volume is loaded again
                // later in the snapshot branch.
                if (testVolume == null)
                {
                    Logger.WriteLog("Failed to get volume [{0}] info from Storage Center [ip: {1}, ssn: {2}]",
                        vol.Orig.VolumeID, vol.Orig.System, vol.Orig.StorageCenterSSN);
                    noProblem = false;
                    break;
                }
                

                //////////////////////////////////////////////////////////
                // get pitc info
                //////////////////////////////////////////////////////////
                if (vol.View == null || string.IsNullOrEmpty(vol.View.System)) // new snapshot view volume creation
                {
                    Logger.WriteLog("Assumed ViewVolumeless creation.  Find PITC using snapPitc info");
                    // The snapshot branch cannot continue without SnapshotPitc, because there is
                    // no other way to locate a PITC.
                    if (vol.SnapshotPitc == null)
                    {
                        Logger.WriteLog("Neither viewvolume info nor snapshot pitc info was provided");
                        noProblem = false;
                        break;
                    }

                    volViewPITCInfo = PITCObject.Get(newMountPoint.System, vol.SnapshotPitc.History, vol.SnapshotPitc.Index);
                    if (volViewPITCInfo == null)
                    {
                        Logger.WriteLog("Failed to get volume snapshot [{0}] info from Storage Center [ip: {1}, ssn: {2}]",
                            vol.SnapshotPitc.GetSerialNumber(), vol.SnapshotPitc.System, vol.SnapshotPitc.StorageCenterSSN);
                        noProblem = false;
                        break;
                    }

                    //start - make sure the Dlog folder exists before we create the volume
                    newMountPoint.Volume = VolumeObject.Get(newMountPoint.System, vol.Orig.VolumeID);
                    if (newMountPoint.Volume == null)
                    {
                        Logger.WriteLog("Failed to get volume [{0}] info from Storage Center [ip: {1}, ssn: {2}]", 
                            vol.Orig.VolumeID, vol.Orig.System, vol.Orig.StorageCenterSSN);
                        noProblem = false;
                        break;
                    }

                    // The folder name is built from at most the first 25 characters of the source
                    // volume name. For example, "ExchangeDatabaseVolume01Logs" (28 characters)
                    // becomes "VSS (ExchangeDatabaseVolume01L)", while a short name such as
                    // "Logs01" gives "VSS (Logs01)".
                    string volFolderName = string.Format("VSS ({0})", newMountPoint.Volume.Name.Length > 25 ? newMountPoint.Volume.Name.Substring(0,25) : newMountPoint.Volume.Name);
                    Dictionary<string, string> folderSearchCriteria = new Dictionary<string, string>();
                    folderSearchCriteria.Add(VolumeFolderObject.ATTRIBUTE_Name, volFolderName);
                    List<StorageCenterAPI.Volume.VolumeFolderObject> folders = VolumeFolderObject.GetBulk(newMountPoint.System, folderSearchCriteria);
                    // The first folder whose name matches is reused. A folder is created only when
                    // the search returns null or nothing. The new folder is placed under the
                    // source volume's own parent folder.
                    if (folders == null || folders.Count == 0)
                    {
                        dLogFolder = VolumeFolderObject.Create(newMountPoint.System, volFolderName);
                        // If Create returns null, dLogFolder stays as it was and the new view is
                        // not moved into a folder further down.
                        if (dLogFolder != null)
                        {
                            dLogFolder.ParentFolder = newMountPoint.Volume.ParentFolder;
                            dLogFolder.Notes = string.Format("VSS Snapshot Folder for Volume [{0}]", newMountPoint.Volume.Name);
                            dLogFolder.ModifyObject(newMountPoint.System);
                        }
                    }
                    else
                    {
                        dLogFolder = folders[0];
                    }

                }
                else
                {
                    newMountPoint.Volume = VolumeObject.Get(newMountPoint.System, vol.View.VolumeID);
                    if (newMountPoint.Volume == null)
                    {
                        Logger.WriteLog("Failed to get volume [{0}] info from Storage Center [ip: {1}, ssn: {2}]",
                        vol.View.VolumeID, vol.View.System, vol.View.StorageCenterSSN);
                        noProblem = false;
                        break;
                    }

                    // The active PITC is needed only for its ParentIndex. The new view is built
                    // from that parent PITC in the same snapshot history, not from the active PITC
                    // itself.
                    PITCObject pitc = PITCObject.Get(newMountPoint.System, newMountPoint.Volume.SnapshotHistoryIndex, newMountPoint.Volume.ActivePITCIndex);
                    if (pitc == null)
                    {
                        Logger.WriteLog("Failed to get volume active [{0}] info from Storage Center [ip: {1}, ssn: {2}]",
                        vol.View.VolumeID, vol.View.System, vol.View.StorageCenterSSN);
                        noProblem = false;
                        break;
                    }
                    volViewPITCInfo = PITCObject.Get(newMountPoint.System, newMountPoint.Volume.SnapshotHistoryIndex, pitc.ParentIndex);
                    if (volViewPITCInfo == null)
                    {
                        Logger.WriteLog("Failed to get volume snapshot [{0}] info from Storage Center [ip: {1}, ssn: {2}]",
                            vol.View.VolumeID, vol.View.System, vol.View.StorageCenterSSN);
                        noProblem = false;
                        break;
                    }
                }

                //////////////////////////////////////////////////////////
                // create new view volume
                //////////////////////////////////////////////////////////
                PITCObject viewPitc = volViewPITCInfo.CreateViewEx(newMountPoint.System);
                // The PITC returned by CreateViewEx links to the new view volume through
                // ViewVolumeIndex, which is used just below to load it.
                if (viewPitc == null)
                {
                    Logger.WriteLog("Failed to create view volume ancestor of [{0}] info from Storage Center [ip: {1}, ssn: {2}]",
                        vol.Orig.VolumeID, vol.Orig.System, vol.Orig.StorageCenterSSN);
                    noProblem = false;
                    break;
                }
                // PitcNew is stored before the volume lookup, so the record keeps the new PITC
                // even if the next step fails.
                newMountPoint.PitcNew = viewPitc;
                //////////////////////////////////////////////////////////

                newMountPoint.VolumeNew = VolumeObject.Get(newMountPoint.System, viewPitc.ViewVolumeIndex);
                if (newMountPoint.VolumeNew == null)
                {
                    Logger.WriteLog("Failed to locate new view volume of [{0}] info from Storage Center [ip: {1}, ssn: {2}]",
                    vol.Orig.VolumeID, vol.Orig.System, vol.Orig.StorageCenterSSN);
                    noProblem = false;
                    break;
                }

                //start - put new view into snapshot view folder
                if (dLogFolder != null)
                {
                    newMountPoint.VolumeNew.ParentFolder = dLogFolder.Index;
                }

                // The view is renamed after its source; for example, source "Logs01" gives "VER
                // Logs01". Name and folder are saved together by the single ModifyObject call.
                newMountPoint.VolumeNew.Name = string.Format("VER {0}", newMountPoint.Volume.Name);
                newMountPoint.VolumeNew.ModifyObject(newMountPoint.System);

                //start - capture storage center host and ssn for proper server validation.
                int validateSSN = -1;
                IPAddress validateIPAddr = new IPAddress(0);
                // A failed int.TryParse sets validateSSN to 0 and a failed IPAddress.TryParse sets
                // validateIPAddr to null, so the initial values do not survive a failed parse.
                bool validateSSNOk = int.TryParse(vol.Orig.StorageCenterSSN, out validateSSN);
                bool validateIPAddrOk = IPAddress.TryParse(vol.Orig.System, out validateIPAddr);
                // Only when neither the SSN nor the IP address parses is the connected system's
                // serial number used instead. A serial number of 0 counts as unavailable and ends
                // the run.
                if (!validateIPAddrOk && !validateSSNOk)
                {
                    if (newMountPoint == null ||
                        newMountPoint.System == null ||
                        newMountPoint.System.SerialNumber == 0)
                    {
                        Logger.WriteLog("Failed to get IP address and SSN for Storage Center [ip: {0}, ssn: {1}]",
                            vol.Orig.System, vol.Orig.StorageCenterSSN);
                        noProblem = false;
                        break;
                    }
                    Logger.WriteLog("Failed to get IP/ssn from provider. Using MountObject ssn of [{0}]", newMountPoint.System.SerialNumber);
                    validateSSN = (int)newMountPoint.System.SerialNumber;
                }


                string validateServer = null;
                uint validateServerIndex = 0;
                // The configured systems are scanned in order and the first match wins. A match on
                // SSN is tried first. Otherwise the system's host is resolved through DNS and each
                // address is compared with the parsed IP. A name lookup is made for every system
                // that the SSN check does not match.
                foreach(SystemInfo sysInfo in systems)
                {
                    bool systemMatches = false;
                    if(sysInfo.Ordinal == validateSSN)
                    {
                        Logger.WriteLogDebug("Found match via SSN");
                        systemMatches = true;
                    }
                    else
                    {
                        IPAddress[] addrs = Dns.GetHostAddresses(sysInfo.Host);
                        foreach(IPAddress addr in addrs)
                        {
                            if (addr.Equals(validateIPAddr))
                            {
                                Logger.WriteLogDebug("Found match via IPv4");
                                systemMatches = true;
                                break;
                            }
                        }
                    }

                    if (systemMatches)
                    {
                        Logger.WriteLogDebug("Matched to {0} - using [{1}] and [{2}]", sysInfo.Ordinal, sysInfo.VerifyName, sysInfo.VerifyIndex);

                        validateServer = sysInfo.VerifyName;
                        validateServerIndex = sysInfo.VerifyIndex;
                        break;
                    }
                }

                // This fails only when neither a server name nor a non-zero server index was
                // found; either one alone lets mapping go ahead.
                if (string.IsNullOrEmpty(validateServer) && validateServerIndex == 0)
                {
                    Logger.WriteLog("Failed to locate config and verification server information for Storage Center [{0}]", vol.Orig.System);
                    noProblem = false;
                    break;
                }
                //stop - capture storage center host and ssn for proper server validation.




                Logger.WriteLogDebug("Low LUN: {0}, High LUN: {1}", lowMapLun, highMapLun);

                // Storage Centers at version 5 and above are mapped through a single mapping
                // profile. Older ones get one mapping per server WWN and controller port, and each
                // kind is stored in its own list for cleanup.
                if (newMountPoint.System.IsVer5AndHigher)
                {
                    newMountPoint.NewVolumeProfiles = MapSC5ToServer(newMountPoint.System, newMountPoint.VolumeNew, validateServer, validateServerIndex, lowMapLun, highMapLun);
                    // An empty list counts as failure, the same as null, because the SC4 path can
                    // return an empty list when every individual mapping creation failed.
                    if (newMountPoint.NewVolumeProfiles == null || newMountPoint.NewVolumeProfiles.Count == 0)
                    {
                        Logger.WriteLog("Failed to map volume [{0}] to this server",
                        newMountPoint.VolumeNew.Index);
                        noProblem = false;
                        break;
                    }
                }
                else
                {
                    newMountPoint.NewVolumeMaps = MapSC4ToServer(newMountPoint.System, newMountPoint.VolumeNew, validateServer, validateServerIndex, lowMapLun, highMapLun);
                    if (newMountPoint.NewVolumeMaps == null || newMountPoint.NewVolumeMaps.Count == 0)
                    {
                        Logger.WriteLog("Failed to map volume [{0}] to this server",
                        newMountPoint.VolumeNew.Index);
                        noProblem = false;
                        break;
                    }
                }
                //////////////////////////////////////////////////////////



                //////////////////////////////////////////////////////////
                // finally, get serial number of new volume!
                //////////////////////////////////////////////////////////
                Dictionary<string, string> atts = new Dictionary<string, string>();
                // The SCSI volume is found by a fixed subsystem ID together with the new view
                // volume's index as device ID; only the first result is used.
                atts.Add(SCSIVolumeObject.ATTRIBUTE_LLSubsystemID, "15");
                atts.Add(SCSIVolumeObject.ATTRIBUTE_LLDeviceID, newMountPoint.VolumeNew.Index.ToString());
                List<SCSIVolumeObject> scsiVols = SCSIVolumeObject.GetBulk(newMountPoint.System, atts);
                if (scsiVols == null || scsiVols.Count == 0)
                {
                    Logger.WriteLog("Failed to get new volume [{0}] serial number.", vol.Orig.VolumeID);
                    noProblem = false;
                    break;
                }
                // Setting this serial number completes the record; VolumeMapsHash pairs it with
                // the original serial number.
                newMountPoint.NewVolSerialNumber = scsiVols[0].SerialNumber;

                Logger.WriteLogDebug("New mounted volume SN [{0}] for original volume [{1}]", newMountPoint.NewVolSerialNumber, newMountPoint.OrigVolSerialNumber);
                //////////////////////////////////////////////////////////

            }

            // clean up created stuff because there was a problem earlier!!
            if (!noProblem)
            {
                // Cleanup covers every record in the list, including volumes that were mapped
                // successfully before the failure, so a failed call leaves no records behind.
                MaskVolumeList();

                return false;
            }

            return true;
        }


        /// <summary>
        /// For each record, mappings are deleted before the view volume they point to; then the
        /// list is emptied. Source volumes, PITCs and snapshot folders are not touched. The method
        /// returns false only when the list field is null, which can happen only through the
        /// VolumeMaps setter.
        /// </summary>
        public bool MaskVolumeList()
        {
            if (mountPoints == null)
                return false;

            foreach (MountVolume vol in mountPoints)
            {
                if (vol.NewVolumeMaps != null)
                {
                    foreach (MappingObject map in vol.NewVolumeMaps)
                    {
                        map.DeleteObject(vol.System);
                    }
                    // The lists are cleared after deletion, so a record that is visited again does
                    // not try to delete the same mappings twice.
                    vol.NewVolumeMaps.Clear();
                }

        

                if (vol.NewVolumeProfiles != null)
                {
                    foreach (MappingProfileObject map in vol.NewVolumeProfiles)
                    {
                        map.DeleteObject(vol.System);
                    }
                    vol.NewVolumeProfiles.Clear();
                }

                // The view volume is set to MarkedForDelete and saved before DeleteObject is
                // called, so its status change reaches the Storage Center first.
                if (vol.VolumeNew != null)
                {
                    // put it back into read only so it can be deleted..
                    vol.VolumeNew.AdminStatus = AdminStatus.MarkedForDelete;
                    vol.VolumeNew.ModifyObject(vol.System);

                    vol.VolumeNew.DeleteObject(vol.System);
                    // VolumeNew is set to null, so a later pass over this record skips the volume.
                    vol.VolumeNew = null;
                }
            }

            mountPoints.Clear();

            return true;
        }

        #endregion

        #region private methods
        /*
         * For Version, use MapSC5ToServer
         * */
        private List<MappingProfileObject> MapSC5ToServer(StorageCenter storageCenter, VolumeObject volumeToMap, string validateHost, uint validateHostIndex, int lowMapLun, int highMapLun)
        {
            // The server is chosen by index or by name. A matching index wins at once and ends the
            // search. Otherwise the first name matching without regard to case is kept, but a
            // later index match can still replace it.
            MappingServerObject serverToUse = null;

            // Collect the full (MappingServerObject type) server list.
            List<MappingServerObject> mappingServers = MappingServerObject.GetBulk(storageCenter);
            if (mappingServers != null && mappingServers.Count > 0)
            {
                foreach (MappingServerObject server in mappingServers)
                {
                    if (server.Index == validateHostIndex)
                    {
                        serverToUse = server;
                        break;
                    }
                    else if (serverToUse == null && string.Compare(server.Name, validateHost, true) == 0)
                    {
                        serverToUse = server;
                    }
                }
            }

            if (serverToUse == null)
            {
                Logger.WriteLogDebug("Failed to collect server info for [{0}] from Storage Center [{1}]", validateHost, storageCenter.Host);
                return null;
            }

            Dictionary<string, string> searchCriteria = new Dictionary<string, string>();
            searchCriteria.Add(CommonServerWWNObject.ATTRIBUTE_ServerID, serverToUse.Index.ToString());
            // The server's WWNs are needed to tell which existing mappings are on this server's
            // ports when looking for used LUNs.
            List<MappingRemotePersonObject> wwns = MappingRemotePersonObject.GetBulk(storageCenter, searchCriteria);
            if (wwns == null || wwns.Count == 0)
            {
                Logger.WriteLogDebug("Failed to collect server WWN info for [{0}] from Storage Center [{1}]", validateHost, storageCenter.Host);
                return null;
            }

            // Validate low and high mapping LUN values..
            if (((lowMapLun < 1) ||
                    (lowMapLun > 255)) ||
                ((highMapLun < 0) ||
                    (highMapLun > 255)) ||
                (lowMapLun > highMapLun))
            {
                lowMapLun = 1;
                highMapLun = 255;
            }

            // now, find a list of LUNs that we can use..
            Logger.WriteLogDebug("Low LUN: {0}, High LUN: {1}", lowMapLun, highMapLun);
            int mapLunValueToUse = -1;
            // Bit i stands for LUN lowMapLun + i; all bits start free and existing mappings clear
            // them. For example, range 1–254 gives 254 bits, and LUN 3 is bit 2.
            BitArray freeLuns = new BitArray((highMapLun - lowMapLun + 1));
            freeLuns.SetAll(true);

            // A null result aborts mapping so that nothing is mapped without knowing which LUNs
            // are already in use; an empty list is fine and means every LUN is free.
            List<MappingObject> maps = MappingObject.GetBulkByServer(storageCenter, serverToUse.Index);
            //Consider the maps being null as a fatal error so no uncessary volumes are created.
            if (maps == null)
            {
                Logger.WriteEventWarning("Unable to get existing maps to verification server. Communications problems with the Storage Center are preventing retrieval of existing map list. Please check your system configuration information and try again.");
                return null;
            }

            List<RMLocalPortObject> localports = RMLocalPortObject.GetBulkPrimary(storageCenter);
            if (localports == null || localports.Count == 0)
            {
                Logger.WriteLogDebug("Failed to collect server WWN interface info for [{0}] from Storage Center [{1}]", validateHost, storageCenter.Host);
                return null;
            }

            // A LUN counts as used when a mapping joins any of the server's WWNs, matched by
            // RemotePortWWNStr or RemotePort, to any primary local port, and the LUN lies within
            // the range. LUNs outside the range are ignored.
            foreach (MappingRemotePersonObject wwn in wwns)
            {
                foreach (RMLocalPortObject lport in localports)
                {
                    foreach (MappingObject map in maps)
                    {
                        // match remote port and local port and see if LUN is free!
                        if (((!string.IsNullOrEmpty(map.RemotePortWWNStr) &&
                            string.Compare(map.RemotePortWWNStr, wwn.PortWWN, true) == 0) ||
                            (string.Compare(map.RemotePort, wwn.PortWWN, true) == 0)) &&
                            string.Compare(map.LocalPort, lport.NameStr, true) == 0 &&
                            map.LUN >= lowMapLun && map.LUN <= highMapLun)
                        {
                            freeLuns.Set(map.LUN - lowMapLun, false);
                        }
                    }
                }
            }

            // find free lun
            for (int i = 0; i < freeLuns.Count; i++)
            {
                if (freeLuns[i] == true)
                {
                    mapLunValueToUse = lowMapLun + i;
                    break;
                }
            }

            if (mapLunValueToUse == -1)
            {
                Logger.WriteEventError("LUN Mapping failed for '{0}', no available LUNs in defined range [{1} – {2}].", validateHost, lowMapLun, highMapLun);
                return null;
            }
            if (mapLunValueToUse > highMapLun || mapLunValueToUse < lowMapLun)
            {
                Logger.WriteEventError("Unable to map volume to server, no more valid LUNs available. Next available LUN was {0}.", mapLunValueToUse);
                return null;
            }

            // better do it!
            Logger.WriteLogDebug("New Mapping started for volume [{0}] to server [{1}]", volumeToMap.Index, serverToUse.Index);
            //Using new SCProfile method.
            List<MappingProfileObject> mappingObjects = new List<MappingProfileObject>();
            // One profile mapping is created for the volume and server with the chosen LUN. It is
            // returned in a one-item list so the caller can store it and later delete it.
            MappingProfileObject newMapping = MappingProfileObject.Create(storageCenter, volumeToMap.Index, serverToUse.Index, 0, mapLunValueToUse);
            if (newMapping == null)
            {
                Logger.WriteEventError("Error mapping to server [{0}]. Error message, if any, is below: {1}.", serverToUse.Name, storageCenter.ErrorString);
                return null;
            }

            mappingObjects.Add(newMapping);
            return mappingObjects;
        }

        /*
         * FOR VERSION SC Version <= 4.4.x
         * */
        private List<MappingObject> MapSC4ToServer(StorageCenter storageCenter, VolumeObject volumeToMap, string validateHost, uint validateHostIndex, int lowMapLun, int highMapLun) 
        { 
            //here's the thing about this.  If it's not on 5.x, then we have to re-create this ourselves.

            ServerObject serverToUse = null;
            // The server is picked the same way as in the profile path. Here ServerObject is used,
            // and its WWNs are read through ServerWWNameObject.
            List<ServerObject> servers = ServerObject.GetBulk(storageCenter);
            if (servers != null && servers.Count > 0)
            {
                foreach (ServerObject server in servers)
                {
                    if (server.Index == validateHostIndex)
                    {
                        serverToUse = server;
                        break;
                    }
                    else if (serverToUse == null && string.Compare(server.Name, validateHost, true) == 0)
                    {
                        serverToUse = server;
                    }
                }
            }

            if (serverToUse == null)
            {
                Logger.WriteLogDebug("Failed to collect server info for [{0}] from Storage Center [{1}]", validateHost, storageCenter.Host);
                return null;
            }

            Dictionary<string, string> searchCriteria = new Dictionary<string, string>();
            searchCriteria.Add(CommonServerWWNObject.ATTRIBUTE_ServerID, serverToUse.Index.ToString());
            List<ServerWWNameObject> wwns = ServerWWNameObject.GetBulk(storageCenter, searchCriteria);
            if (wwns == null || wwns.Count == 0)
            {
                Logger.WriteLogDebug("Failed to collect server WWN info for [{0}] from Storage Center [{1}]", validateHost, storageCenter.Host);
                return null;
            }

            bool doiSCSI = false, doFC = false;
            // Records which transports the server's WWNs use; port types other than iSCSI and
            // Fibre Channel set neither flag.
            foreach (ServerWWNameObject wwn in wwns)
            {
                switch (wwn.PortType)
                {
                    case ProtocolTransportType.iSCSI:
                        doiSCSI = true;
                        break;
                    case ProtocolTransportType.FibreChannel:
                        doFC = true;
                        break;
                }
            }

            // Without at least one iSCSI or Fibre Channel WWN, there is no kind of local port to
            // map through.
            if (!doFC && !doiSCSI)
            {
                Logger.WriteLogDebug("Failed to collect server WWN interface info for [{0}] from Storage Center [{1}]", validateHost, storageCenter.Host);
                return null;
            }

            // Local port list for FC and iSCSI
            List<RMLocalPortObject> fcLocalPortsToUse = new List<RMLocalPortObject>();
            List<RMLocalPortObject> iSCSILocalPortsToUse = new List<RMLocalPortObject>();

            // the goal here is to collect the initial (highest numbered) controller and a list of ports for it that are configured for FC and iSCSI
            ControllerObject controller = GetControllerToUse(storageCenter, volumeToMap.ActiveController, fcLocalPortsToUse, iSCSILocalPortsToUse);

            if (controller == null)
            {
                Logger.WriteEventError("No controllers were found in the system that satisfy all requirements for mapping.");
                return null;
            }

            // now, find a list of LUNs that we can use (per transport, we can have the same LUN number if not using transports htat are not dual channel)
            BitArray freeLuns = null;
            // This range check differs from the profile path. The range is reset to 1–255 only
            // when both ends are 0 or low is above high; other values are used as given.
            if (lowMapLun == 0 && highMapLun == 0 ||
                lowMapLun > highMapLun)
            {
                lowMapLun = 1;
                highMapLun = 255;
            }

            Logger.WriteLogDebug("Low LUN: {0}, High LUN: {1}", lowMapLun, highMapLun);
            int mapLunValueToUse = -1;
            freeLuns = new BitArray((highMapLun - lowMapLun + 1));

            List<MappingObject> maps = MappingObject.GetBulkByServer(storageCenter, serverToUse.Index);

            //Consider the maps being null as a fatal error so no uncessary volumes are created.
            if (maps == null)
            {
                Logger.WriteEventWarning("Unable to get existing maps to verification server. Communications problems with the Storage Center are preventing retrieval of existing map list. Please check your system configuration information and try again.");
                return null;
            }

            List<MappingObject> newMapList = new List<MappingObject>();
            foreach (ServerWWNameObject wwn in wwns)
            {
                // get local ports for this WWN
                List<RMLocalPortObject> localPortList = new List<RMLocalPortObject>();
                // Fibre Channel WWNs use the Fibre Channel ports, and every other WWN type uses
                // the iSCSI port list.
                if (wwn.PortType == ProtocolTransportType.FibreChannel)
                {
                    localPortList = fcLocalPortsToUse;
                }
                else
                {
                    localPortList = iSCSILocalPortsToUse;
                }


                // get free luns per local port
                foreach (RMLocalPortObject localportnames in localPortList)
                {
                    // find free luns
                    freeLuns.SetAll(true);
                    mapLunValueToUse = -1;

                    foreach (MappingObject map in maps)
                    {
                        // match remote port and local port and see if LUN is free!
                        if (((!string.IsNullOrEmpty(map.RemotePortWWNStr) &&
                            string.Compare(map.RemotePortWWNStr, wwn.PortWWN, true) == 0) ||
                            (string.Compare(map.RemotePort, wwn.PortWWN, true) == 0)) &&
                            string.Compare(map.LocalPort, localportnames.NameStr, true) == 0 &&
                            map.LUN >= lowMapLun && map.LUN <= highMapLun)
                        {
                            freeLuns.Set(map.LUN - lowMapLun, false);
                        }
                    }

                    // find free lun
                    for (int i = 0; i < freeLuns.Count; i++)
                    {
                        if (freeLuns[i] == true)
                        {
                            mapLunValueToUse = lowMapLun + i;
                            break;
                        }
                    }

                    // When no LUN is free for any one pair, the whole method returns null and the
                    // mappings already in newMapList are not returned.
                    if (mapLunValueToUse == -1)
                    {
                        Logger.WriteEventError("LUN Mapping failed for WWN [{0}], no available LUNs in defined range [{1} – {2}].", wwn.PortWWN, lowMapLun, highMapLun);
                        return null;
                    }

                    // The chosen LUN is limited to 0–255, so masking with byte.MaxValue in the
                    // Create call below keeps its value unchanged.
                    if (mapLunValueToUse > 255 || mapLunValueToUse < 0)
                    {
                        Logger.WriteEventError("Unable to map volume to server, no more valid LUNs available. Next available LUN was {0}.", mapLunValueToUse);
                        return null;
                    }


                    string logMsg = "Using LUN {0} for WWN {1}";
                    Logger.WriteLogDebug(logMsg, mapLunValueToUse, wwn.PortWWN);
                    Logger.WriteLogDebug("Mapping from lport {0} to rport {1} on controller {2}", localportnames.NameStr, wwn.PortWWN, controller.Index);

                    // better do it!
                    MappingObject newMapping = MappingObject.Create(storageCenter, wwn.ServerID, volumeToMap.Index, unchecked((byte)(mapLunValueToUse & byte.MaxValue)), wwn.PortWWN, localportnames.NameStr, controller.Index);
                    if (newMapping == null)
                    {
                        Logger.WriteEventError("Error mapping to server WWN [{0}]. Error message, if any, is below: {1}.", wwn.PortWWN, storageCenter.ErrorString);
                        // A failed creation skips only this port pair; the other pairs are still
                        // tried. As a result, the returned list may be shorter than the number of
                        // pairs, or empty.
                        continue;
                    }

                    newMapList.Add(newMapping);
                }
            }

            return newMapList;
        }

        /// <summary>
        /// Loads the controller given by activeController and adds to the two lists the primary
        /// local ports whose GroupID equals that controller's index, sorted into Fibre Channel and
        /// iSCSI. Other device types are ignored. It returns null when the controller or the port
        /// list cannot be read, or when neither list receives a port. The lists are only appended
        /// to, so the caller should pass them in empty.
        /// </summary>
        private ControllerObject GetControllerToUse(StorageCenter storageCenter, uint activeController, List<RMLocalPortObject> fcLocalPortsToUse, List<RMLocalPortObject> iSCSILocalPortsToUse)
        {
            ControllerObject controller = ControllerObject.Get(storageCenter, activeController);
            if (controller == null)
                return null;

            List<RMLocalPortObject> localports = RMLocalPortObject.GetBulkPrimary(storageCenter);
            if (localports == null)
                return null;
            foreach (RMLocalPortObject localport in localports)
            {
                if (localport.GroupID == controller.Index)
                {
                    if (localport.DevType == RMLocalPortDevType.FC)
                    {
                        fcLocalPortsToUse.Add(localport);
                    }
                    else if (localport.DevType == RMLocalPortDevType.ISCSI)
                    {
                        iSCSILocalPortsToUse.Add(localport);
                    }
                }
            }

            if (fcLocalPortsToUse.Count == 0 && iSCSILocalPortsToUse.Count == 0)
            {
                return null;
            }

            return controller;
        }
        #endregion

    }
    /// <summary>
    /// Holds the result of one MapVolumeList step: the connection used, the source and new view
    /// volumes, the new PITC, the mappings created for the new volume, and both serial numbers.
    /// MaskVolumeList reads the mapping lists, VolumeNew and System from it to undo the work.
    /// </summary>
    [Serializable]
    public class MountVolume
    {

        /// <summary>
        /// Both serial numbers start as empty strings, so a record whose mapping stopped early has
        /// an empty NewVolSerialNumber rather than null.
        /// </summary>
        private string origVolSerialNumber = string.Empty;
        private string newVolSerialNumber = string.Empty;

        /// <summary>
        /// The connection that all storage calls for this record go through, including the
        /// deletions made during cleanup.
        /// </summary>
        private StorageCenter system;
        private VolumeObject volume;
        private PITCObject pitcNew;
        private VolumeObject volumeNew;
        private List<MappingObject> newVolumeMaps;
        private List<MappingObject> volumeMaps;
        private List<MappingProfileObject> volumeProfileMaps;

        public MountVolume()
        {

        }
        public VolumeObject Volume
        {
            get { return this.volume; }
            set { this.volume = value; }
        }

        public VolumeObject VolumeNew
        {
            get { return this.volumeNew; }
            set { this.volumeNew = value; }
        }

        public PITCObject PitcNew
        {
            get { return this.pitcNew; }
            set { this.pitcNew = value; }
        }

        public StorageCenter System
        {
            get { return this.system; }
            set { this.system = value; }
        }

        public List<MappingObject> VolumeMaps
        {
            get { return this.volumeMaps; }
            set { this.volumeMaps = value; }
        }

        public List<MappingObject> NewVolumeMaps
        {
            get { return this.newVolumeMaps; }
            set { this.newVolumeMaps = value; }
        }

        /// <summary>
        /// Backed by the volumeProfileMaps field; filled only on the version 5 and above path,
        /// while NewVolumeMaps is filled only on the older path.
        /// </summary>
        public List<MappingProfileObject> NewVolumeProfiles
        {
            get { return this.volumeProfileMaps; }
            set { this.volumeProfileMaps = value; }
        }


        public string OrigVolSerialNumber
        {
            get { return origVolSerialNumber; }
            set { origVolSerialNumber = value; }
        }

        public string NewVolSerialNumber
        {
            get { return newVolSerialNumber; }
            set { newVolSerialNumber = value; }
        }
    }
}

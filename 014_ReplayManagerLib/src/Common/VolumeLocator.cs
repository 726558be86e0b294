/*
 * Finds a StorageCenter connection for the system that holds a volume, given a serial of the form
 * "hexSystemId-rest". It tries three passes in turn. First it connects straight to the system
 * whose ordinal equals the parsed id. Next it tries each configured system and queries its volumes
 * by serial. Last it searches each system's replays for an app id that contains the serial. It
 * returns the first connection found, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StorageCenterAPI;
using StorageCenterAPI.SCSI;
using StorageCenterAPI.Virtualization;
using StorageCenterAPI.XML;
using ReplayManagerCommon.Common;
using ReplayManagerLib.Communication;
using Logger = Galnoren.Common.Logging.Logger;

namespace ReplayManagerLib.Common
{
    public static class VolumeLocator
    {
        /// <summary>
        /// Passing null makes the overload below read the configured systems from XmlConfig.
        /// </summary>
        public static StorageCenter LocateVolume(string serialNumber)
        {
            return LocateVolume(serialNumber, null);
        }

        public static StorageCenter LocateVolume(string serialNumber, List<SystemInfo> systemInfo)
        {
            Logger.WriteLogDebug("Looking for Storage Center connection for volume serial number {0}", serialNumber);

            if (string.IsNullOrEmpty(serialNumber))
                return null;

            // The serial must contain exactly one '-'. "1A2B-3F" splits into "1A2B" and "3F",
            // while "a-b-c" is rejected.
            string[] serialParts = serialNumber.Split('-');
            if (serialParts.Length != 2)
            {
                Logger.WriteLog("Attempt to locate volume with non-Galnoren SN [{0}]", serialNumber);
                return null;
            }

            uint systemSSN = 0;
            // The first part is parsed as hex with no "0x" prefix: "1A2B" gives 6699.
            if (!uint.TryParse(serialParts[0], System.Globalization.NumberStyles.HexNumber, null, out systemSSN))
            {
                Logger.WriteLog("Unable to parse system ID from SN [{0}]", serialNumber);
                return null;
            }

            if (systemInfo == null)
            {
                // This list is loaded once and used by all three passes.
                systemInfo = XmlConfig.EnumerateSystems();
            }

            // Attempt to connect using the targeted system first
            StorageCenter SC = ConnectionHandler.Connect(systemSSN, systemInfo);
            // This connection is returned without checking that the volume exists on that system.
            if (SC != null)
            {
                return SC;
            }

            // Attmept to connect to all systems by SN, Ordinal, and
            // look for the volume locally
            foreach (SystemInfo si in systemInfo)
            {
                // Each system is tried by its ordinal first, then by its host name.
                SC = ConnectionHandler.Connect((uint)si.Ordinal);

                if (SC == null)
                {
                    SC = ConnectionHandler.ConnectToSC(si.Host);
                }

                if (SC != null)
                {
                    Dictionary<string, string> args = new Dictionary<string, string>(1);
                    // The serial is lowercased for the volume query.
                    args.Add(SCSIVolumeObject.ATTRIBUTE_SerialNumber, serialNumber.ToLower());
                    var volumes = SCSIVolumeObject.GetBulk(SC, args);
                    // The first system in systemInfo order that reports the volume wins.
                    if (volumes != null && volumes.Count > 0)
                    {
                        Logger.WriteLog("Volume with serial number [{0}] found on Storage Center '{1}'", serialNumber, SC.Host);
                        return SC;
                    }
                }
            }

            // if we still can't find anything go back for another
            // attempt and connect to each system by SSN and ID
            // and look at local replays
            foreach (SystemInfo si in systemInfo)
            {
                SC = ConnectionHandler.Connect((uint)si.Ordinal);

                if (SC == null)
                {
                    SC = ConnectionHandler.ConnectToSC(si.Host);
                }

                if (SC != null)
                {
                    List<PITCObject> journalDisks = null;
                    // The regex filter is used only on version 5 and higher. On older systems
                    // journalDisks stays null and the full scan below runs.
                    if (SC.IsVer5AndHigher)
                    {
                        List<XMLFilter> filter = new List<XMLFilter>(1);
                        filter.Add(new XMLFilter(PITCObject.ATTRIBUTE_AppIdStr, serialNumber, RegExEnum.RegexMatch));
                        journalDisks = PITCObject.GetBulkRegEx(SC, filter);
                    }
                    if (journalDisks != null && journalDisks.Count > 0)
                    {
                        Logger.WriteLog("Replay with serial number [{0}] found on Storage Center '{1}'", serialNumber, SC.Host);
                        return SC;
                    }
                    else
                    {
                        // This also runs when the regex query found nothing. It fetches every
                        // replay with three attributes and matches locally.
                        journalDisks = PITCObject.GetBulk(SC, new string[] {PITCObject.ATTRIBUTE_AppIdStr, PITCObject.ATTRIBUTE_Index, PITCObject.ATTRIBUTE_History});
                        foreach (var journalDisk in journalDisks)
                        {
                            // A case-insensitive substring match: serial "ab-1" matches app id
                            // "X_AB-1_Y".
                            if (journalDisk.AppIdStr.ToUpperInvariant().Contains(serialNumber.ToUpperInvariant()))
                            {
                                Logger.WriteLog("Replay with serial number [{0}] found on Storage Center '{1}'", serialNumber, SC.Host);
                                return SC;
                            }
                        }
                    }
                }
            }

            // Reached when no configured system has the volume or a replay of it.
            return null;
        }
    }
}

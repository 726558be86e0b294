/*
 * Builds a list of SystemInfo entries, one per distinct storage system, from the disk drives the
 * host can see. GetDiskInformation walks the DeviceID/PNPDeviceID pairs that GetDiskDrives yields
 * and keeps drives whose PNP ID contains COMPELNT. For each kept drive it asks VolumeUtil for an
 * operational definition string, parses that into key/value pairs, and turns the system name,
 * serial number and address fields into a SystemInfo. Several drives can report the same system,
 * so entries are deduplicated by system name and the first drive seen wins.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Net;
using ReplayManagerCommon.Common;

namespace ReplayManagerCommon.Utils
{
    public class DeviceChecker
    {
        private const string STR_DeviceID = "DeviceID";
        private const string STR_PNPDeviceID = "PNPDeviceID";
        /// <summary>
        /// Keys looked up in the parsed definition; parsing upper-cases keys, so these must stay
        /// upper case to match.
        /// </summary>
        private const string STR_COMPELNT = "COMPELNT";
        private const string STR_MIP = "MIP";
        private const string STR_SYSNAME = "SYSNAME";
        private const string STR_SSN = "SSN";
        private const string STR_ETH0IP = "ETH0IP";

        public static List<SystemInfo> GetDiskInformation()
        {
            VolumeUtil volUtil = new VolumeUtil();
            List<SystemInfo> devices = new List<SystemInfo>();
            // System names already turned into entries; a later drive reporting the same SYSNAME
            // is skipped.
            List<string> uids = new List<string>();
            foreach (KeyValuePair<string, string> drive in GetDiskDrives())
            {
                string device = drive.Key;
                string PnpId = drive.Value;
                if (string.IsNullOrEmpty(PnpId) || PnpId.IndexOf(STR_COMPELNT) < 0)
                    continue;
                            
                string operDef = volUtil.GetDeviceOperDefinition(device);
                if(string.IsNullOrEmpty(operDef))
                    continue;

                Dictionary<string, string> operDefNode = new Dictionary<string, string>();

                // The definition is a '|'-separated list of key:value parts, so
                // "mip:c0a80001|sysname:X" yields keys MIP and SYSNAME. Empty parts are ignored, a
                // repeated key keeps its first value, and any text after a second colon in a part
                // is dropped.
                string[] parts = operDef.Split(new char[] { '|' });
                try
                {
                    foreach (string part in parts)
                    {
                        if (!string.IsNullOrEmpty(part))
                        {
                            // A part with no colon makes innerParts[1] throw; the empty catch then
                            // stops parsing this drive but keeps the pairs already added.
                            string[] innerParts = part.Split(new char[] { ':' });
                            if (!operDefNode.ContainsKey(innerParts[0].ToUpper()))
                                operDefNode.Add(innerParts[0].ToUpper(), innerParts[1]);
                        }
                    }
                }
                catch { }

                // A drive whose definition lacks any of these four keys produces no entry.
                if (operDefNode.ContainsKey(STR_MIP) && operDefNode.ContainsKey(STR_SYSNAME) && operDefNode.ContainsKey(STR_SSN) && operDefNode.ContainsKey(STR_ETH0IP))
                {
                    if (uids.Contains(operDefNode[STR_SYSNAME]))
                        continue;

                    uids.Add(operDefNode[STR_SYSNAME]);

                    string address = string.Empty;
                    SystemInfo system = new SystemInfo();

                    // MIP and ETH0IP are 32-bit hex values, and a MIP of zero falls back to
                    // ETH0IP. A non-hex value here, or a non-decimal SSN below, throws out of the
                    // whole method.
                    int ip = int.Parse(operDefNode[STR_MIP], System.Globalization.NumberStyles.HexNumber);
                    if (ip == 0)
                        ip = int.Parse(operDefNode[STR_ETH0IP], System.Globalization.NumberStyles.HexNumber);
                    // Converting to host order and then taking the bytes least significant first
                    // restores network order on a little-endian machine: hex C0A80001 becomes
                    // 0x0100A8C0, whose bytes C0, A8, 00, 01 print as 192.168.0.1.
                    byte[] bytes = BitConverter.GetBytes(IPAddress.NetworkToHostOrder(ip));
                    address = string.Format("{0}.{1}.{2}.{3}", bytes[0], bytes[1], bytes[2], bytes[3]);

                    system.Ordinal = int.Parse(operDefNode[STR_SSN]);
                    system.Host = address;
                    system.FriendlyName = operDefNode[STR_SYSNAME];
                    system.UserName = "Admin";
                    devices.Add(system);
                }
            }

            return devices;
        }

        /// <summary>
        /// DeviceID and PNPDeviceID of each disk drive. Off Windows there is no WMI, and the
        /// storage stand-in (as for VolumeUtilEx) lists the drives of its data file.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetDiskDrives()
        {
            // Off Windows the pairs come from a type loaded by reflection; Type.GetType with true
            // throws if that type cannot be loaded.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                foreach (KeyValuePair<string, string> drive in (IEnumerable<KeyValuePair<string, string>>)Type.GetType("WindowsStorageStandIn.StorageDevices, WindowsStorageStandIn", true).GetMethod("GetDiskDrives").Invoke(null, null))
                    yield return drive;
                yield break;
            }

            // Because this is an iterator, the searcher and its result collection stay open until
            // the caller's enumeration finishes or is disposed.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT DeviceID, PNPDeviceID FROM Win32_DiskDrive"))
            {
                using (ManagementObjectCollection collection = searcher.Get())
                {
                    foreach (ManagementObject moItem in collection)
                    {
                        // Each management object is disposed only when the caller asks for the
                        // next item or stops enumerating.
                        using (moItem)
                        {
                            yield return new KeyValuePair<string, string>((string)moItem[STR_DeviceID], (string)moItem[STR_PNPDeviceID]);
                        }
                    }
                }
            }
        }
    }
}

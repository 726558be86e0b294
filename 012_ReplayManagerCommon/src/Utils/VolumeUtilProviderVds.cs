/*
 * Implements IVolumeUtilProvider with the Win32 WMI classes in the default namespace.
 * GatherVolumeInfo first maps each volume id to the directories it is mounted on, using
 * Win32_MountPoint. It then lists volumes from Win32_Volume and attaches each volume's caption
 * plus any mapped directories. GetDiskInfo reads Win32_DiskDrive, takes serial numbers from
 * Win32_PhysicalMedia instead when the OS major version is 5, and keys the disks by number. CSV,
 * shadow-copy and remote-disk work is handed to VolumeUtilProviderCommon.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Galnoren.Common.Logging;
using System.Text.RegularExpressions;
using ReplayManagerCommon.Cluster;

namespace ReplayManagerCommon.Utils
{
    class VolumeUtilProviderVds : IVolumeUtilProvider
    {
        /// <summary>
        /// Pulls the quoted value out of a WMI reference string: for
        /// Win32_Directory.Name="C:\\Data\\Mnt" the Value group is C:\\Data\\Mnt. Both groups are
        /// greedy, so Ref runs up to the last =" that can still be matched, and Value runs to the
        /// last quote.
        /// </summary>
        static Regex fixMountPointRef = new Regex(@"(?<Ref>.+)=""(?<Value>.+)""", RegexOptions.Compiled);

        public void GetCsvVolumeInfo(Dictionary<string, ClusterSharedVolumeInfo> csvList, Dictionary<uint, DiskInfoClass> diskDevices, Dictionary<string, VolumeInfoClass> tmpVolumeInfoByName, Dictionary<string, VolumeInfoClass> tmpVolumeInfoByPath)
        {
            VolumeUtilProviderCommon.GetCsvVolumeInfo(csvList, diskDevices, tmpVolumeInfoByName, tmpVolumeInfoByPath);
        }//func

        public List<ShadowInfoClass> GatherShadowCopyInfo()
        {
            return VolumeUtilProviderCommon.GatherShadowCopyInfo();
        }//func

        /// <summary>
        /// Runs in two passes, mount points first, so the second pass can attach them. A failure in
        /// the first pass is only logged, and volumes then carry just their caption. A failure in
        /// the second pass returns the volumes read so far.
        /// </summary>
        public List<VolumeInfoClass> GatherVolumeInfo()
        {
            List<VolumeInfoClass> volumeList = new List<VolumeInfoClass>();
            Dictionary<string, List<string>> mountPathsLookup = new Dictionary<string, List<string>>();
            try
            {
                using (ManagementObjectSearcher searcher32 = new ManagementObjectSearcher("SELECT Volume, Directory FROM Win32_MountPoint"))
                {
                    using (ManagementObjectCollection volumes32 = searcher32.Get())
                    {
                        foreach (ManagementObject mo in volumes32)
                        {
                            using (mo)
                            {
                                // Reference values double their backslashes, so the Unescape calls
                                // below turn C:\\Data\\Mnt into C:\Data\Mnt. The unescaped volume
                                // must equal the Win32_Volume DeviceID for the later lookup to
                                // hit. A string the regex does not match gives an empty value.
                                string directory = fixMountPointRef.Match(mo["Directory"].ToString()).Groups["Value"].Value;
                                string volume = fixMountPointRef.Match(mo["Volume"].ToString()).Groups["Value"].Value;
                                string directoryUnescaped = System.Text.RegularExpressions.Regex.Unescape(directory);
                                string volumeUnescaped = System.Text.RegularExpressions.Regex.Unescape(volume);
                                // A list per volume, because several directories can mount the
                                // same volume.
                                if (!mountPathsLookup.ContainsKey(volumeUnescaped))
                                    mountPathsLookup[volumeUnescaped] = new List<string>(1);
                                mountPathsLookup[volumeUnescaped].Add(directoryUnescaped);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Error getting mountpoint info: {0}", e);
            }

            try
            {
                using (ManagementObjectSearcher searcher32 = new ManagementObjectSearcher("SELECT DeviceID, Caption, Label, FileSystem FROM Win32_Volume WHERE DriveType = 3"))
                {
                    using (ManagementObjectCollection volumes32 = searcher32.Get())
                    {
                        foreach (ManagementObject mo in volumes32)
                        {
                            using (mo)
                            {
                                //DeviceID includes prefix '\\?\Volume{' and suffix '}\' eg: '\\?\Volume{1d1fa735-d7f3-11d9-8c8e-00110a3ebd70}\'
                                VolumeInfoClass volumeInfo = new VolumeInfoClass()
                                {
                                    VolumeDeviceID = (string)mo["DeviceID"],
                                    VolumeLabel = (string)(mo["Label"] ?? string.Empty),
                                    Filesystem = (string)(mo["FileSystem"] ?? string.Empty)
                                };
                                // The caption is always added first, and directories from the
                                // lookup follow it.
                                volumeInfo.AddVolumeMountPoint((string)mo["Caption"]);
                                if (mountPathsLookup.ContainsKey(volumeInfo.VolumeDeviceID))
                                    volumeInfo.AddVolumeMountPoints(mountPathsLookup[volumeInfo.VolumeDeviceID]);
                                volumeList.Add(volumeInfo);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Error getting volume info: {0}", e);
            }
            return volumeList;
        }

        /// <summary>
        /// When the OS major version is 5, lookup maps PhysicalMedia Tag to serial number, and its
        /// being non-null tells the disk loop to use it. Otherwise lookup stays null and the serial
        /// number comes straight from Win32_DiskDrive.
        /// </summary>
        public Dictionary<uint, DiskInfoClass> GetDiskInfo(VolumeUtil volumeUtil)
        {
            Dictionary<uint, DiskInfoClass> diskInfo = new Dictionary<uint, DiskInfoClass>();
            ManagementObjectSearcher searcher = null;
            Dictionary<string, string> lookup = null;
            try
            {
                // In Win2003, the DiskDrive.SerialNumber may be empty.  We can lookup the serial numbers difference with PhysicalMedia (fixed media only).
                if (System.Environment.OSVersion.Version.Major == 5)
                {
                    searcher = new ManagementObjectSearcher(@"SELECT DeviceID, Caption FROM Win32_DiskDrive");
                    lookup = new Dictionary<string, string>();
                    try
                    {
                        using (ManagementObjectSearcher medias = new ManagementObjectSearcher(@"SELECT Tag, SerialNumber FROM Win32_PhysicalMedia"))
                        {
                            using (ManagementObjectCollection mediaCollection = medias.Get())
                            {
                                foreach (ManagementObject media in mediaCollection)
                                {
                                    using (media)
                                    {
                                        string tag = media["Tag"] as string;
                                        string serialNumber = media["SerialNumber"] as string;
                                        // Rows lacking a tag or a serial number are skipped. A
                                        // repeated tag makes Add throw, which ends this pass
                                        // through the catch below and keeps the entries added so
                                        // far.
                                        if (!string.IsNullOrEmpty(tag) && !string.IsNullOrEmpty(serialNumber))
                                                lookup.Add(tag, serialNumber);
                                    }
                                }
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        Logger.WriteLog("Error getting Win32_PhysicalMedia. {0}", e.ToString());
                    }
                }
                else
                {
                    searcher = new ManagementObjectSearcher(@"SELECT DeviceID, Caption, SerialNumber FROM Win32_DiskDrive");
                }
                try
                {
                    using (ManagementObjectCollection dds = searcher.Get())
                    {
                        foreach (ManagementObject dd in dds)
                        {
                            using (dd)
                            {
                                try
                                {
                                    DiskInfoClass diskDevice = new DiskInfoClass();
                                    diskDevice.DiskDeviceID = (string)dd["DeviceID"];
                                    diskDevice.DiskCaption = (string)dd["Caption"];
                                    if (lookup != null)
                                    {
                                        // Tag is matched to DeviceID exactly; a disk without a
                                        // match is left with no serial number.
                                        if (lookup.ContainsKey(diskDevice.DiskDeviceID))
                                            diskDevice.DiskSerialNumber = lookup[diskDevice.DiskDeviceID];
                                    }
                                    else
                                    {
                                        diskDevice.DiskSerialNumber = (string)dd["SerialNumber"];
                                    }
                                    volumeUtil.GetDiskDevice(diskDevice);
                                    Logger.WriteLog("Found disk info : device id [{0}], caption [{1}], operating definition [{2}]", diskDevice.DiskDeviceID, diskDevice.DiskCaption, diskDevice.DiskOperDefinition);
                                    // Keyed by DiskNumber as it stands after GetDiskDevice, since
                                    // this method does not set it. A duplicate key or any other
                                    // per-disk error is dropped silently by the empty catch.
                                    diskInfo.Add(diskDevice.DiskNumber, diskDevice);
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Get disk error: {0}", e.ToString());
                }
                return diskInfo;
            }
            finally
            {
                // searcher is assigned in one of two branches instead of a using block, so it is
                // disposed here even when a query throws.
                if (searcher != null)
                    searcher.Dispose();
            }
        }//func

        public DiskInfoClass GetRemoteDiskInfo(string owner, uint diskNumber)
        {
            return VolumeUtilProviderCommon.GetRemoteDiskInfo(owner, diskNumber);
        }
    }//class
}//namespace

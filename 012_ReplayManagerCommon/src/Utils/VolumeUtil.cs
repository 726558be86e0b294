using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Galnoren.Common.Logging;
using Microsoft.Win32.SafeHandles;

namespace ReplayManagerCommon.Utils
{
    /// <summary>
    /// Device-level questions about disks and volumes: which disks a volume lies on, which
    /// partition holds a path, and what a disk reports about itself (inquiry data). On Windows
    /// these are answered by the storage drivers. Elsewhere there is no such driver, and the
    /// storage stand-in (WindowsStorageStandIn.StorageDevices, loaded by name) answers from its
    /// data file.
    /// </summary>
    public class VolumeUtil
    {
        private const string StandInTypeName = "WindowsStorageStandIn.StorageDevices, WindowsStorageStandIn";

        private const uint GENERIC_READ = 0x80000000;
        private const uint FILE_SHARE_READ = 1;
        private const uint FILE_SHARE_WRITE = 2;
        private const uint OPEN_EXISTING = 3;
        private const uint IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS = 0x00560000;
        private const uint IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x002D1080;
        private const uint IOCTL_STORAGE_QUERY_PROPERTY = 0x002D1400;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle hDevice, uint dwIoControlCode, IntPtr lpInBuffer, uint nInBufferSize, IntPtr lpOutBuffer, uint nOutBufferSize, out uint lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumePathName(string lpszFileName, StringBuilder lpszVolumePathName, uint cchBufferLength);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumeNameForVolumeMountPoint(string lpszVolumeMountPoint, StringBuilder lpszVolumeName, uint cchBufferLength);

        private static bool OnWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        private static object CallStandIn(string method, params object[] args)
        {
            Type standIn = Type.GetType(StandInTypeName, true);
            try
            {
                return standIn.GetMethod(method).Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Numbers of the disks that hold the volume's extents.
        /// </summary>
        public List<uint> GetVolumeExtents(string volumeId)
        {
            if (!OnWindows)
            {
                return new List<uint>((uint[])CallStandIn("GetVolumeExtents", volumeId));
            }

            List<uint> disks = new List<uint>();
            using (SafeFileHandle volume = OpenDevice(volumeId))
            {
                // VOLUME_DISK_EXTENTS: a count, then 24-byte DISK_EXTENT records starting at offset 8.
                int size = 8 + 24 * 32;
                IntPtr buffer = Marshal.AllocHGlobal(size);
                try
                {
                    uint returned;
                    if (!DeviceIoControl(volume, IOCTL_VOLUME_GET_VOLUME_DISK_EXTENTS, IntPtr.Zero, 0, buffer, (uint)size, out returned, IntPtr.Zero))
                        throw new Win32Exception(Marshal.GetLastWin32Error());

                    int count = Marshal.ReadInt32(buffer);
                    for (int i = 0; i < count; i++)
                    {
                        uint disk = (uint)Marshal.ReadInt32(buffer, 8 + 24 * i);
                        if (!disks.Contains(disk))
                            disks.Add(disk);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }
            return disks;
        }

        /// <summary>
        /// Fills the disk's inquiry data: vendor, product, revision, serial number (when the query
        /// left it empty) and the Storage Center operating definition.
        /// </summary>
        public void GetDiskDevice(DiskInfoClass diskDevice)
        {
            if (!OnWindows)
            {
                CallStandIn("FillDiskDevice", diskDevice);
                return;
            }

            using (SafeFileHandle disk = OpenDevice(diskDevice.DiskDeviceID))
            {
                // STORAGE_PROPERTY_QUERY { StorageDeviceProperty, PropertyStandardQuery }
                IntPtr query = Marshal.AllocHGlobal(12);
                IntPtr buffer = Marshal.AllocHGlobal(1024);
                try
                {
                    Marshal.WriteInt32(query, 0, 0);
                    Marshal.WriteInt32(query, 4, 0);
                    Marshal.WriteInt32(query, 8, 0);
                    uint returned;
                    if (!DeviceIoControl(disk, IOCTL_STORAGE_QUERY_PROPERTY, query, 12, buffer, 1024, out returned, IntPtr.Zero))
                        throw new Win32Exception(Marshal.GetLastWin32Error());

                    // STORAGE_DEVICE_DESCRIPTOR: DeviceType at 8, string offsets at 12..24.
                    diskDevice.DistDevType = Marshal.ReadByte(buffer, 8);
                    diskDevice.DiskVendorID = ReadDescriptorString(buffer, Marshal.ReadInt32(buffer, 12));
                    diskDevice.DiskProductID = ReadDescriptorString(buffer, Marshal.ReadInt32(buffer, 16));
                    diskDevice.DiskProductRev = ReadDescriptorString(buffer, Marshal.ReadInt32(buffer, 20));
                    if (string.IsNullOrEmpty(diskDevice.DiskSerialNumber))
                        diskDevice.DiskSerialNumber = ReadDescriptorString(buffer, Marshal.ReadInt32(buffer, 24));
                }
                finally
                {
                    Marshal.FreeHGlobal(query);
                    Marshal.FreeHGlobal(buffer);
                }
            }
            diskDevice.DiskOperDefinition = GetDeviceOperDefinition(diskDevice.DiskDeviceID);
        }

        /// <summary>
        /// The Storage Center's description of the volume behind a disk, "KEY:value|..." with the
        /// keys named in DiskInfoClass (SSN, VOL, CID, MIP, VolName, ETH0IP, SysName); empty for
        /// other disks.
        /// </summary>
        public string GetDeviceOperDefinition(string deviceName)
        {
            if (!OnWindows)
            {
                return (string)CallStandIn("GetDeviceOperDefinition", deviceName);
            }

            // The vendor inquiry page that carries this text is not part of the source.
            Logger.WriteLog("Operating definition inquiry is not available for [{0}]", deviceName);
            return string.Empty;
        }

        /// <summary>
        /// Clears the snapshot marking the Storage Center keeps for the disk, so a view volume
        /// mounted from a replay is seen as a plain disk.
        /// </summary>
        public static bool ResetSnapshotInfo(string deviceName)
        {
            if (!OnWindows)
            {
                return (bool)CallStandIn("ResetSnapshotInfo", deviceName);
            }

            // The vendor command that does this is not part of the source.
            Logger.WriteLog("Snapshot reset is not available for [{0}]", deviceName);
            return false;
        }

        /// <summary>
        /// Disk number and one-based partition number of a volume device
        /// (\\?\Volume{...}\ or a drive such as C:).
        /// </summary>
        public static bool GetPartitionOnDriveFromVolumeDevice(string volumeDevice, out uint driveNumber, out uint partitionNumber)
        {
            driveNumber = 0;
            partitionNumber = 0;
            if (!OnWindows)
            {
                object[] args = new object[] { volumeDevice, driveNumber, partitionNumber };
                bool found = (bool)CallStandIn("GetPartitionOnDriveFromVolumeDevice", args);
                driveNumber = (uint)args[1];
                partitionNumber = (uint)args[2];
                return found;
            }

            try
            {
                using (SafeFileHandle volume = OpenDevice(volumeDevice))
                {
                    // STORAGE_DEVICE_NUMBER { DeviceType, DeviceNumber, PartitionNumber }
                    IntPtr buffer = Marshal.AllocHGlobal(12);
                    try
                    {
                        uint returned;
                        if (!DeviceIoControl(volume, IOCTL_STORAGE_GET_DEVICE_NUMBER, IntPtr.Zero, 0, buffer, 12, out returned, IntPtr.Zero))
                            return false;
                        driveNumber = (uint)Marshal.ReadInt32(buffer, 4);
                        partitionNumber = (uint)Marshal.ReadInt32(buffer, 8);
                        return true;
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLog("Unable to get the partition of [{0}]: {1}", volumeDevice, e.Message);
                return false;
            }
        }

        /// <summary>
        /// One-based number of the partition that holds the path; 0 when it cannot be found.
        /// </summary>
        public ulong GetPartitionOnDrive(string path)
        {
            string volumeDevice = path;
            if (OnWindows)
            {
                StringBuilder mountPoint = new StringBuilder(1024);
                StringBuilder volumeName = new StringBuilder(1024);
                if (!GetVolumePathName(path, mountPoint, (uint)mountPoint.Capacity) ||
                    !GetVolumeNameForVolumeMountPoint(mountPoint.ToString(), volumeName, (uint)volumeName.Capacity))
                {
                    return 0;
                }
                volumeDevice = volumeName.ToString();
            }

            uint driveNumber, partitionNumber;
            return GetPartitionOnDriveFromVolumeDevice(volumeDevice, out driveNumber, out partitionNumber) ? partitionNumber : 0;
        }

        private static SafeFileHandle OpenDevice(string deviceName)
        {
            // Device paths are opened without the trailing backslash, which would open the root
            // directory instead of the device.
            SafeFileHandle handle = CreateFile(deviceName.TrimEnd('\\'), GENERIC_READ, FILE_SHARE_READ | FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);
            if (handle.IsInvalid)
                throw new Win32Exception(Marshal.GetLastWin32Error());
            return handle;
        }

        private static string ReadDescriptorString(IntPtr buffer, int offset)
        {
            return offset == 0 ? string.Empty : (Marshal.PtrToStringAnsi(buffer + offset) ?? string.Empty).Trim();
        }
    }
}

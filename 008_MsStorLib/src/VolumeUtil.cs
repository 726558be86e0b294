/*
 * Asks the storage stack which disk and partition hold a volume, by opening the volume device and
 * sending IOCTL_STORAGE_GET_DEVICE_NUMBER to it. Every failure, including a null or empty name, is
 * traced and reported as false with both outputs left at 0.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace MsStorLib
{
    internal static class VolumeUtil
    {
        private const uint IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x002D1080;

        /// <summary>
        /// Mirrors the native output buffer of that control code: three 32-bit fields, 12 bytes, in
        /// this order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct STORAGE_DEVICE_NUMBER
        {
            public uint DeviceType;
            public uint DeviceNumber;
            public uint PartitionNumber;
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern SafeFileHandle CreateFile(string lpFileName, EFileAccess dwDesiredAccess, EFileShare dwShareMode,
            IntPtr lpSecurityAttributes, ECreationDisposition dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool DeviceIoControl(SafeFileHandle hDevice, uint dwIoControlCode, IntPtr lpInBuffer, uint nInBufferSize,
            out STORAGE_DEVICE_NUMBER lpOutBuffer, uint nOutBufferSize, out uint lpBytesReturned, IntPtr lpOverlapped);

        /// <summary>
        /// Finds the disk number and the one-based partition number that hold a volume device such
        /// as \\?\Volume{guid}\ (the trailing backslash is dropped to open the device itself).
        /// </summary>
        public static bool GetPartitionOnDriveFromVolumeDevice(string volumeDevice, out uint driveNumber, out uint partitionNumber)
        {
            // Outputs are set first so each early return leaves them at 0.
            driveNumber = 0;
            partitionNumber = 0;
            if(string.IsNullOrEmpty(volumeDevice))
            {
                return false;
            }

            try
            {
                // Zero desired access opens the device for queries only, without read or write
                // rights, and the share flags keep it from conflicting with other open handles;
                // using closes the handle on every path.
                using(SafeFileHandle handle = CreateFile(volumeDevice.TrimEnd('\\'), 0, EFileShare.Read | EFileShare.Write,
                    IntPtr.Zero, ECreationDisposition.OpenExisting, 0, IntPtr.Zero))
                {
                    if(handle.IsInvalid)
                    {
                        // GetLastWin32Error gives the real error code because the import sets
                        // SetLastError.
                        Trace.WriteLine($"Unable to open {volumeDevice} [{Marshal.GetLastWin32Error()}]", Utils.GetCurrentMethodName());
                        return false;
                    }

                    if(!DeviceIoControl(handle, IOCTL_STORAGE_GET_DEVICE_NUMBER, IntPtr.Zero, 0, out STORAGE_DEVICE_NUMBER number,
                        (uint)Marshal.SizeOf(typeof(STORAGE_DEVICE_NUMBER)), out uint returned, IntPtr.Zero))
                    {
                        Trace.WriteLine($"Unable to get device number of {volumeDevice} [{Marshal.GetLastWin32Error()}]", Utils.GetCurrentMethodName());
                        return false;
                    }

                    driveNumber = number.DeviceNumber;
                    partitionNumber = number.PartitionNumber;
                    return true;
                }
            }
            catch(Exception exc)
            {
                // Any exception from the native calls or their marshalling is logged with its
                // message and turned into false.
                Trace.WriteLine($"Exception getting device number of {volumeDevice}: {exc.Message}", Utils.GetCurrentMethodName());
                return false;
            }
        }
    }
}

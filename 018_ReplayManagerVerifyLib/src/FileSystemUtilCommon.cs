/*
 * Helpers shared by the backends that create and remove per-disk, per-partition mount folders laid
 * out as base\mounts\serial\partition\.
 */
using System.IO;
using Galnoren.Common.Logging;

namespace ReplayManagerVerifyLib
{
    public static class FileSystemUtilCommon
    {
        public static string GetMountPath(string mountPathBase, ulong partition, string serialNumber)
        {
            string mountPath = string.Format(@"{0}\mounts\{1}\{2}\", mountPathBase, serialNumber, partition);
            if (!Directory.Exists(mountPath))
            {
                Directory.CreateDirectory(mountPath);
                Logger.WriteLogDebug("Created directory: [{0}]", mountPath);
            }
            return mountPath;
        }

        public static void RemoveMountPoint(string path)
        {
            // Expects path to end with a separator, as GetMountPath returns it:
            // "C:\App\mounts\S1\0\" is trimmed to "C:\App\mounts\S1\0", whose parent
            // "C:\App\mounts\S1" is removed below once it holds no subdirectories.
            string parent = Directory.GetParent(path.Substring(0, path.Length - 1)).FullName;

            // Remove mount point only if it exists
            if (Directory.Exists(path))
            {
                Directory.Delete(path);
            }

            // Remove whole partition mount directory if it is empty
            if (Directory.Exists(parent) && Directory.GetDirectories(parent).Length == 0)
            {
                Directory.Delete(parent);
            }
        }
    }
}

/*
 * Picks one storage backend when constructed and forwards every IFileSystemUtil call to it
 * unchanged, so callers get mount, rescan and disk-arrival operations without knowing which
 * backend runs. The choice stays fixed for the object's lifetime in the read-only field.
 */
using System.Collections.Generic;
using ReplayManagerCommon.Utils;

namespace ReplayManagerVerifyLib
{
    /// <summary>
    /// Because logic for file system operations differs depending on Win2k8/Win2k12, this class serves as a blank
    /// class for the interface.
    /// </summary>
    public class FileSystemUtil : IFileSystemUtil
    {
        private readonly IFileSystemUtil fsu;
        public FileSystemUtil()
        {
            // On Windows 2012 or later, as reported by WindowsUtil.IsWindows2012Up, the
            // SMAPI-based implementation is used; otherwise VdsFileSystemUtil is used.
            if (WindowsUtil.IsWindows2012Up())
                fsu = new SmapiFileSystemUtil();
            else
                fsu = new VdsFileSystemUtil();
        }

        public void Reload()
        {
            fsu.Reload();
        }

        public bool Rescan()
        {
            return fsu.Rescan();
        }

        public void RestartDiskService()
        {
            fsu.RestartDiskService();
        }

        public Dictionary<string, Dictionary<ulong, string>> GetVolumeMountPoints(Dictionary<string, List<ulong>> serialNumbers)
        {
            return fsu.GetVolumeMountPoints(serialNumbers);
        }

        public void RemoveVolumeMountPoints(Dictionary<string, Dictionary<ulong, string>> mountPaths)
        {
            fsu.RemoveVolumeMountPoints(mountPaths);
        }

        public bool CheckIfVolumesHaveArrived(IEnumerable<string> serialNumbers)
        {
            return fsu.CheckIfVolumesHaveArrived(serialNumbers);
        }
    }
}

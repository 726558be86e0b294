/*
 * Contract for disk handling around verification: reload, rescan or restart the disk service,
 * mount volumes by disk serial and partition, remove those mounts, and check disk arrival.
 */
using System.Collections.Generic;

namespace ReplayManagerVerifyLib
{
    public interface IFileSystemUtil
    {
        void Reload();

        bool Rescan();

        void RestartDiskService();

        Dictionary<string, Dictionary<ulong, string>> GetVolumeMountPoints(Dictionary<string, List<ulong>> serialNumbers);

        void RemoveVolumeMountPoints(Dictionary<string, Dictionary<ulong, string>> mountPaths);

        bool CheckIfVolumesHaveArrived(IEnumerable<string> serialNumbers);
    }
}

using System.Collections.Generic;
using ReplayManager.Data.Model;

namespace ReplayManagerRequestor
{
    /// <summary>
    /// Callback for writing a formatted report line for a backup set and restore point; args fill
    /// the format string.
    /// </summary>
    public delegate void ReportLogDelegate(BackupSet backupSet, RestorePoint restorePoint, string reportString, params object[] args);

    /// <summary>
    /// Disk operations used around snapshot volumes; SetCallBacks supplies logging and mount point
    /// name lookup.
    /// </summary>
    interface IDiskUtil
    {
        /// <summary>
        /// requiredChange tells whether the hidden flag had to change or was already in the
        /// requested state.
        /// </summary>
        bool SetHiddenFlag(string volumeDeviceName, bool setHidden, out bool requiredChange);

        /// <summary>
        /// Reset the VSS flags on volumes for this restore point
        /// </summary>
        /// <returns>List of unique volumes that flags could not 
        /// be reset on</returns>
        List<string> ClearVolumeSnapshotFlags(RestorePoint restorePoint, List<string> uniqueVolumes);

        /// <summary>
        /// Allow Diskpart log writing.
        /// </summary>
        /// <param name="log">callback for report logging</param>
        /// <param name="getUniqueVolumeNameForMountPoint">callback for getting unique volume name</param>
        void SetCallBacks(ReportLogDelegate log, System.Func<string, string> getUniqueVolumeNameForMountPoint);
    }
}

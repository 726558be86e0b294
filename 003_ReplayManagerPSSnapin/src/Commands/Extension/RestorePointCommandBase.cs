/*
 * Converts an API restore point into the snap-in's RestorePoint, the shape that the restore point
 * cmdlets and Submit-RMBackupSet write to the pipeline. Scalar fields are copied directly, the
 * verification and backup states become strings, and component names are trimmed with blanks
 * dropped. Null saved components are skipped, and each snapshot becomes a SnapshotDetail.
 */
using System.Collections.ObjectModel;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    /// Base class for restore point cmdlets
    /// </summary>
    internal abstract class RestorePointCommandBase : ExtensionCommandBase
    {
        #region Utilities

        /// <summary>
        /// Converts a restore point from the api to a ps restore point
        /// </summary>
        /// <param name="restorePoint">restore point object to convert</param>
        /// <returns>converted restore point object</returns>
        internal static RestorePoint CreateRestorePoint(RMRestorePoint restorePoint)
        {
            // Verified and BackupState are stored as their ToString text, so callers compare
            // against names rather than enum values.
            RestorePoint rp = new RestorePoint
            {
                BackupSetID = restorePoint.BackupSetID,
                BackupSet = restorePoint.BackupSubject,
                Created = restorePoint.Created,
                SnapshotSetID = restorePoint.SnapshotSetID,
                SnapshotType = restorePoint.SnapshotType,
                BackupType = restorePoint.BackupType,
                Keep = restorePoint.Keep,
                Notes = restorePoint.Notes,
                VerificationState = restorePoint.Verified.ToString(),
                BackupState = restorePoint.BackupState.ToString(),
                Status = restorePoint.Status,
                Extension = restorePoint.Extension,
                Options = new Collection<string>(restorePoint.ExtensionOptions)
            };

            // Names are trimmed before storing; for example "  SQL01 " is kept as "SQL01", while "
            // " trims to empty and is dropped.
            foreach (string comp in restorePoint.Components)
            {
                // Skip blank component names
                string tmp = comp.Trim();

                if (!string.IsNullOrEmpty(tmp))
                {
                    rp.components.Add(tmp);
                }
            }

            // Null entries are skipped, so SavedComponents holds only real entries.
            foreach (RMSavedComponentInfo comp in restorePoint.SavedComponents)
            {
                if (comp != null)
                {
                    rp.SavedComponents.Add(comp);
                }
            }

            foreach (RMSnapshot snap in restorePoint.Snapshots)
            {
                // Mount points are renamed on copy: OriginalMountPoint becomes OriginalAccessPath
                // and ExposedMountPoint becomes ExposedAccessPath.
                SnapshotDetail detail = new SnapshotDetail
                {
                    SnapshotID = snap.SnapshotID,
                    OriginalAccessPath = snap.OriginalMountPoint,
                    ExposedAccessPath = snap.ExposedMountPoint,
                    FileSystem = snap.FileSystem,
                    Attributes = snap.Attributes
                };

                rp.snapshots.Add(detail);
            }

            return rp;
        }
        #endregion
    }
}

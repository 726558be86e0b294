/*
 * Deletes a backup set and all of its restore points as an asynchronous public-API command,
 * reporting each stage through a ServiceProgressReporter. Run re-reads the set by ID and refuses
 * to go on while any restore point is mid-backup. It then saves the set as partially deleted with
 * no schedule, removes the snapshots one by one, and deletes the record. GetResult reads the state
 * that Run leaves behind: a Success node, or an error element when the reporter holds a failure
 * message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ReplayManager.Data.Model;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.Common;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
    public class BackupSetDeleteProcess : IAsyncCommand
    {
        #region Properties

        public ServiceProgressReporter ProgressReport { get; private set; }

        #endregion

        /// <summary>
        /// Only the ID is kept. Run fetches a fresh copy of the set, so it acts on the stored state
        /// rather than on the object passed to the constructor.
        /// </summary>
        private Guid setId;
        private String applicationType;
        /// <summary>
        /// Run fills this with a Success node only when every step finishes. GetResult overwrites
        /// it with an error element on failure.
        /// </summary>
        private StringBuilder result = new StringBuilder();

        #region Constructors

        public BackupSetDeleteProcess(BackupSet backupSet, string applicationType)
        {
            // There are six base steps. Run adds one more per restore point once it knows how many
            // there are.
            ProgressReport = new ServiceProgressReporter("Delete backup set", 6);
            setId = backupSet.BackupSetID;
            this.applicationType = applicationType;
            ProgressReport.SetGuidsAndExtension(backupSet, null, applicationType);
        }
        #endregion

        public void Run()
        {
            ProgressReport.IncrementProgress();
            ProgressReport.ProgressText = "Locating backup set";

            BackupSet backupSet = BackupSet.GetBackupSet(setId);
            // These early failures return before the try block, so the finally step that
            // replicates and calls ProcessComplete does not run for them.
            if (backupSet == null)
            {
                ProgressReport.ProcessFailed(string.Format("Backup set {0} was not found.", setId));
                return;
            }

            // Any restore point that is still being backed up blocks the whole delete. Nothing has
            // been changed yet at this point.
            foreach (RestorePoint restorePoint in backupSet.RestorePoints)
            {
                if (restorePoint.BackupState == BackupStatus.BackupInProgress)
                {
                    ProgressReport.ProcessFailed("There is a backup in progress.  Please wait for that to complete before deleting the backup set.");
                    return;
                }
            }

            ProgressReport.IncrementProgress();
            ProgressReport.ProgressText = "Removing schedule";

            // The schedule is cleared, and the partial-delete state is saved and sent to cluster
            // nodes, before any snapshot is touched. If a later step fails, the set is left in
            // this state.
            backupSet.Schedule = null;
            backupSet.Deleted = ReplayManagerAPI.Extension.DeletionStateEnum.PartialDeleteInProgress;
            backupSet.Save();
            ClusterSync.NotifyNodesBackupSet(backupSet.LastModified);

            try
            {
                ProgressReport.IncrementProgress();
                ProgressReport.ProgressText = "Removing restore points";
                // Copying into a list fixes the count used for progress and for the loop bound
                // before any restore point is removed. With three restore points the step total
                // goes from 6 to 9, and the text reads "Removing restore point 1 of 3" through "3
                // of 3".
                List<RestorePoint> restorePoints = new List<RestorePoint>();
                restorePoints.AddRange(backupSet.RestorePoints);
                ProgressReport.ProgressStepTotal += restorePoints.Count;

                for (int i = 0; i < restorePoints.Count; i++)
                {
                    ProgressReport.IncrementProgress();
                    ProgressReport.ProgressText = string.Format("Removing restore point {0} of {1}", i + 1, restorePoints.Count);

                    VSSRequestor vssDeleteGalnorenRequestor = new VSSRequestor();
                    // Each restore point first tries RunVssDeleteGalnoren. Only when that returns
                    // false does it fall back to importing the snapshot set and deleting it
                    // through VSS.
                    if (!vssDeleteGalnorenRequestor.RunVssDeleteGalnoren(backupSet, restorePoints[i]))
                    {
                        VSSRequestor vssImportRequestor = new VSSRequestor();
                        if (vssImportRequestor.RunVSSImport(backupSet, restorePoints[i]))
                        {
                            VSSRequestor vssDeleteRequestor = new VSSRequestor();
                            if (vssDeleteRequestor.RunVSSDelete(backupSet, restorePoints[i]))
                            {
                                continue;
                            }
                            else
                            {
                                ProgressReport.ProcessFailed("Error deleting snapshot set. Check event log for VSS errors. Snapshot set could have been modified outside of Replay Manager.");
                                return;
                            }
                        }
                        else
                        {
                            // If the import fails for a restore point whose backup had failed,
                            // only its record is removed and the loop goes on. Any other import
                            // failure stops the delete.
                            if (restorePoints[i].BackupState == BackupStatus.Failed)
                            {
                                VSSRequestor.RemoveRestorePointRecord(backupSet, restorePoints[i]);
                            }
                            else
                            {
                                ProgressReport.ProcessFailed("Error importing snapshot set for deletion. Check event log for VSS errors. Snapshot set could have been modified outside of Replay Manager.");
                                return;
                            }

                        }
                    }
                }

                ProgressReport.IncrementProgress();
                ProgressReport.ProgressText = "Deleting backup set";

                BackupSet.Delete(backupSet);

                Logger.WriteEvent(string.Format("Backup set [{0}] was deleted successfully", backupSet.BackupSetID));

                ClusterSync.NotifyNodesBackupSet(backupSet.LastModified);
            }
            catch (Exception ex)
            {
                // An exception at any point after the partial-delete save ends up here. The result
                // stays empty, so GetResult returns the error element.
                Logger.WriteLog(ex.ToString());
                ProgressReport.ProcessFailed(string.Format("Error deleting backup set. If this problem persists please contact support for assistance. \r\n{0}", ex.Message));
                return;
            }
            finally
            {
                // This runs on success, on the failure returns inside the loop and after an
                // exception. In the failure cases, replication and ProcessComplete follow
                // ProcessFailed.
                VSSRequestor.ReplicateToCopyPathAsync();
                ProgressReport.ProcessComplete();
            }

            // This is reached only when the try block completes without returning.
            XmlUtil.AddXmlNode(result, "Success", 1);
        }

        public string GetResult()
        {
            // The result is replaced only when the reporter failed with a non-empty message. A
            // failure without a message returns whatever the result holds.
            if (ProgressReport.Failed && !String.IsNullOrEmpty(ProgressReport.ErrorMessage))
            {
                result.Remove(0, result.Length);
                result.AppendFormat("<rmCommandResult>{0}</rmCommandResult>", XmlUtil.FormatXmlNode("errorMessage", ProgressReport.ErrorMessage));
            }

            return result.ToString();
        }

        public CommandSource Source
        {
            get { return CommandSource.PublicAPI; }
        }
    }
}

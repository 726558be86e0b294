/*
 * Deletes a single restore point as an asynchronous public-API command. Run re-reads the restore
 * point and its backup set by ID and tries RunVssDeleteGalnoren first. Only when that returns
 * false does it import the snapshot set, delete it through VSS and remove the record from the set.
 * GetResult returns either a Success node or a bare error element.
 */
using System;
using System.Text;
using ReplayManager.Data.Model;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.Common;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
    public class RestorePointDeleteProcess : IAsyncCommand
    {
        #region Fields

        /// <summary>
        /// Only its ID is used. Run loads the stored restore point again.
        /// </summary>
        private RestorePoint restorePointArg;
        private string applicationType;
        private StringBuilder result = new StringBuilder();

        #endregion

        #region Constructors

        public RestorePointDeleteProcess(RestorePoint restorePoint, string applicationType)
        {
            // The five steps are locate, find set, check state, import and remove. The last two
            // are reached only when the first delete attempt returns false.
            ProgressReport = new ServiceProgressReporter("Delete restore point", 5);
            restorePointArg = restorePoint;
            this.applicationType = applicationType;
            ProgressReport.SetGuidsAndExtension(null, restorePoint, applicationType);
        }
        #endregion


        #region IAsyncCommand Members

        public ServiceProgressReporter ProgressReport
        {
            get;
            private set;
        }

        public void Run()
        {
            ProgressReport.IncrementProgress();
            ProgressReport.ProgressText = "Locating restore point";

            // Early returns inside this try still pass through finally, so replication and
            // ProcessComplete run even when the restore point or its set is missing.
            try
            {
                RestorePoint restorePoint = RestorePoint.GetRestorePoint(restorePointArg.RestorePointID);
                if (restorePoint == null)
                {
                    ProgressReport.ProcessFailed(string.Format("Restore point {0} was not found.", restorePointArg.RestorePointID));
                    return;
                }
                // The backup set ID is known only after this lookup, because the constructor
                // passed no backup set to SetGuidsAndExtension.
                ProgressReport.BackupSetId = restorePoint.BackupSetID;

                ProgressReport.IncrementProgress();
                ProgressReport.ProgressText = string.Format("Locating backup set definition {0}", restorePoint.RestorePointID);

                BackupSet backupSet = BackupSet.GetBackupSet(restorePoint.BackupSetID);
                if (backupSet == null)
                {
                    ProgressReport.ProcessFailed(string.Format("Restore points backup set {0} was not found.", restorePoint.BackupSetID));
                    return;
                }

                ProgressReport.IncrementProgress();
                ProgressReport.ProgressText = string.Format("Checking state of restore point \"{0} {1}\"", backupSet.Description, restorePoint.CreateTimeStamp);

                VSSRequestor vssDeleteGalnorenRequestor = new VSSRequestor();
                // When this returns true, no import, delete or record removal happens here, and
                // Run goes on to append Success.
                if (!vssDeleteGalnorenRequestor.RunVssDeleteGalnoren(backupSet, restorePoint))
                {
                    ProgressReport.IncrementProgress();
                    ProgressReport.ProgressText = string.Format("Importing restore point \"{0} {1}\"", backupSet.Description, restorePoint.CreateTimeStamp);

                    VSSRequestor vssImportRequestor = new VSSRequestor();
                    if (vssImportRequestor.RunVSSImport(backupSet, restorePoint))
                    {
                        ProgressReport.IncrementProgress();
                        ProgressReport.ProgressText = string.Format("Removing restore point \"{0} {1}\"", backupSet.Description, restorePoint.CreateTimeStamp);

                        VSSRequestor vssDeleteRequestor = new VSSRequestor();
                        // A failed VSS delete is reported, but the record is still removed below
                        // and control falls through, so Success is appended too. GetResult still
                        // returns the error because the reporter is failed.
                        if (!vssDeleteRequestor.RunVSSDelete(backupSet, restorePoint))
                        {
                            ProgressReport.ProcessFailed("Error deleting snapshot set. Check event log for VSS errors. Snapshot set could have been modified outside of Replay Manager.");
                        }
                        backupSet.RemoveRestorePoint(restorePoint);
                    }
                    else
                    {
                        ProgressReport.ProcessFailed("Error importing snapshot set for deletion. Check event log for VSS errors. Snapshot set could have been modified outside of Replay Manager.");

                        // After a failed import the record is removed as well, but Run returns
                        // before appending Success.
                        backupSet.RemoveRestorePoint(restorePoint);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.ToString());
                ProgressReport.ProcessFailed(string.Format("Error deleting restore point. If this problem persists please contact support for assistance. \r\n{0}", ex.Message));
                return;
            }
            finally
            {
                VSSRequestor.ReplicateToCopyPathAsync();
                ProgressReport.ProcessComplete();
            }

            XmlUtil.AddXmlNode(result, "Success", 1);
        }

        public string GetResult()
        {
            if (ProgressReport.Failed && !String.IsNullOrEmpty(ProgressReport.ErrorMessage))
            {
                // This error element is returned without the rmCommandResult wrapper, and the
                // result builder is left untouched.
                return XmlUtil.FormatXmlNode("errorMessage", ProgressReport.ErrorMessage);
            }
            else
            {
                return result.ToString();
            }
        }

        public CommandSource Source
        {
            get { return CommandSource.PublicAPI; }
        }
        #endregion
    }
}

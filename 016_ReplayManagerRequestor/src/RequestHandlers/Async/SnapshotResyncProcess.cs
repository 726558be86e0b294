/*
 * Reverts volumes to a restore point's snapshots through a VSS resync as a background command. Run
 * rejects operating systems older than version 6.1, and restore points that are not transportable
 * or are already imported. It then performs the resync with the caller's path mapping and
 * disk-signature choice, stamping the restore time on success. Every exit replicates to the copy
 * path and completes the reporter, and GetResult returns Success or the failure message.
 */
using ReplayManager.Data.Model;
using ReplayManagerRequestor.Common;
using System;
using System.Collections.Generic;
using System.Text;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
    public class SnapshotResyncProcess : IAsyncCommand
    {
        private StringBuilder result = new StringBuilder();
        private BackupSet backupSet;
        private RestorePoint restorePoint;
        private Dictionary<Guid, string> pathDictionary;
        private bool revertDiskSignature;
        private ReplayManagerExtension extension;

        public ServiceProgressReporter ProgressReport { get; private set; }


        public SnapshotResyncProcess(BackupSet backupSet, RestorePoint restorePoint, Dictionary<Guid, string> pathDictionary, bool revertDiskSignature, ReplayManagerExtension extension)
        {
            this.ProgressReport = new ServiceProgressReporter("Resync snapshot", 3);
            this.backupSet = backupSet;
            this.restorePoint = restorePoint;
            this.pathDictionary = pathDictionary;
            this.revertDiskSignature = revertDiskSignature;
            this.extension = extension;

            ProgressReport.SetGuidsAndExtension(backupSet, restorePoint, extension);
        }

        public void Run()
        {
            try
            {
                ProgressReport.IncrementProgress();
                ProgressReport.ProgressText = "Validating restore point";

                // Requires OS version 6.1 or later: 6.0 fails because its minor version is below
                // 1, 6.1 passes, and 10.0 passes on the major check alone.
                if (Environment.OSVersion.Version.Major < 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor < 1))
                {
                    ProgressReport.ProcessFailed("Fast recovery resync is only supported on Windows 2008 R2 and above.");
                    return;
                }

                // Only a transportable set that has not been imported can be resynced; any other
                // restore point fails in the else branch below.
                if (restorePoint.Transportable && !restorePoint.Imported)
                {
                    ProgressReport.IncrementProgress();
                    ProgressReport.ProgressText = "Reverting snapshot set";

                    VSSRequestor vssRequestor = new VSSRequestor(extension);

                    // The reporter is passed in; the failure message below covers only a false
                    // return.
                    bool resyncSuccessful = vssRequestor.RunVSSResync(backupSet, restorePoint, pathDictionary, revertDiskSignature, ProgressReport);

                    if (resyncSuccessful)
                    {
                        restorePoint.RestoreTime = DateTime.Now;
                        restorePoint.Save();
                    }
                    else
                    {
                        ProgressReport.ProcessFailed("Resync completed with errors. Please check the event log for additional information.");
                        return;
                    }
                }
                else
                {
                    ProgressReport.ProcessFailed("Fast recovery resync can only be performed using transportable snapshots that have not been imported.");
                    return;
                }
            }
            finally
            {
                // Runs on every exit, including the version and transportability rejections, so
                // those runs are marked complete after failing.
                VSSRequestor.ReplicateToCopyPathAsync();
                ProgressReport.ProcessComplete();
            }

            // Added only when the resync succeeded, since every failure path returns before this
            // line.
            XmlUtil.AddXmlNode(result, "Success", 1);
        }

        public string GetResult()
        {
            if (ProgressReport.Failed && !string.IsNullOrEmpty(ProgressReport.ErrorMessage))
            {
                result.Remove(0, result.Length);
                result.AppendFormat("<rmCommandResult>{0}</rmCommandResult>", XmlUtil.FormatXmlNode("errorMessage", ProgressReport.ErrorMessage));
            }
            return result.ToString();
        }
        public CommandSource Source { get { return CommandSource.PublicAPI; } }
    }
}

/*
 * Removes the exposure of a restore point's snapshots as a single-step background command. Unlike
 * the other snapshot commands, it does not replicate to the copy path afterwards. It also catches
 * exceptions from the unexpose itself and turns any failure into a fixed message. GetResult builds
 * its reply from the reporter's current state each time it is called.
 */
using ReplayManager.Data.Model;
using ReplayManagerRequestor.Common;
using System;
using System.Text;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
    public class SnapshotUnexposeProcess : IAsyncCommand
    {
        private const string UNEXPOSE_FAILURE_MESSAGE = "Error unexposing snapshot set. Check event log for errors.";
        
        private BackupSet backupSet;
        private RestorePoint restorePoint;
        
        public ServiceProgressReporter ProgressReport { get; private set; }

        public SnapshotUnexposeProcess(BackupSet backupSet, RestorePoint restorePoint)
        {            
            ProgressReport = new ServiceProgressReporter("Unexpose restore point", 1);            
            
            this.backupSet = backupSet;
            this.restorePoint = restorePoint;

            ProgressReport.SetGuidsAndExtension(backupSet, restorePoint, string.Empty);
        }

        public void Run()
        {
            ProgressReport.IncrementProgress("Starting unexpose process");

            // Constructed outside the try, so an exception here is not caught and leaves the
            // reporter neither failed nor complete.
            VSSRequestor vssRequestor = new VSSRequestor();

            try
            {
                if (vssRequestor.RunVSSUnExpose(backupSet, restorePoint))
                {
                    ProgressReport.ProcessComplete();
                }
                else
                {
                    ProgressReport.ProcessFailed(UNEXPOSE_FAILURE_MESSAGE);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Exception caught during unexpose: {0}", ex);
                ProgressReport.ProcessFailed(UNEXPOSE_FAILURE_MESSAGE);
            }
        }

        public string GetResult()
        {
            StringBuilder resultBuilder = new StringBuilder();
            // Failure wins over completion. The fixed message is used when the reporter holds
            // none, and a run that has neither failed nor completed yields an empty string.
            if (ProgressReport.Failed)
            {
                resultBuilder.AppendFormat("<rmCommandResult>{0}</rmCommandResult>", XmlUtil.FormatXmlNode("errorMessage", String.IsNullOrEmpty(ProgressReport.ErrorMessage)? UNEXPOSE_FAILURE_MESSAGE : ProgressReport.ErrorMessage));
            }
            else if (ProgressReport.Complete)
            {
                XmlUtil.AddXmlNode(resultBuilder, "Success", 1);
            }

            return resultBuilder.ToString();
        }

        public CommandSource Source { get { return CommandSource.PublicAPI; } }
    }

}

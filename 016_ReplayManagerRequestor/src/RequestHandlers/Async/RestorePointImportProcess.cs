/*
 * Imports a restore point's snapshot set on this host as an asynchronous public-API command. Run
 * imports through an extension-specific VSSRequestor only when the restore point is transportable
 * and not yet imported, then saves the imported flag. Points that are already imported, or not
 * transportable, skip straight to completion.
 */
using System;
using System.Text;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.Common;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
    public class RestorePointImportProcess : IAsyncCommand
    {
        #region Properties

        public ServiceProgressReporter ProgressReport { get; private set; }

        #endregion

        private BackupSet backupSet;
        private RestorePoint restorePoint;
        private ReplayManagerExtension extension;
        private StringBuilder result = new StringBuilder();

        #region Constructors

        public RestorePointImportProcess(BackupSet backupSet, RestorePoint restorePoint, ReplayManagerExtension extension)
        {
            // There are two steps: importing the snapshot set, then restoring.
            ProgressReport = new ServiceProgressReporter("Import restore point", 2);
            this.backupSet = backupSet;
            this.restorePoint = restorePoint;
            this.extension = extension;
            ProgressReport.SetGuidsAndExtension(backupSet, restorePoint, extension);
        }

        #endregion


        #region IAsyncCommand Members

        /// <summary>
        /// There is no try/catch here, so an exception from the import or the save goes to the
        /// caller, and this method neither fails nor completes the reporter.
        /// </summary>
        public void Run()
        {
            ProgressReport.IncrementProgress();
            ProgressReport.ProgressText = "Importing snapshot set";

            VSSRequestor vssImportRequestor = new VSSRequestor(extension);
            // Because the flag is saved after a successful import, running the command again on
            // the same point skips the import.
            if (restorePoint.Transportable && !restorePoint.Imported)
            {
                if (!vssImportRequestor.RunVSSImport(backupSet, restorePoint))
                {
                    // This returns before ProcessComplete. The flag stays false, so a later run
                    // tries the import again.
                    ProgressReport.ProcessFailed("Failed to import snapshot set. This problem may occur if the snapshot set is already imported to another host.");
                    return;
                }
                restorePoint.Imported = true;
                restorePoint.Save();
            }


            ProgressReport.IncrementProgress();
            ProgressReport.ProgressText = "Restoring snapshots";
            ProgressReport.ProcessComplete();

            XmlUtil.AddXmlNode(result, "Success", 1);
        }

        public string GetResult()
        {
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
        #endregion
    }
}

/*
 * Restores a backup set's selected components from a restore point as a background command. Run
 * first removes the caller's exclusions from the selected components and asks the extension which
 * of the rest are unavailable. It then imports a transportable snapshot set if needed, confirms
 * through the extension that the restore files can be found, and finally runs the VSS restore.
 * Failures after the availability check save the restore point before returning. Every exit
 * replicates to the copy path and completes the reporter, and GetResult reports either Success or
 * the failure message.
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
    public class SnapshotRestoreProcess : IAsyncCommand
    {
        private StringBuilder result = new StringBuilder();
        private BackupSet backupSet;
        private RestorePoint restorePoint;
        private ReplayManagerExtension extension;
        /// <summary>
        /// Components left out of the availability check and passed on to the VSS restore.
        /// </summary>
        private List<ComponentInfo> excludedComponents;

        public ServiceProgressReporter ProgressReport { get; private set; }

        public SnapshotRestoreProcess(BackupSet backupSet, RestorePoint restorePoint, List<ComponentInfo> excludedComponents, ReplayManagerExtension extension)
        {
            ProgressReport = new ServiceProgressReporter("Restore snapshot", 4);
            this.backupSet = backupSet;
            this.restorePoint = restorePoint;
            this.excludedComponents = excludedComponents;
            this.extension = extension;

            ProgressReport.SetGuidsAndExtension(backupSet, restorePoint, extension);
        }

        public void Run()
        {
            try
            {
                ProgressReport.IncrementProgress();                
                ProgressReport.ProgressText = "Checking availability of required components";

                VSSRequestor vssRequestor = new VSSRequestor(extension);

                // Check component availability
                try
                {
                    // Exceptions thrown inside this block, including those from the extension, are
                    // logged and turned into a failure; exceptions in later steps are not caught
                    // here.
                    List<ComponentInfo> reqComponents = new List<ComponentInfo>();

                    foreach (ComponentInfo sc in backupSet.SelectedComponents)
                    {
                        bool isExcluded = false;
                        foreach (ComponentInfo ec in excludedComponents)
                        {
                            // A selected component counts as excluded only when all five fields
                            // match an excluded entry exactly. The comparison is case-sensitive
                            // and ordinal, and two nulls count as equal.
                            if (string.Equals(sc.Name, ec.Name) && string.Equals(sc.DisplayName, ec.DisplayName) &&
                                string.Equals(sc.Caption, ec.Caption) && string.Equals(sc.LogicalPath, ec.LogicalPath) && 
                                string.Equals(sc.ServerInstance, ec.ServerInstance))
                            {
                                isExcluded = true;
                                break;
                            }
                        }

                        if (!isExcluded)
                            reqComponents.Add(sc);
                    }

                    List<ComponentInfo> missingComponents = null;
                    missingComponents = extension.CheckForMissingComponents(reqComponents, ProgressReport, true);
                    // The extension may itself mark the reporter failed; Run then stops without
                    // adding a message of its own.
                    if (ProgressReport.Failed) return;

                    // Build up missing components list
                    StringBuilder sb = new StringBuilder();
                    if (missingComponents != null && missingComponents.Count > 0)
                    {
                        foreach (ComponentInfo ci in missingComponents)
                        {
                            // Each missing component becomes one bracketed line, prefixed with its
                            // server instance when it has one.
                            if (!String.IsNullOrEmpty(ci.ServerInstance))
                                sb.AppendLine(string.Format("[{0}\\{1}]", ci.ServerInstance, ci.DisplayName));
                            else
                                sb.AppendLine(string.Format("[{0}]", ci.DisplayName));
                        }

                        // The verb follows the count. For one missing component named Db with no
                        // instance, the text holds [Db] and a line break followed by "is missing";
                        // two or more components use "are".
                        ProgressReport.ProcessFailed(string.Format("Not all components are available ({0} {1} missing)", sb.ToString(), (missingComponents.Count > 1 ? "are" : "is")));
                        return;
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLog("Exception caught during component availablity check for restore (Extension: [{0}]): {1}", extension.Name, e);
                    ProgressReport.ProcessFailed(string.Format("Unable to check component availability due to exception: {0}", e.Message));
                    return;
                }

                ProgressReport.IncrementProgress();
                ProgressReport.ProgressText = "Importing snapshot set";

                // Import happens only for a transportable set not yet imported; after a successful
                // import a fresh VSSRequestor is built for the restore step.
                if (restorePoint.Transportable && !restorePoint.Imported)
                {
                    bool importSuccessful = vssRequestor.RunVSSImport(backupSet, restorePoint);

                    if (!importSuccessful)
                    {
                        ProgressReport.ProcessFailed("Failed to import snapshot set. This problem may occur if the snapshot set is already imported to another host.");
                        restorePoint.Save();
                        return;
                    }

                    restorePoint.Imported = true;
                    restorePoint.Save();
                    vssRequestor = new VSSRequestor(extension);
                }

                // A false result from the extension aborts the run before any VSS restore call.
                if (!extension.CheckForMissingSMBShare(restorePoint))
                {
                    Logger.WriteLog("Unable to find the files needed to perform the restore.");
                    ProgressReport.ProcessFailed("Unable to find the files needed to perform the restore.");
                    restorePoint.Save();
                    return;
                }

                ProgressReport.IncrementProgress();
                ProgressReport.ProgressText = "Restoring snapshots";
                // The same exclusions used in the availability check are passed on, along with the
                // reporter.
                bool restoreSuccessful = vssRequestor.RunVSSRestore(backupSet, restorePoint, excludedComponents, ProgressReport);

                if (restoreSuccessful)
                {
                    restorePoint.RestoreTime = DateTime.Now;
                    restorePoint.Save();
                }
                else
                {
                    ProgressReport.ProcessFailed("Restore completed with errors. Please check the event log for additional information.");
                    restorePoint.Save();
                    return;
                }
            }
            finally
            {
                // Runs on every exit, so a failed run is also marked complete; exceptions from the
                // import or the restore still propagate after it.
                VSSRequestor.ReplicateToCopyPathAsync();
                ProgressReport.ProcessComplete();
            }

            // Reached only on full success.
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

/*
 * Exposes a restore point's snapshots at caller-chosen access paths as a background command. Run
 * checks that every local target path is free, imports a transportable snapshot set if needed,
 * exposes it unless already exposed, and optionally breaks it to make it writable. Each phase is
 * published through ProgressReport. Every exit from Run, success or failure, replicates to the
 * copy path and marks the reporter complete. GetResult then turns either the success node or the
 * reporter's error message into the reply.
 */
using ReplayManager.Data.Model;
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Galnoren.Common.Logging;

namespace ReplayManagerRequestor.RequestHandlers.Async
{

    public class SnapshotExposeProcess : IAsyncCommand
    {
        private StringBuilder result = new StringBuilder();
        private BackupSet backupSet;
        private RestorePoint restorePoint;
        /// <summary>
        /// Keyed by GUID; the values are the access paths checked in Run and passed on to the
        /// expose.
        /// </summary>
        private Dictionary<Guid, string> pathLookup;
        private ReplayManagerExtension extension;
        private bool makeWritable;

        public ServiceProgressReporter ProgressReport { get; private set; }

        public SnapshotExposeProcess(BackupSet backupSet, RestorePoint restorePoint, Dictionary<Guid, string> pathLookup, ReplayManagerExtension extension, bool makeWritable)
        {
            this.backupSet = backupSet;
            this.restorePoint = restorePoint;
            this.pathLookup = pathLookup;
            this.extension = extension;
            this.makeWritable = makeWritable;

            // The step total adds one for the break phase when makeWritable is set.
            ProgressReport = new ServiceProgressReporter("Expose restore point", makeWritable ? 5 : 4);
            ProgressReport.SetGuidsAndExtension(backupSet, restorePoint, extension);
        }

        public void Run()
        {
            try
            {
                ProgressReport.IncrementProgress();            
                ProgressReport.ProgressText = "Validating access paths";

                //Check access paths are valid
                if (!restorePoint.Exposed)
                {
                    // This check runs only for a restore point not yet exposed, which is also the
                    // only case in which the expose step below runs.
                    foreach (Guid origPath in pathLookup.Keys)
                    {
                        string accessPath = pathLookup[origPath];
                        // UNC paths are not checked at all; a local path passes if its directory
                        // does not exist yet, or exists and is empty.
                        if (!WindowsUtil.IsUNCPath(accessPath))
                        {
                            DirectoryInfo dir = new DirectoryInfo(accessPath);
                            bool available = true;
                            // A path of three characters or fewer, such as a drive root like E:\,
                            // is rejected whenever it exists, even if it is empty.
                            if (accessPath.Length <= 3 && dir.Exists)
                            {
                                available = false;
                            }
                            else if (dir.Exists)
                            {
                                if (dir.GetDirectories().Length != 0 || dir.GetFiles().Length != 0)
                                {
                                    available = false;
                                }
                            }

                            if (!available)
                            {
                                // Returning here still runs the finally block, so the reporter is
                                // marked complete after being marked failed, and no Success node
                                // is added.
                                ProgressReport.ProcessFailed(string.Format("Access path '{0}' is in use or not available for exposing this snapshot.", accessPath));
                                return;
                            }
                        }
                    }
                }

                ProgressReport.IncrementProgress();
                ProgressReport.ProgressText = "Importing snapshot set";

                VSSRequestor vssRequestor = new VSSRequestor(extension);

                // Only a transportable set not yet imported is imported. Imported is saved so a
                // later run skips this step, and a fresh VSSRequestor is built for the remaining
                // steps.
                if (restorePoint.Transportable && !restorePoint.Imported)
                {
                    bool importSuccessful = vssRequestor.RunVSSImport(backupSet, restorePoint);

                    if (!importSuccessful)
                    {
                        ProgressReport.ProcessFailed("Failed to import snapshot set. This problem may occur if the snapshot set is already imported to another host.");
                        return;
                    }
                    restorePoint.Imported = true;
                    restorePoint.Save();
                    vssRequestor = new VSSRequestor(extension);
                }

                ProgressReport.IncrementProgress();
                ProgressReport.ProgressText = "Exposing snapshots";
                if (!restorePoint.Exposed)
                {
                    bool exposeSuccessful = vssRequestor.RunVSSExpose(backupSet, restorePoint, pathLookup);

                    if (exposeSuccessful)
                    {
                        restorePoint.RestoreTime = DateTime.Now;
                        restorePoint.Save();
                    }
                    else
                    {
                        ProgressReport.ProcessFailed("Expose completed with errors. Please check the event log for additional information.");
                        return;
                    }
                }

                if (makeWritable)
                {
                    ProgressReport.IncrementProgress();
                    ProgressReport.ProgressText = "Breaking snapshots";
                    // The break runs even when the set was already exposed, as long as
                    // makeWritable is set.
                    bool breakSuccessful = vssRequestor.RunVSSBreak(backupSet, restorePoint, makeWritable);

                    if (!breakSuccessful)
                    {
                        ProgressReport.ProcessFailed("Break completed with errors. Please check the event log for additional information.");
                        return;
                    }
                }

            }
            finally
            {
                // Runs on every exit, including early returns and exceptions; exceptions still
                // propagate after it.
                VSSRequestor.ReplicateToCopyPathAsync();
                ProgressReport.ProcessComplete();
            }

            // Reached only when the try block ends normally, so result holds Success only for a
            // fully successful run.
            XmlUtil.AddXmlNode(result, "Success", 1);
        }

        public string GetResult()
        {
            // A failed run with a message replaces any content with an error element. A failed run
            // without a message returns an empty string, because Success was never appended.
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

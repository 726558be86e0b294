/*
 * Validates a restore request and queues it as an asynchronous snapshot restore. DoRestore reads
 * the request arguments, loads the restore point named by SnapshotSetId and then its backup set,
 * throwing if either is missing. It splits the restore point's selected components into excluded
 * and included lists using the Exclude argument. It then submits a SnapshotRestoreProcess to the
 * shared AsyncCommandProcessor and returns that call's result.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ReplayManager.Data.Model;
using ReplayManagerRequestor.RequestHandlers.Async;

namespace ReplayManagerRequestor.RequestHandlers
{
    /// <summary>
    ///   Defines the base items for any Restore Point Based command handler.
    /// </summary>
    public abstract class AppRestorePointBaseCommandHandler : RestorePointBaseCommandHandler
    {
        public AppRestorePointBaseCommandHandler(XmlDocument request)
            : base(request)
        {
        }

        /// <summary>
        /// Every validation failure throws a plain Exception carrying a message, so callers get no
        /// partial submission.
        /// </summary>
        virtual protected string DoRestore()
        {
            Dictionary<string, string> args = this.GetArguments();

            // get the restore point object
            if (!args.ContainsKey("SnapshotSetId"))
            {
                throw new Exception("Snapshot Set ID is required.");
            }

            RestorePoint restorePoint = RestorePoint.GetRestorePoint(args["SnapshotSetId"]);
            if (restorePoint == null)
            {
                throw new Exception("Requested restore point was not found.");
            }

            // get the backupset object
            BackupSet backupSet = BackupSet.GetBackupSet(restorePoint.BackupSetID);
            if (backupSet == null)
            {
                throw new Exception("Restore points backup set definition was not found.");
            }

            /*
                * Build lists of components for the restore operation.
                * Exclude would have zero count if there are no restrictions.
                */
            List<ComponentInfo> exclude = new List<ComponentInfo>();
            List<ComponentInfo> include = new List<ComponentInfo>();

            if (args.ContainsKey("Exclude"))
            {
                // Exclude is a semicolon-separated list whose entries must equal
                // "\ServerInstance\DisplayName", ignoring case. For example, the entry
                // "\SQL01\Sales" excludes the component with instance SQL01 and display name
                // Sales.
                string[] split = args["Exclude"].Split(';');
                foreach (ComponentInfo info in restorePoint.SelectedComponents)
                {
                    bool isExcluded = false;
                    foreach (string test in split)
                    {
                        string exTest = string.Format(@"\{0}\{1}", info.ServerInstance, info.DisplayName);
                        if (string.Compare(test, exTest, true) == 0)
                        {
                            isExcluded = true;
                            break;
                        }
                    }

                    if (isExcluded)
                    {
                        exclude.Add(info);
                    }
                    else
                    {
                        include.Add(info);
                    }
                }
            }
            else
            {
                // Without an Exclude argument every selected component is included, and the
                // exclude list stays empty.
                foreach (ComponentInfo info in restorePoint.SelectedComponents)
                {
                    include.Add(info);
                }
            }

            // Reached when Exclude names every selected component, or when the restore point has
            // no selected components.
            if (include.Count == 0)
            {
                throw new Exception("No components were included to be restored. Restore process cannot continue.");
            }

            // The process receives only the exclude list, not the include list, along with this
            // handler's extension.
            SnapshotRestoreProcess restoreProcess = new SnapshotRestoreProcess(backupSet, restorePoint, exclude, this.extension);
            return AsyncCommandProcessor.GetInstance().SubmitNewProcess(restoreProcess);
        }
    }
}

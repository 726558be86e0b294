using Galnoren.Common.Logging;
using ReplayManager.Data.Model;
using ReplayManagerAPI;
using ReplayManagerRequestor.Common;
using System;
using System.Collections.Generic;
using System.Text;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
    /// <summary>
    /// Represents an asynchronous backup set create process, this allows the calling caller
    /// to provide the height level logic for the creation of a backup set but provides this
    /// object access to the progress update process for the overall management.
    /// </summary>
    public class BackupSetCreateProcess : IAsyncCommand
    {
        public BackupSetCreateProcess(
            BackupSet bs, string[] components, bool isCopy, Action<BackupSet> initCallback,
            Action<BackupSet, string[], bool> fillInComponentInfoCallback)
        {
            // argument validation
            if (bs == null)
                throw new ArgumentNullException("bs", "bs is null.");
            if (initCallback == null)
                throw new ArgumentNullException("initCallback", "initCallback is null.");
            if (fillInComponentInfoCallback == null)
                throw new ArgumentNullException("fillInComponentInfoCallback", "fillInComponentInfoCallback is null.");

            _components = components;
            _backupSet = bs;
            _isCopy = isCopy;

            _InitCallback = initCallback;
            _FillInComponentInfoCallback = fillInComponentInfoCallback;
            ProgressReport = new ServiceProgressReporter("Create Backup Set", 3);
            ProgressReport.SetGuidsAndExtension(_backupSet);
            // This job does not take the service VSS lock, so other work can proceed while a
            // backup set is being created.
            ProgressReport.LocksVSS = false;  //flagged to keep the service from locking the VSS lock.
        }

        #region Public Members

        public ServiceProgressReporter ProgressReport { get; private set; }

        public void Run()
        {
            try
            {
                ProgressReport.IncrementProgress("Defining backup set...");
                _InitCallback(_backupSet);

                ProgressReport.IncrementProgress("Identifying selected components...");
                // The fill-in callback runs only when the init callback left no components
                // selected; components that are already selected are never overwritten.
                if (_backupSet.SelectedComponents == null || _backupSet.SelectedComponents.Count == 0)
                    _FillInComponentInfoCallback(_backupSet, _components, _isCopy);

                // Add the components to the backup set and save changes
                // to the database.
                _backupSet.Save();

                // ------------------------------
                // Tell other nodes to pull the data
                // ------------------------------
                ClusterSync.NotifyNodesBackupSet(_backupSet.LastModified);

                // Return result as backup set info
                System.Collections.Generic.IList<BackupSetComponentInfo> selComponents = BackupSetComponentInfo.GetComponentsByBackupSetID(_backupSet.BackupSetID);
                ResultFormatter.FormatBackupSet(result, _backupSet, selComponents);
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Backup set create failed: {0}", ex.ToString());

                this.result.Clear();
                this.result.AppendFormat("Backup set create failed: {0}", ex.Message);

                this.ProgressReport.ProcessFailed("Backup set create failed.");
            }
            finally
            {
                this.ProgressReport.ProcessComplete();

                // Runs on both success and failure, after the progress report has been marked
                // complete.
                VSSRequestor.ReplicateToCopyPathAsync();
            }
        }

        public string GetResult()
        {
            if (ProgressReport.Failed && !String.IsNullOrEmpty(ProgressReport.ErrorMessage))
            {
                result.Remove(0, result.Length);
                result.AppendFormat("<rmCommandResult>{0}</rmCommandResult>",
                    ReplayManagerCommon.Utils.XmlUtil.FormatXmlNode("errorMessage", ProgressReport.ErrorMessage));
            }

            return result.ToString();
        }

        public CommandSource Source { get { return CommandSource.PublicAPI; } }

        #endregion

        #region Private Members

        private readonly bool _isCopy;                      // whether this backup set is a copy or actual
        private readonly BackupSet _backupSet;              // the backup set (actual or copy) to initialize.
        private readonly string[] _components;                               // components passed into CreateCopy call

        private readonly Action<BackupSet> _InitCallback;

        private readonly Action<BackupSet, string[], bool> _FillInComponentInfoCallback;
        

        private StringBuilder result = new StringBuilder();

        #endregion
    }
}

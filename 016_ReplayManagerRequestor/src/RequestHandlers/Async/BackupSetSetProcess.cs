/*
 * Saves changes to a backup set as an asynchronous public-API command and returns the saved set
 * formatted with its components. Run calls the component-filling callback only when the set has no
 * selected components. It then saves, notifies cluster nodes and re-reads the component list by
 * set ID, so the output reflects what was stored. Errors are logged, turned into a plain text
 * result and recorded as a failure on the reporter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ReplayManager.Data.Model;
using Galnoren.Common.Logging;
using ReplayManagerRequestor.Common;
using Enum = System.Enum;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
	internal class BackupSetSetProcess : IAsyncCommand
	{
		#region Fields

		private StringBuilder result = new StringBuilder();
		private readonly bool _isCopy;
		private readonly BackupSet _backupSet;
		private readonly string[] _components;
        private readonly Action<BackupSet> _InitCallback;
        private readonly Action<BackupSet, string[], bool> _FillInComponentInfoCallback;

		#endregion

		#region Constructor

		public BackupSetSetProcess(
			BackupSet bs, string[] components, bool isCopy, Action<BackupSet> initCallback, Action<BackupSet, string[], bool> fillInComponentInfoCallback)
		{
			// A null components array is allowed. Only the set and both callbacks are required.
			if (bs == null)
			{
				throw new ArgumentNullException("bs", "bs is null.");
			}
			if (initCallback == null)
			{
				throw new ArgumentNullException("initCallback", "initCallback is null.");
			}
			if (fillInComponentInfoCallback == null)
			{
				throw new ArgumentNullException("fillInComponentInfoCallback", "fillInComponentInfoCallback is null.");
			}

			this._components = components;
            this._backupSet = bs;
			this._isCopy = isCopy;
			this._InitCallback = initCallback;
			this._FillInComponentInfoCallback = fillInComponentInfoCallback;

			// The step total is zero and the text is fixed, so this reporter carries state but no
			// incremental progress.
			ProgressReport = new ServiceProgressReporter("Modify Backup Set", 0, "Saving settings");
			ProgressReport.SetGuidsAndExtension(this._backupSet);
			ProgressReport.LocksVSS = false;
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
			try
			{
				// WebGUI never sets components on the set to copy. WebGUI reuses the components from the original set. Therefore, it cannot use
				// AddComponents() which interprets a null selection to mean, "Don't modify the set." WebGUI definitely means, "select nothing."
				if (_backupSet.SelectedComponents == null || _backupSet.SelectedComponents.Count == 0)
				{
					_FillInComponentInfoCallback(_backupSet, _components, _isCopy);
				}

				_backupSet.Save();
				ClusterSync.NotifyNodesBackupSet(_backupSet.LastModified);
				// The components are read back from storage by set ID after the save, rather than
				// taken from the in-memory set.
				IList<BackupSetComponentInfo> componentsToBackup = BackupSetComponentInfo.GetComponentsByBackupSetID(_backupSet.BackupSetID);
				ResultFormatter.FormatBackupSet(result, _backupSet, componentsToBackup);
			}
			catch (Exception e)
			{
				Logger.WriteLog("Backup set modify failed: {0}", e);
				// The partly formatted output is discarded and replaced by a plain text message.
				// GetResult may in turn replace that with an XML error element.
				result.Clear();
				result.AppendFormat("Backup set modify failed: {0}", e.Message);
				ProgressReport.ProcessFailed("Backup set modify failed.");
			}
			finally
			{
				// This runs on both success and failure, so ProcessComplete follows ProcessFailed
				// when an exception occurred.
				ProgressReport.ProcessComplete();
				VSSRequestor.ReplicateToCopyPathAsync();
			}
		}

		public string GetResult()
		{
			// When the reporter failed with a non-empty message, the plain text from Run is
			// replaced by the error element. Otherwise the builder is returned as Run left it.
			if (ProgressReport.Failed && !String.IsNullOrEmpty(ProgressReport.ErrorMessage))
			{
				result.Remove(0, result.Length);
				result.AppendFormat("<rmCommandResult>{0}</rmCommandResult>", ReplayManagerCommon.Utils.XmlUtil.FormatXmlNode("errorMessage", ProgressReport.ErrorMessage));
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

/*
 * Masks a transportable restore point as an asynchronous public-API command. Run reloads the
 * restore point by ID and rejects missing and non-transportable points. It unexposes the point
 * when it is exposed, then masks it through one VSSRequestor and marks the reporter complete or
 * failed. GetResult builds its output from the reporter state alone.
 */
using System;
using System.Text;
using ReplayManager.Data.Model;
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.Common;
using Galnoren.Common.Logging;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
	public class RestorePointMaskProcess : IAsyncCommand
	{
		#region Fields
		/// <summary>
		/// This is used both for a failed mask and as the fallback text when a failed reporter
		/// holds no message.
		/// </summary>
		private const string UNIMPORT_FAILURE_MESSAGE = "Error masking imported snapshot set. Check event log for errors.";
		private BackupSet _backupSet;
		private RestorePoint _restorePoint;
		#endregion

		#region Constructors

		public RestorePointMaskProcess(BackupSet backupSet, RestorePoint restorePoint)
		{
			ProgressReport = new ServiceProgressReporter("Mask restore point", 3);
			_backupSet = backupSet;
			_restorePoint = restorePoint;
			ProgressReport.SetGuidsAndExtension(backupSet, restorePoint, "");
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
			ProgressReport.IncrementProgress("Starting masking process");
			VSSRequestor mask = new VSSRequestor();
			try
			{
				// Exposure and transportability are checked on the stored copy, while the backup
				// set given to the constructor is used as it is.
				RestorePoint rp = RestorePoint.GetRestorePoint(_restorePoint.RestorePointID);
				if (rp == null)
				{
					ProgressReport.ProcessFailed("Restore point could not be found.");
					return;
				}

				if (!rp.Transportable)
				{
					ProgressReport.ProcessFailed("Cannont mask a non-transportable restorepoint.");
					return;
				}

				ProgressReport.IncrementProgress("Unexposing restore point");
				// Unexposing comes before masking. Its return value is not checked, so only the
				// mask result decides between complete and failed.
				if (rp.Exposed)
				{
					mask.RunVSSUnExpose(_backupSet, rp);
				}

				ProgressReport.IncrementProgress("Masking restore point");
				if (mask.RunVSSMask(_backupSet, rp))
				{
					ProgressReport.ProcessComplete();
				}
				else
				{
					ProgressReport.ProcessFailed(UNIMPORT_FAILURE_MESSAGE);
				}
			}
			catch (Exception ex)
			{
				Logger.WriteLog("Exception caught during masking restore point: {0}", ex);
				ProgressReport.ProcessFailed(UNIMPORT_FAILURE_MESSAGE);
			}
		}

		public string GetResult()
		{
			StringBuilder result = new StringBuilder();
			// The output is built fresh on each call. A failed reporter gives an error element, a
			// complete one gives Success, and any other state, such as before Run ends, gives an
			// empty string.
			if (ProgressReport.Failed)
			{
				result.AppendFormat("<rmCommandResult>{0}</rmCommandResult>", XmlUtil.FormatXmlNode("errorMessage", string.IsNullOrEmpty(ProgressReport.ErrorMessage) ?
					UNIMPORT_FAILURE_MESSAGE : ProgressReport.ErrorMessage));
			}
			else if (ProgressReport.Complete)
			{
				XmlUtil.AddXmlNode(result, "Success", 1);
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

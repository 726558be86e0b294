/*
 * Runs a component query supplied by the caller as an asynchronous public-API command. The
 * callback receives the refresh flag, the shared result builder and the reporter, and writes its
 * output into the builder. GetResult wraps whatever the builder holds in a components element.
 */
using System;
using System.Text;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.Common;

namespace ReplayManagerRequestor.RequestHandlers.Async
{
	public class ComponentQueryProcess : IAsyncCommand
	{
		#region Private Fields

		private ComponentQueryCallback callback;
		private bool forceRefresh;
		private StringBuilder result = new StringBuilder();

		#endregion


		#region Constructors

		public ComponentQueryProcess(int steps, bool forceRefresh, ComponentQueryCallback callback, string extensionName, bool needsVssLock)
		{
			this.callback = callback;
			this.forceRefresh = forceRefresh;

			ProgressReport = new ServiceProgressReporter("Query components", steps);
			ProgressReport.ProgressText = "Querying component information.";
			ProgressReport.Extension = extensionName;
			ProgressReport.LocksVSS = needsVssLock;
		}

		#endregion


		#region IAsyncCommand implementation

		public ServiceProgressReporter ProgressReport
		{
			get;
			private set;
		}

		public void Run()
		{
			try
			{
				// A null callback is not an error. The query is skipped, and the command still
				// completes with an empty components element.
				if (callback != null)
				{
					callback(forceRefresh, result, ProgressReport);
				}
				// This call is inside the try, so an exception in the callback leads to
				// ProcessFailed instead of ProcessComplete.
				ProgressReport.ProcessComplete();
			}
			catch (Exception ex)
			{
				Logger.WriteLog("Exception caught: {0}", ex);
				ProgressReport.ProcessFailed("There was an error while getting the components");
			}
		}

		public string GetResult()
		{
			if (ProgressReport.Failed && !String.IsNullOrEmpty(ProgressReport.ErrorMessage))
			{
				// On failure the callback's partial output is discarded. The rmCommandResult error
				// element is still returned inside the components wrapper.
				result.Remove(0, result.Length);
				result.AppendFormat("<rmCommandResult>{0}</rmCommandResult>", XmlUtil.FormatXmlNode("errorMessage", ProgressReport.ErrorMessage));
			}
			return string.Format("<components>{0}</components>", result.ToString());
		}

		public CommandSource Source
		{
			get { return CommandSource.PublicAPI; }
		}

		#endregion
	}
}

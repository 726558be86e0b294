/*
 * Wraps a server-side asynchronous operation so the UI can track it as a progressive operation.
 * The first time a subclass assigns Process, a background polling thread starts. That thread keeps
 * fetching the latest process record from the server under the write lock, while State, SubTitle
 * and the step properties read that record under the read lock. While the process runs, each poll
 * raises OperationProgress. When the state turns Completed, Failed or Invalid, when a fetch
 * returns null, or after too many exceptions in a row, the thread calls the subclass's
 * FinishProcess and then raises OperationEnd with the text from GetResult.
 */
using System;
using System.Collections.Generic;
using ReplayManagerAPI;
using DevExpress.XtraEditors.Repository;
using System.Threading;
using Galnoren.Common.Logging;
using ReplayManagerAPI.Extension;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.ServiceModel;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.Util;

namespace ReplayManagerExplorer.Common.Processes
{
	public abstract class BaseProgressiveAsyncProcess : IProgressiveOperation
	{
		/// <summary>
		/// Latest record of the server process. It is null until a subclass sets Process, and the
		/// poller replaces it under the write lock.
		/// </summary>
		ReplayManagerAPI.AsyncProcess process;
		Thread updateThread;
		/// <summary>
		/// Written by WaitForCompletion on another thread so the poller fetches on its next pass
		/// instead of waiting out the current interval.
		/// </summary>
		protected volatile bool forceUpdate;
		/// <summary>
		/// Extra text that GetResult appends after the server result. The poller sets it on
		/// repeated errors and subclasses set it in FinishProcess.
		/// </summary>
		protected string result;
		protected string processError;
		private RMGlobalDataSource ds = null;

		protected abstract string ProcessAsyncResult(string asyncResult);
		public abstract bool BeginProcess();
		public abstract void FinishProcess(bool success);

		protected BaseProgressiveAsyncProcess(string server) : this(server, String.Empty) { }

		/// <summary>
		/// Created with recursion support, so the same thread can take the lock again without a
		/// LockRecursionException.
		/// </summary>
		protected ReaderWriterLockSlim lockObj = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
		/// <summary>
		/// Cached by each State read and returned by State while no process record exists.
		/// </summary>
		protected OperationState lastState = OperationState.NotStarted;

		protected BaseProgressiveAsyncProcess(string server, string title)
		{
			ServerHostName = server;
			MainTitle = title;
		}

		protected void PollingThreadStart()
		{
			try
			{
				// This should force the grid to refresh
				NotifyAsyncUpdate();

				// then is when the last fetch finished and lag is the wait before the next one;
				// MinValue and zero make the first pass fetch at once.
				DateTime then = DateTime.MinValue;
				TimeSpan lag = new TimeSpan(0);
				bool running = true;
				int errs = 0;
				// The check is errs > 6, so the loop gives up at the start of the pass after the
				// seventh consecutive exception.
				int MaxErrsInARow = 3 * 2;

				// Foreground polling waits between 100 and 2500 ms, scaled by 100 times the
				// duration of the last server call; background polling uses 1000 to 5000 ms at 250
				// times.
				const int minInterval = 100;
				const int maxInterval = 2500;
				const int stepInterval = 100;

				const int minIntervalBackground = 1000;
				const int maxIntervalBackground = 5000;
				const int stepIntervalBackground = 250;

				while (running == true)
				{
					// Not responding to polls from the Server.  Exit the client thread.
					if (errs > MaxErrsInARow)
					{
						running = false;
						result = "There were too many errors in a row.  Communication may have been lost to the server.";
						FinishProcessSafely(false);
						OnOperationEnd(false);
						return;
					}
					try
					{
						if (forceUpdate || DateTime.Now - then > lag)
						{
							DateTime callStart = DateTime.Now;
							AsyncProcess get = ReplayManagerAPI.AsyncProcess.Get(ServerHostName, asyncId);
							then = DateTime.Now;
							TimeSpan elapsed = then - callStart;
							forceUpdate = false;

							// A null record ends the operation as a failure; the reason is only
							// logged, from the API's static ErrorMessage.
							if (get == null)
							{
								running = false;
								string error = ReplayManagerObject.ErrorMessage;
								Logger.WriteLog("Process came back null. Msg: '{0}'", error);
								FinishProcessSafely(false);
								this.OnOperationEnd(false);
								return;
							}
							else
							{
								using (this.lockObj.WriteLock())
								{
									// The data source is told to refresh this entry only when the
									// fetched record is not object.Equals to the stored one.
									if (object.Equals(process, get) == false)
									{
										NotifyAsyncUpdate();
									}
									process = get;
								}
							}

							// NotStarted and Running only report progress. The three end states
							// stop the loop, and only Completed counts as success.
							OperationState state = this.State;
							switch (state)
							{
								case OperationState.Running:
								case OperationState.NotStarted:
									this.OnOperationProgress();
									break;

								case OperationState.Failed:
								case OperationState.Completed:
								case OperationState.Invalid:
									running = false;
									bool success = (state == OperationState.Completed) ? true : false;
									FinishProcessSafely(success);
									OnOperationEnd(success);
									break;
							}

							// Example: a 40 ms foreground call gives 40 × 100 = 4000 ms, clamped
							// to 2500; a 0.5 ms call gives 50 ms, raised to 100.
							if (this.IsBackground)
								lag = CalculateInterval(minIntervalBackground, maxIntervalBackground, stepIntervalBackground, elapsed);
							else
								lag = CalculateInterval(minInterval, maxInterval, stepInterval, elapsed);
							// The error counter resets only after a fetch that did not throw, so
							// only consecutive failures add up.
							errs = 0;
						}
						Thread.Sleep(20);
					}
					catch (ThreadAbortException)
					{
						return;
					}
					catch (Exception ex)
					{
						Logger.WriteLog("Exception caught: {0}", ex);
						// After an exception the next fetch waits the full maximum interval, 2500
						// ms or 5000 ms in the background.
						errs++;
						then = DateTime.Now;
						forceUpdate = false;
						lag = new TimeSpan(0, 0, 0, 0, this.IsBackground ? maxIntervalBackground : maxInterval);
					}
				}
			}
			finally
			{
				Logger.WriteLog("Polling thread exiting. Title: [{0}] --- SubTitle: [{1}] --- State: [{2}]", MainTitle, SubTitle, State.ToString());
			}
		}

		protected void NotifyAsyncUpdate()
		{
			this.NotifyAsyncUpdate(asyncId);
		}
		/// <summary>
		/// Does nothing when the id is zero or no data source could be obtained.
		/// </summary>
		protected void NotifyAsyncUpdate(ulong id)
		{
			this.GetDataSource();
			if (id > 0 && ds != null)
			{
				ds.ForceUpdateAsyncSpecific(this.asyncId);
			}
		}

		/// <summary>
		/// Fetches the global singleton once and caches it. If that throws, it logs at debug level
		/// and returns null, so callers check ds.
		/// </summary>
		protected IRMGlobalDataSource GetDataSource()
		{
			if (this.ds == null)
			{
				try
				{
					this.ds = RMGlobalDataSource.GetInstance();
				}
				catch (Exception ex)
				{
					Logger.WriteLogDebug("Unable to get DataSourceInstance: {0}", ex.Message);
				}
			}
			return this.ds;
		}

		/// <summary>
		/// Refreshes the data source's restore point and backup set lists for the given extensions;
		/// a null or empty extension skips that list.
		/// </summary>
		protected void NotifyChange(string restorePointExtension, string backupSetExtension)
		{
			this.GetDataSource();
			if (this.ds == null)
				return;

			if (String.IsNullOrEmpty(restorePointExtension) == false)
				this.ds.ForceUpdateRestorePoints(restorePointExtension);

			if (String.IsNullOrEmpty(backupSetExtension) == false)
				this.ds.ForceUpdateBackupSets(backupSetExtension);

		}

		/// <summary>
		/// Multiplies the measured duration by mult and clamps the result to the range min to max,
		/// in milliseconds.
		/// </summary>
		protected static TimeSpan CalculateInterval(int min, int max, int mult, TimeSpan taken)
		{
			TimeSpan interval = new TimeSpan(taken.Ticks * mult);
			if (interval.TotalMilliseconds > max)
				interval = new TimeSpan(0, 0, 0, 0, max);

			if (interval.TotalMilliseconds < min)
				interval = new TimeSpan(0, 0, 0, 0, min);

			return interval;
		}

		protected ulong asyncId { get; set; }
		/// <summary>
		/// Assigning also records AsyncID and starts the polling thread, but only on the first
		/// assignment; later ones just replace the record.
		/// </summary>
		protected ReplayManagerAPI.AsyncProcess Process
		{
			get
			{
				return process;
			}
			set
			{
				process = value;
				asyncId = process.AsyncID;

				// Only start the polling thread the first time Process is set.
				if (this.updateThread == null)
				{
					updateThread = new Thread(new ThreadStart(PollingThreadStart));
					updateThread.IsBackground = true;
					updateThread.Start();
				}
			}
		}

		protected void OnOperationProgress()
		{
			if (OperationProgress != null)
				OperationProgress(this, new EventArgs());
		}

		/// <summary>
		/// Raises OperationEnd with the result text; the success flag is only logged here.
		/// </summary>
		protected void OnOperationEnd(bool success, string result)
		{
			Logger.WriteLog("Enter Method.  Success={0}, Result={1}", success, result);
			if (OperationEnd != null)
				OperationEnd(this, new ProcessEndEventArgs(result));
		}

		/// <summary>
		/// If GetResult throws, the text stays "Status: &lt;state&gt;" from the first try. The
		/// finally block raises OperationEnd in every case.
		/// </summary>
		protected void OnOperationEnd(bool success)
		{
			Logger.WriteLog("Enter Method.  Success={0}", success);
			var gds = RMGlobalDataSource.GetInstance();


			NotifyAsyncUpdate();

			string resultString = "";

			try
			{
				resultString = String.Format("Status: {0}", this.State.ToString());
			}
			catch { }
			try
			{
				resultString = GetResult();
			}
			catch (Exception ex)
			{
				Logger.WriteLog("Exception caught getting result: ex: {0}", ex);
			}
			finally
			{
				OnOperationEnd(success, resultString);
			}
		}

		/// <summary>
		/// Failure wins over completion, and CurrentStep above TotalSteps counts as Invalid.
		/// Without a record, only NotStarted, Completed and Failed are kept from lastState, and
		/// anything else reads as Invalid.
		/// </summary>
		public OperationState State
		{
			get
			{
				// If the process doesn't exist yet, return the last known state
				if (this.process == null)
				{
					switch (this.lastState)
					{
						case OperationState.NotStarted:
							return OperationState.NotStarted;
						case OperationState.Completed:
						case OperationState.Failed:
							return this.lastState;
						default:
							return OperationState.Invalid;
					}
				}

				using (ReaderWriterLockSlimExtension.ReadLockHelper lck = this.lockObj.ReadLock())
				{
					if (process.IsFailed)
					{
						lastState = OperationState.Failed;
					}
					else if (process.IsComplete)
					{
						lastState = OperationState.Completed;
					}
					else if (process.CurrentStep > process.TotalSteps)
					{
						lastState = OperationState.Invalid;
					}
					else
					{
						lastState = OperationState.Running;
					}
				}
				return lastState;
			}
		}

		public string MainTitle { get; set; }
		/// <summary>
		/// Until a record exists this is a plain settable value. Afterwards it returns the server's
		/// Status, and setting it has no effect.
		/// </summary>
		public string SubTitle
		{
			get
			{
				if (this.process == null)
					return this.processError;

				using (this.lockObj.ReadLock())
				{
					return process.Status;
				}
			}
			set
			{
				if (this.process == null)
					this.processError = value;
			}
		}

		public string ServerHostName { get; protected set; }

		public int CurrentStep
		{
			get
			{
				if (this.process == null)
					return 0;

				using (this.lockObj.ReadLock())
				{
					return process.CurrentStep;
				}
			}
		}

		public int TotalSteps
		{
			get
			{
				// Returns 1 rather than 0 while no record exists, so progress reads as 0 of 1.
				if (this.process == null)
					return 1;

				using (this.lockObj.ReadLock())
				{
					return process.TotalSteps;
				}
			}
		}

		public DateTime? TimeCreated
		{
			get
			{
				if (this.process == null)
					return null;

				using (this.lockObj.ReadLock())
				{
					return process.TimeCreated;
				}
			}
		}

		public DateTime? TimeComplete
		{
			get
			{
				if (this.process == null)
					return null;
				using (this.lockObj.ReadLock())
				{
					return process.TimeComplete;
				}
			}
		}

		/// <summary>
		/// Fetch errors are logged and leave null, which the subclass filter then receives. The
		/// filtered text and the result field are joined on a new line and trimmed. Example:
		/// "&lt;Ret&gt;1&lt;/Ret&gt;" filtered to "Success" with result null gives "Success".
		/// </summary>
		public virtual string GetResult()
		{
			string asyncResult = null;
			try
			{
				asyncResult = ReplayManagerAPI.AsyncProcess.GetResult(ServerHostName, asyncId);
			}
			catch (Exception e)
			{
				Logger.WriteLog("Error getting result from AsyncProcess: \r\n\tError: {0}\r\n\tEx: {1}", ReplayManagerObject.ErrorMessage, e);
			}

			asyncResult = ProcessAsyncResult(asyncResult);
			if (String.IsNullOrEmpty(asyncResult))
				asyncResult = String.Empty;

			string returnResult = String.Format("{0}\r\n{1}", asyncResult, result).Trim(new char[] { ' ', '\t', '\r', '\n' });

			if (String.IsNullOrEmpty(returnResult))
				returnResult = "Unable to get final result from process.";

			return returnResult;
		}

		/// <summary>
		/// When the text contains an element such as &lt;Name&gt;value&lt;/Name&gt;, the whole
		/// string becomes the first match's value, mapped through valueConversion if a key matches.
		/// With keepName it is prefixed with the name, so "&lt;Status&gt;1&lt;/Status&gt;" with no
		/// map gives "Status: 1". Text that does not match is returned unchanged.
		/// </summary>
		protected static string FilterAsyncSuccessResult(string asyncResult, Dictionary<string, string> valueConversion, bool keepName)
		{
			if (String.IsNullOrEmpty(asyncResult) == false)
			{
				if (BaseProgressiveAsyncProcess.successResult.IsMatch(asyncResult))
				{
					Match match = BaseProgressiveAsyncProcess.successResult.Match(asyncResult);
					string name = match.Groups["Name1"].Value.Trim();
					string value = match.Groups["Value"].Value.Trim();
					if (valueConversion != null && valueConversion.ContainsKey(value))
						value = valueConversion[value];
					if (keepName)
						asyncResult = String.Format("{0}: {1}", name, value);
					else
						asyncResult = value;
				}
			}
			return asyncResult;
		}

		protected static string FilterAsyncSuccessResult(string asyncResult)
		{
			Dictionary<string, string> valueConversion = new Dictionary<string, string>();
			valueConversion["0"] = "Error.  Please see the logs for details";
			valueConversion["1"] = "Success";
			return FilterAsyncSuccessResult(asyncResult, valueConversion, false);
		}
		/// <summary>
		/// Name2 is captured but never compared with Name1.
		/// </summary>
		private static Regex successResult = new Regex(@"\<(?<Name1>[^>]+)\>(?<Value>[^<]*)\</(?<Name2>[^>]+)\>",
									  RegexOptions.Compiled);

		/// <summary>
		/// Blocks in the API with a snapshot of the record taken under the read lock. Afterwards it
		/// forces the poller to fetch the final state on its next pass.
		/// </summary>
		public bool WaitForCompletion()
		{
			// if there is no process, return failure
			if (process == null)
				return false;
			
			AsyncProcess processCopy;
			using(this.lockObj.ReadLock())
			{
				processCopy = this.process;
			}
			bool returnValue = AsyncProcess.WaitForCompletion(ServerHostName, processCopy);
			forceUpdate = true;
			return returnValue;
		}

		public bool IsBackground { get; set; }
		public event EventHandler OperationProgress;
		public event EventHandler<ProcessEndEventArgs> OperationEnd;

		/// <summary>
		/// Logs and swallows exceptions from FinishProcess, so the caller still goes on to raise
		/// OperationEnd.
		/// </summary>
		void FinishProcessSafely(bool success)
		{
			try
			{
				FinishProcess(success);
			}
			catch (Exception e)
			{
				Logger.WriteLog("Exception during FinishProcess({0}) for {1} with title {2}.\n\tException: {3}", success.ToString(), this.GetType().ToString(), this.MainTitle, e);
			}
		}
	}
}

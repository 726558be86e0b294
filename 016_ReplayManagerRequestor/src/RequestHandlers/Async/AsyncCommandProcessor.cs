namespace ReplayManagerRequestor.RequestHandlers.Async
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	
	using ReplayManagerRequestor.Common;
	using ReplayManagerRequestor.Jobs;
	using ReplayManagerCommon.Utils;
	using Galnoren.Common.Logging;

	/// <summary>
	/// Singleton registry of async commands keyed by handle. All dictionary access happens under
	/// lock(this); a handle has a cleanup deadline only once it is in cleanupTime.
	/// </summary>
	public class AsyncCommandProcessor
	{				
		public static AsyncCommandProcessor GetInstance()
		{
			if (instance == null)
			{
				instance = new AsyncCommandProcessor();
			}

			return instance;
		}

		private static AsyncCommandProcessor instance;

		private ulong handleCounter = 1;

		private Dictionary<ulong, IAsyncCommand> processes = new Dictionary<ulong, IAsyncCommand>();
		private Dictionary<ulong, DateTime> cleanupTime = new Dictionary<ulong, DateTime>();

		private DateTime nextCleanupCheck = DateTime.MinValue;
		private Thread CleanupThread;

		private readonly int SECONDS_BETWEEN_CLEANUP_CHECKS;
		private readonly int MINUTES_BEFORE_CLEANUP;
		private readonly int MINUTES_BEFORE_CLEANUP_ABANDONED;

		private AsyncCommandProcessor()
		{
			this.SECONDS_BETWEEN_CLEANUP_CHECKS = 60;
			this.MINUTES_BEFORE_CLEANUP = 60;
			// 60 minutes for a read result and 240 for abandoned ones; Service and Scheduler
			// commands get a quarter of each, so 15 and 60.
			this.MINUTES_BEFORE_CLEANUP_ABANDONED = this.MINUTES_BEFORE_CLEANUP * 4;

			this.CleanupThread = new Thread(new ParameterizedThreadStart(CleanupThreadStart));
			// Background, so this endless loop does not keep the process alive.
			this.CleanupThread.IsBackground = true;
			this.CleanupThread.Priority = ThreadPriority.BelowNormal;
			this.CleanupThread.Start();
		}

		/// <summary>
		/// Holding results longer so jobs submitted thru PublicAPI can be checked for results later
		/// </summary>
		private int GetMinutesBeforeCleanup(CommandSource src)
		{
			switch (src)
			{
				case(CommandSource.PublicAPI):
					return this.MINUTES_BEFORE_CLEANUP;
				case(CommandSource.Service):
				case(CommandSource.Scheduler):
					return this.MINUTES_BEFORE_CLEANUP / 4;
				default:
					return this.MINUTES_BEFORE_CLEANUP;
			}
		}
		private int GetMinutesBeforeCleanupAbandoned(CommandSource src)
		{
			switch (src)
			{
				case (CommandSource.PublicAPI):
					return this.MINUTES_BEFORE_CLEANUP_ABANDONED;
				case (CommandSource.Service):
				case (CommandSource.Scheduler):
					return this.MINUTES_BEFORE_CLEANUP_ABANDONED / 4;
				default:
					return this.MINUTES_BEFORE_CLEANUP_ABANDONED;
			}
		}

		/// <summary>
		/// Adds the command to the processing queue and returns the Async response 
		/// </summary>
		/// <param name="command"></param>
		public string SubmitNewProcess(IAsyncCommand command)
		{
			ulong handle = this.SubmitNewProcessInternal(command);
			return command.ProgressReport.ToStringXml(handle);
		}			

		internal ulong SubmitNewProcessInternal(IAsyncCommand command)
		{				
			// Registered before queueing, so the handle can be polled as soon as the job is
			// visible to the queue.
			ulong handle = this.AddNewAsyncTask(command);

			//Add command to queue, so bacgroudjob query queue to get the job to execute					
			JobQueue.GetJobQueue().QueueTask(command, true);
								
			return handle;
		}

		/// <summary>
		/// Adds the process to the processing list, runs it and returns the Async response 
		/// </summary>
		/// <param name="proc"></param>
		/// <remarks>
		/// This function is used for a special case where a process should not be queued, but rather processed immediately.  
		/// This function specifically for the ValidateBackupSetNumbers call because the background jobs cannot process this
		/// functionality in any known manner.
		/// </remarks>
		public string SubmitNewUserProcess(BackupSetSubmitProcess proc)
		{						
			ulong handle = this.AddNewAsyncTask(proc);

			//Run the processing					
			proc.Run();

			// On failure the reply carries only the error, not the handle, though the command
			// stays registered.
			if (proc.ProgressReport.Failed)
				return string.Format("<rmCommandResult>{0}</rmCommandResult>", ReplayManagerCommon.Utils.XmlUtil.FormatXmlNode("errorMessage", proc.ProgressReport.ErrorMessage));
												
			return proc.ProgressReport.ToStringXml(handle);
		}

		internal ulong AddNewAsyncTask(IAsyncCommand command)
		{
			if (command == null)
			{
				// Handle 0 means nothing was registered; GetNextHandle never issues it.
				return 0;
			}
						
			lock (this)
			{						
				// GetNextHandle locks this again; the monitor is reentrant, so this does not
				// deadlock.
				ulong handle = this.GetNextHandle();					
				this.processes.Add(handle, command);

				Logger.WriteLog("New Task created: id={0}, title='{1}'", handle, command.ProgressReport.TaskTitle);
				
				return handle;
			}
		}

		public string GetStatus(ulong asyncHandle, bool updateCleanupTime)
		{
			ServiceProgressReporter report = this.GetProgressReport(asyncHandle);
			if (updateCleanupTime)
			{
				this.UpdateCleanupTime(asyncHandle);
			}

			return report.ToStringXml(asyncHandle);
		}

		public ServiceProgressReporter GetProgressReport(ulong asyncHandle)
		{	
			IAsyncCommand proc = null;

			// Send back the information
			lock (this)
			{
				if (!this.processes.ContainsKey(asyncHandle))
				{
					throw new Exception("Invalid async process handle or handle not found.");
				}

				proc = this.processes[asyncHandle];
			}

			return proc.ProgressReport;
		}

		public string GetResult(ulong asyncHandle)
		{
			// Only a finished command gets a deadline here, restarting its full period once its
			// result is read.
			this.UpdateCleanupTime(asyncHandle);
			
			IAsyncCommand task;
			lock (this)
			{
				if (!this.processes.ContainsKey(asyncHandle))
				{
					throw new Exception("Async process was not found.");
				}

				task = this.processes[asyncHandle];
			}

			// Not finished, wait...
			while (!task.ProgressReport.Complete)
			{
				this.UpdateCleanupTime(asyncHandle);
				Thread.Sleep(1000);
			}

			return task.GetResult();
		}

		private ulong GetNextHandle()
		{
			ulong next;
			lock (this)
			{
				// A protection for ulong.MaxValue...would take a while but just in case...
				if (this.handleCounter == ulong.MaxValue)
				{
					// Wraps to 1, skipping 0, which marks a rejected command.
					this.handleCounter = 1;
				}
				else
				{
					this.handleCounter++;
				}

				next = this.handleCounter;
			}

			return next;
		}

		internal IList<ulong> GetBulkHandles()
		{			
			List<ulong> handles = new List<ulong>();
			lock (this)
			{
				// Copied under the lock, so callers can enumerate while the cleanup thread removes
				// entries.
				handles.AddRange(this.processes.Keys.ToArray<ulong>());
			}

			return handles.AsReadOnly();
		}

		private void UpdateCleanupTimeForAbandoned()
		{
			lock (this)
			{
				foreach (KeyValuePair<ulong, IAsyncCommand> kv in this.processes)
				{
					if (kv.Value == null || kv.Value.ProgressReport == null || kv.Value.ProgressReport.Complete || kv.Value.ProgressReport.Failed)
					{
						//We can set the cleanup time for commands that never terminate, even if they are not complete or failed 
						if (!this.cleanupTime.ContainsKey(kv.Key))
						{
							//No one cares, or can even be notified if IAsyncCommands fail because they do not terminate
							//Just remove them as quickly as possible so they do not clog the AsyncProcessor or MemoryPressure cache
							int cleanupMinutes = (kv.Value != null) ? this.GetMinutesBeforeCleanupAbandoned(kv.Value.Source) : this.MINUTES_BEFORE_CLEANUP_ABANDONED;
							this.UpdateCleanupTime(kv.Key, cleanupMinutes);
						}
					}
				}
			}
		}
		
		private void UpdateCleanupTime(ulong asyncHandle)
		{
			// Any value of 0 or less means the source's default period.
			UpdateCleanupTime(asyncHandle, -1);
		}

		private void UpdateCleanupTime(ulong asyncHandle, int mintesBeforeCleaning)
		{
			lock (this)
			{
				IAsyncCommand proc = null;
				if (this.processes.ContainsKey(asyncHandle))
				{
					proc = this.processes[asyncHandle];
				}

				if (mintesBeforeCleaning <= 0)
				{
					mintesBeforeCleaning = proc != null ? this.GetMinutesBeforeCleanup(proc.Source) : this.MINUTES_BEFORE_CLEANUP;
				}

				// Running commands get no deadline, so polling one never schedules its removal;
				// unknown handles still get an entry.
				if (proc == null || (proc.ProgressReport != null && (proc.ProgressReport.Failed || proc.ProgressReport.Complete)))
				{					
					this.cleanupTime[asyncHandle] = DateTime.Now.AddMinutes(mintesBeforeCleaning);					
				}
			}
		}

		private void PerformCleanup()
		{			
			lock (this)
			{
				// With no deadlines at all, the abandoned scan below is skipped too.
				if (this.cleanupTime.Count == 0)
				{
					this.nextCleanupCheck = DateTime.Now.AddSeconds(this.SECONDS_BETWEEN_CLEANUP_CHECKS);
					return;
				}
			}

			//Need to check processes running for a long while with no results being checked - so they do not pile up
			this.UpdateCleanupTimeForAbandoned();
			
			lock (this)
			{
				// Check for jobs to be removed
				List<ulong> remove = new List<ulong>();
				// Keys are collected first because removing from a dictionary while enumerating it
				// throws.
				foreach (KeyValuePair<ulong, DateTime> kv in this.cleanupTime)
				{
					if (kv.Value < DateTime.Now)
					{
						remove.Add(kv.Key);
					}
				}

				if (remove.Count > 0)
				{
					Logger.WriteLog("Cleaning up {0} AsyncProcesses", remove.Count);

					foreach (ulong r in remove)
					{
						// Both maps are cleared together so no handle keeps a deadline after its
						// command is gone.
						this.cleanupTime.Remove(r);
						this.processes.Remove(r);
					}
				}

				this.nextCleanupCheck = DateTime.Now.AddSeconds(this.SECONDS_BETWEEN_CLEANUP_CHECKS);
			}
		}

		#region thread methods

		private void CleanupThreadStart(object state)
		{
			while (true)
			{
				try
				{
					// Sleep for a second
					Thread.Sleep(1000);
				
					// Check if it is time for cleanup
					if (DateTime.Now >= this.nextCleanupCheck)
					{
						this.PerformCleanup();
					}
				}
				catch (ThreadAbortException) // On thread abort, need to allow
				{
					break;					
				}
				catch (Exception err)
				{
					Logger.WriteLog("Exception caught in cleanup thread: {0}", err);
				}
			}
		}

		#endregion
	}
}

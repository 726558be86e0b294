/*
 * Wraps a queued AsyncProcess, together with the server name, for PowerShell output. Each property
 * reads the wrapped process when it is called, not a copy made in the constructor. Two reads of
 * the same QueuedItem therefore show whatever the process object holds at each moment. The
 * constructor throws ArgumentNullException on a null item, so the field behind every getter is
 * never null.
 */
using System;
using ReplayManagerAPI;

namespace ReplayManagerPSSnapin.Objects
{
	public class QueuedItem
	{
		private ulong? handle;
		private AsyncProcess process;

		private string hostName = string.Empty;

		internal QueuedItem(AsyncProcess item, string server)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			this.handle = item.AsyncID;
			this.process = item;
			// The server name is stored here but no property returns it.
			this.hostName = server;
		}

		public bool IsComplete
		{
			get { return process.IsComplete; }
		}

		public bool IsFailed
		{
			get { return process.IsFailed; }
		}

		public DateTime? TimeComplete
		{
			get { return process.TimeComplete; }
		}

		public DateTime? TimeCreated
		{
			get { return process.TimeCreated; }
		}

		public Guid? BackupSetId
		{
			get { return process.BackupSetId; }
		}

		public Guid? RestorePointId
		{
			get { return process.RestorePointId; }
		}

		public int CurrentStep
		{
			get { return process.CurrentStep; }
		}

		public int QueueOrder
		{
			get { return process.QueueOrder; }
		}

		public int TotalSteps
		{
			get { return process.TotalSteps; }
		}

		public string ParentQueue
		{
			get { return process.ParentQueue.ToString(); }
		}

		public string Extension
		{
			get { return process.Extension; }
		}

		public string FailureReason
		{
			get { return process.FailureReason; }
		}

		public string Status
		{
			get { return process.Status; }
		}

		public string TaskSubtitle
		{
			get { return process.TaskSubtitle; }
		}

		public string TaskTitle
		{
			get { return process.TaskTitle; }
		}

		public ulong ItemID
		{
			// This reads AsyncID from the process, the same value the constructor copied into
			// handle.
			get { return process.AsyncID; }
		}
	}
}

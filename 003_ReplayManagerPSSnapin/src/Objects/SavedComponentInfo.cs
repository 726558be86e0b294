/*
 * Holds a saved component for PowerShell output. The second constructor copies six values from an
 * RMSavedComponentInfo and keeps no reference to the source object.
 */
using System;
using ReplayManagerAPI.Server;

namespace ReplayManagerPSSnapin.Objects
{
	/// <summary>
	/// This class defines an Replay Manager SnapSet Saved Component within a 
	/// PowerShell context.
	/// </summary>
	public class SavedComponentInfo
	{
		#region Constructors

		internal SavedComponentInfo() { }

		/// <summary>
		/// A null info throws NullReferenceException on the first property read, before any value
		/// is copied.
		/// </summary>
		internal SavedComponentInfo(RMSavedComponentInfo info) : this()
		{
			this.BackupSetID = info.BackupSetID;
			this.Name = info.Name;
			this.DisplayName = info.DisplayName;
			this.Caption = info.Caption;
			this.LogicalPath = info.LogicalPath;
			this.ServerInstance = info.ServerInstance;
		}

		#endregion

		#region Properties

		public Guid BackupSetID { get; internal set; }

		public string Name { get; internal set; }

		public string DisplayName { get; internal set; }

		public string Caption { get; internal set; }
		
		public string LogicalPath { get; internal set; }

		public string ServerInstance { get; internal set; }

		#endregion
	}
}

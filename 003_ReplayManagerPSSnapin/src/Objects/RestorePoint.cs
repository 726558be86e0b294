/*
 * Describes one restore point for PowerShell. It holds IDs, state strings and flags with internal
 * setters, and three collections created with the object. Code in the same assembly fills those
 * collections through the internal fields, and the getters return the same live instances. Unlike
 * BackupSet, SavedComponents holds the API's RMSavedComponentInfo objects directly rather than
 * SavedComponentInfo copies.
 */
using System;
using System.Collections.ObjectModel;

using ReplayManagerAPI.Server;

namespace ReplayManagerPSSnapin.Objects
{
	/// <summary>
	/// This class defines an Replay Manager SnapSet Restorepoint within a PowerShell context.
	/// </summary>
    public class RestorePoint
    {
        internal RestorePoint() { }

        #region Members

		internal Collection<string> components = new Collection<string>();
		internal Collection<RMSavedComponentInfo> savedComponents = new Collection<RMSavedComponentInfo>();
		internal Collection<SnapshotDetail> snapshots = new Collection<SnapshotDetail>();

		#endregion

		#region Properties

		public Guid SnapshotSetID { get; internal set; }

		public string BackupSet { get; internal set; }

		public Guid BackupSetID { get; internal set; }
		        
        public string Created { get; internal set; }
        
        public string SnapshotType { get; internal set; }

		public string BackupType { get; internal set; }

		public string Status { get; internal set; }

		public string BackupState { get; internal set; }

		public bool Keep { get; internal set; }

		public string Notes { get; internal set; }

		public string VerificationState { get; internal set; }

        public Collection<string> Components
        {
            get { return components; }
        }

		public Collection<RMSavedComponentInfo> SavedComponents
		{
			get { return savedComponents; }
		}
		
		public Collection<SnapshotDetail> SnapshotDetails
		{
			get { return snapshots; }
		}

        public string Extension { get; internal set; }

        /// <summary>
        /// Options has no initializer, so it stays null until something assigns it.
        /// </summary>
        public Collection<string> Options { get; internal set; }

		#endregion
    }

}

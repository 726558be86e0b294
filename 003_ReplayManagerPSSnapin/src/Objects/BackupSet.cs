/*
 * Holds one backup set for PowerShell output. It keeps scalar details in properties with internal
 * setters and three collections that are created with the object. Code in the same assembly fills
 * it by setting properties and adding to the internal fields. Outside callers get read-only
 * properties, but the Components and SavedComponents getters return the live collections.
 */
using System;
using System.Collections.ObjectModel;

using ReplayManagerAPI.Extension;

namespace ReplayManagerPSSnapin.Objects
{
	/// <summary>
	/// This class defines an Replay Manager SnapSet within a PowerShell context.
	/// </summary>
    public class BackupSet
    {
        internal BackupSet() { }

        internal Collection<string> components = new Collection<string>();
        /// <summary>
        /// SnapshotType has no setter, so only this internal field can change it; it reads
        /// "Persistent" until then.
        /// </summary>
        internal string snapshotType = "Persistent";
		internal Collection<SavedComponentInfo> savedInfo = new Collection<SavedComponentInfo>();

		#region Properties

		public Guid BackupSetID { get; internal set; }

        public string Name { get; internal set; }

        public string SnapshotType { get { return snapshotType; } }
        
        public string BackupType { get; internal set; }
                
        public int RetentionDays { get; internal set; }
                
        public int RetentionSets { get; internal set; }
                
        public string Created { get; internal set; }

        public string LastRun { get; internal set; }

        public string LastSuccess { get; internal set; }

        public ScheduleDetail Schedule { get; internal set; }

        public Collection<string> Components
        {
            get { return components; }
        }
        
		public Collection<SavedComponentInfo> SavedComponents
		{
			get { return savedInfo; }
		}

        public string Extension { get; internal set; }

        /// <summary>
        /// Options has no initializer, so it stays null until assigned, unlike Components and
        /// SavedComponents.
        /// </summary>
        public Collection<string> Options { get; internal set; }

		public DeletionStateEnum DeletionStatus { get; internal set; } 

		#endregion

    }
}

using ReplayManager.Data.QueryModel;
using ReplayManagerAPI.Extension;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
namespace ReplayManager.Data.Model
{
    /// <summary>
    /// Represents a backup set.
    /// </summary>
    [Serializable]
    public class BackupSet : ICloneable
    {
        #region TableFields
        // Fields for table BackupSets
        /// <summary>
        /// Gets or sets the app ID.
        /// </summary>
        /// <value>
        /// The app ID.
        /// </value>
        public int AppID { get; set; }
        /// <summary>
        /// Gets or sets the arrived to queue.
        /// </summary>
        /// <value>
        /// The arrived to queue.
        /// </value>
        public DateTime ArrivedToQueue { get; set; }
        /// <summary>
        /// Gets or sets the backup set ID.
        /// </summary>
        /// <value>
        /// The backup set ID.
        /// </value>
        public Guid BackupSetID { get; set; }
        /// <summary>
        /// Gets or sets the create date time.
        /// </summary>
        /// <value>
        /// The create date time.
        /// </value>
        public DateTime CreateTimeStamp { get; set; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the name of the extension.
        /// </summary>
        /// <value>
        /// The name of the extension.
        /// </value>
        public string ExtensionName { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this BackupSet is a full backup.
        /// </summary>
        /// <value><c>true</c> if a full backup; otherwise, <c>false</c>.</value>
        public bool FullBackup { get; set; }
        /// <summary>
        /// Tick 0 stands for never run.
        /// </summary>
        private DateTime lastRun = new DateTime(0);
        /// <summary>
        /// Gets or sets the last run date time of this BackupSet.
        /// </summary>
        /// <value>The last run time.</value>
        public DateTime LastRun
        {
            get { return lastRun; }
            set { lastRun = value; }
        }
        /// <summary>
        /// Tick 0 stands for never succeeded.
        /// </summary>
        private DateTime lastSuccessRun = new DateTime(0);
        /// <summary>
        /// Gets or sets the last execution date time of this BackupSet.
        /// </summary>
        public DateTime LastSuccess
        {
            get { return lastSuccessRun; }
            set { lastSuccessRun = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this BackupSet is persisted.
        /// </summary>
        /// <value><c>true</c> if persisted; otherwise, <c>false</c>.</value>
        public bool Persisted { get; set; }
        /// <summary>
        /// Gets or sets the report.
        /// </summary>
        /// <value>
        /// The report.
        /// </value>
        protected StringBuilder report = new StringBuilder();
        /// <summary>
        /// Gets the report.
        /// </summary>
        public virtual string Report
        {
            // A fresh string is built from the log on every read.
            get { return report.ToString(); }
        }
        /// <summary>
        /// Gets or sets the retention count.
        /// </summary>
        /// <value>
        /// The retention count.
        /// </value>
        public int RetentionCount { get; set; }
        /// <summary>
        /// Gets/Sets Retention Type
        /// </summary>
        public RetentionType RetentionType { get; set; }
        /// <summary>
        /// Null means the set has no schedule.
        /// </summary>
        private ExecutionSchedule schedule = null;
        /// <summary>
        /// Gets or sets the Schedule of this BackupSet.
        /// </summary>
        /// <value>The Schedule.</value>
        public virtual ExecutionSchedule Schedule
        {
            get { return schedule; }
            set 
            {
                // A schedule assigned here takes this set's current ID; if BackupSetID changes
                // later, the schedule keeps the old one.
                if (value != null)
                    value.BackupSetID = BackupSetID;
                schedule = value; 
            }
        }
        /// <summary>
        /// Gets or sets the selected components.
        /// </summary>
        /// <value>
        /// The selected components.
        /// </value>
        protected List<BackupSetComponentInfo> selectedComponents = new List<BackupSetComponentInfo>();
        /// <summary>
        /// Gets the selected components.
        /// </summary>
        /// <value>The selected components.</value>
        public virtual IList<BackupSetComponentInfo> SelectedComponents
        {
            // The live list is returned, so callers can add or remove components directly.
            get { return selectedComponents; }
        }
        /// <summary>
        /// Gets or sets the submission type.
        /// </summary>
        /// <value>
        /// The submission type.
        /// </value>
        public BackupSubmission SubmissionType { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this BackupSet is transportable.
        /// </summary>
        /// <value><c>true</c> if transportable; otherwise, <c>false</c>.</value>
        public bool Transportable { get; set; }
        /// <summary>
        /// Gets or sets the verification info.
        /// </summary>
        /// <value>
        /// The verification info.
        /// </value>
        public string VerificationInfo { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this BackupSet is volume based.
        /// </summary>
        /// <value><c>true</c> if Volume Based backup; otherwise, <c>false</c>.</value>
        public bool VolumeBasedBackup { get; set; }
        /// <summary>
        /// Gets or sets the extension options.
        /// </summary>
        /// <value>
        /// The extension options.
        /// </value>
        public string ExtensionOptions { get; set; }
        /// <summary>
        /// Gets a read-only instance of a <see cref="IList<string>">generic list</see> of the backup set's extension options.
        /// </summary>
        /// <value>
        /// The extension option list.
        /// </value>
        public IList<String> ExtensionOptionList
        {
            get
            {
                // A new read-only list is built on every read, so changes must go through
                // ExtensionOptions.
                List<String> optionList = new List<String>();

                // Null or empty options give an empty list rather than one empty entry.
                if (!String.IsNullOrEmpty(ExtensionOptions))
                {
                    //Parse it into an IList<String>
                    optionList.AddRange(ExtensionOptions.Split(new Char[] { '|' }));
                }

                // Options are '|' separated, so "a|b||c" gives a, b, an empty entry and c.
                return optionList.AsReadOnly();
            }
        }

        /// <summary>
        /// Changed only through CreateNewRestorePoint and RemoveRestorePoint; outside code sees a
        /// read-only wrapper.
        /// </summary>
        protected List<RestorePoint> restorePoints = new List<RestorePoint>();

        /// <summary>
        /// Gets the restore points.
        /// </summary>
        /// <value>The restore points.</value>
        public virtual ReadOnlyCollection<RestorePoint> RestorePoints
        {
            // The wrapper is a view, so it reflects later additions and removals.
            get { return new ReadOnlyCollection<RestorePoint>(restorePoints); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this BackupSet has been deleted.
        /// </summary>
        /// <value>
        /// <c>true</c> if BackupSet is deleted; otherwise, <c>false</c>.
        /// </value>
        public DeletionStateEnum Deleted { get; set; }
        /// <summary>
        /// Gets or sets a value indicating when this BackupSet was last modified.
        /// </summary>
        /// <value>
        /// The last modified marker.
        /// </value>
        public long LastModified { get; set; }
        #endregion TableFields

        #region Meta
        /// <summary>
        /// -1 means not yet loaded from the store; 0 means the table had no rows.
        /// </summary>
        private static long tableLastModified = -1;
        /// <summary>
        /// Gets the last modified marker of the BackupSets table.
        /// </summary>
        /// <value>
        /// The last modified marker.
        /// </value>
        public static long TableLastModified
        {
            get
            {
                // Loaded lazily on first read and cached for the process; the read is not locked.
                if (tableLastModified == -1)
                {
                    var item = DataAccessProviderFactory.GetDataProvider().GetLastModified<BackupSet>();
                    tableLastModified = item != null ? item.LastModified : 0;
                }
                return tableLastModified;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance has been synchronized with the physical store.
        /// </summary>
        /// <value><c>true</c> if sync object; otherwise, <c>false</c>.</value>
        public bool SyncObject { get; set; }
        /// <summary>
        /// The shared "BackupSet" tracker is bumped on every save, delete and restore point change
        /// so other parts can see the set changed.
        /// </summary>
        private static VersionTracker versionTracker = VersionTracker.GetTracker("BackupSet");
        #endregion Meta

        #region ICloneable Members
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public virtual object Clone()
        {
            // The memberwise copy shares the log, lists and schedule with the original; each is
            // replaced below so the clone can change on its own.
            BackupSet backupset = MemberwiseClone() as BackupSet;
            backupset.report = new StringBuilder(report.ToString());
            // Components are cloned one by one so editing the copy's components leaves the
            // original's untouched.
            backupset.selectedComponents = new List<BackupSetComponentInfo>(selectedComponents == null ? 0 : selectedComponents.Count);
            foreach (BackupSetComponentInfo item in this.selectedComponents)
            {
                backupset.selectedComponents.Add(item.Clone() as BackupSetComponentInfo);
            }
            // Restore points are cloned here; the copy constructor builds them with the
            // RestorePoint copy constructor instead.
            backupset.restorePoints = new List<RestorePoint>(restorePoints == null ? 0 : restorePoints.Count);
            foreach (RestorePoint item in this.restorePoints)
            {
                backupset.restorePoints.Add(item.Clone() as RestorePoint);
            }
            // DateTime is a value type, so these rebuilds produce the same values as the
            // memberwise copy.
            backupset.lastRun = new DateTime(lastRun.Ticks, lastRun.Kind);
            backupset.lastSuccessRun = new DateTime(lastSuccessRun.Ticks, lastSuccessRun.Kind);
            backupset.ArrivedToQueue = new DateTime(ArrivedToQueue.Ticks, ArrivedToQueue.Kind);
            backupset.CreateTimeStamp = new DateTime(CreateTimeStamp.Ticks, CreateTimeStamp.Kind);
            backupset.LastRun = new DateTime(LastRun.Ticks, LastRun.Kind);
            backupset.LastSuccess = new DateTime(LastSuccess.Ticks, LastSuccess.Kind);
            backupset.RetentionType = this.RetentionType;
            backupset.SubmissionType = this.SubmissionType;
            backupset.Deleted = this.Deleted;
            backupset.LastModified = this.LastModified;
            // The schedule is cloned so the two sets do not share one schedule object.
            backupset.schedule = schedule == null ? null : schedule.Clone() as ExecutionSchedule;
            backupset.BackupSetID = new Guid(this.BackupSetID.ToByteArray());
            return backupset;
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="BackupSet"/> class.
        /// </summary>
        public BackupSet()
        {
            // The creation time is local time, while LastModified markers use UTC ticks.
            CreateTimeStamp = System.DateTime.Now;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="BackupSet"/> class from another BackupSet.
        /// </summary>
        /// <param name="bs">A BackupSet instance to copy from</param>
        public BackupSet(BackupSet bs)
        {
            // ID and Schedule are set last, so the schedule's BackupSetID is not rewritten by the
            // Schedule setter here.
            this.AppID = bs.AppID;
            Description = bs.Description;
            ExtensionName = bs.ExtensionName;
            ExtensionOptions = bs.ExtensionOptions;
            FullBackup = bs.FullBackup;
            Persisted = bs.Persisted;
            RetentionCount = bs.RetentionCount;
            Transportable = bs.Transportable;
            VerificationInfo = bs.VerificationInfo;
            VolumeBasedBackup = bs.VolumeBasedBackup;
            SyncObject = bs.SyncObject;
            // Copies the log text, not the builder, so the two logs are independent.
            report = new StringBuilder(bs.Report);
            selectedComponents = new List<BackupSetComponentInfo>(bs.SelectedComponents == null ? 0 : bs.SelectedComponents.Count);
            // Throws NullReferenceException if the source's component list is null.
            foreach (BackupSetComponentInfo item in bs.SelectedComponents)
            {
                this.selectedComponents.Add(item.Clone() as BackupSetComponentInfo);
            }
            restorePoints = new List<RestorePoint>(bs.RestorePoints == null ? 0 : bs.RestorePoints.Count);
            foreach (RestorePoint item in bs.RestorePoints)
            {
                // Each restore point is copied with the RestorePoint copy constructor.
                this.restorePoints.Add(new RestorePoint(item));
            }
            lastRun = new DateTime(bs.lastRun.Ticks, bs.lastRun.Kind);
            lastSuccessRun = new DateTime(bs.lastSuccessRun.Ticks, bs.lastSuccessRun.Kind);
            ArrivedToQueue = new DateTime(bs.ArrivedToQueue.Ticks, bs.ArrivedToQueue.Kind);
            CreateTimeStamp = new DateTime(bs.CreateTimeStamp.Ticks, bs.CreateTimeStamp.Kind);
            LastRun = new DateTime(bs.LastRun.Ticks, bs.LastRun.Kind);
            LastSuccess = new DateTime(bs.LastSuccess.Ticks, bs.LastSuccess.Kind);
            this.RetentionType = bs.RetentionType;
            this.SubmissionType = bs.SubmissionType;
            this.Deleted = bs.Deleted;
            this.LastModified = bs.LastModified;
            schedule = bs.Schedule == null ? null : bs.Schedule.Clone() as ExecutionSchedule;
            this.BackupSetID = new Guid(bs.BackupSetID.ToByteArray());
        }
        #endregion Constructors

        #region Static Methods
        /// <summary>
        /// Gets the BackupSet with the given back up set ID.
        /// </summary>
        /// <param name="backupSetId">The back up set ID.</param>
        /// <returns>The BackupSet.</returns>
        public static BackupSet GetBackupSet(Guid backupSetId)
        {
            // Returns whatever the mapper gives for an unknown ID.
            return DataAccessProviderFactory.GetDataProvider().GetById<BackupSet>(backupSetId);
        }
        /// <summary>
        /// Gets the BackupSet with the given back up set ID.
        /// </summary>
        /// <param name="backupSetId">The back up set ID.</param>
        /// <returns>The BackupSet.</returns>
        public static BackupSet GetBackupSet(string backupSetId)
        {
            // The string must parse as a Guid or the constructor throws.
            return GetBackupSet(new Guid(backupSetId));
        }
        /// <summary>
        /// Gets the BackupSets associated with the given application ID.
        /// </summary>
        /// <param name="appId">The app ID.</param>
        /// <returns>The BackupSets associated with the given applicaiton ID</returns>
        public static IList<BackupSet> GetBackupSetsByAppID(int appId)
        {
            var q = new Query();
            q.Criteria.Add(new Criterion("AppId", CriteriaOperator.Equal, appId));
            // Soft-deleted sets are excluded; the enum is stored as an int, so it is compared as
            // one.
            q.Criteria.Add(new Criterion("Deleted", CriteriaOperator.NotEqual, (int)DeletionStateEnum.Deleted));
            return DataAccessProviderFactory.GetDataProvider().GetByCriteria<BackupSet>(q);
        }
        /// <summary>
        /// Gets the latest BackupSets.
        /// </summary>
        /// <param name="lastModified">The last modified.</param>
        /// <returns>The BackupSets modified after the given marker.</returns>
        public static IList<BackupSet> GetLatestBackupSets(long lastModified)
        {
            var q = new Query();
            // Strictly greater, so a caller passing the last marker it saw gets only newer
            // changes, including soft deletions.
            q.Criteria.Add(new Criterion("LastModified", CriteriaOperator.GreaterThan, lastModified));
            return DataAccessProviderFactory.GetDataProvider().GetByCriteria<BackupSet>(q);
        }
        /// <summary>
        /// Deletes the specified BackupSet from the physical data store.
        /// </summary>
        /// <param name="backupSet">The BackupSet to delete.</param>
        public static void Delete(BackupSet backupSet)
        {
            // The schedule is removed outright, unlike the set itself.
            ExecutionSchedule schedule1 = ExecutionSchedule.GetExecutionSchedule(backupSet.BackupSetID);
            if (schedule1 != null)
            {
                ExecutionSchedule.Delete(schedule1);
            }

            // Only restore points loaded into this instance are deleted.
            foreach (var rPoint in backupSet.RestorePoints)
            {
                rPoint.Delete();
            }

            // The set is only marked deleted and saved with a new marker, so sync readers see the
            // deletion; DeleteOldBackupSets removes the row later.
            backupSet.Deleted = DeletionStateEnum.Deleted;
            backupSet.LastModified = GetNextLastModified();
            DataAccessProviderFactory.GetDataProvider().Save(backupSet);

            // Assigned directly, since GetNextLastModified always returns a value above the cached
            // marker.
            tableLastModified = backupSet.LastModified;
            versionTracker.IncrementVersion();
        }
        #endregion Static Methods
        #region Other Methods
        /// <summary>
        /// Adds the report string to the Report Log with relevant information.
        /// </summary>
        /// <param name="reportMethod">The report method.</param>
        /// <param name="reportString">The report string.</param>
        /// <param name="args">The args.</param>
        public virtual void AddToReportLog(string reportMethod, string reportString, params object[] args)
        {
            try
            {
                // Each line holds a timestamp padded to 22 characters, the method padded to 40,
                // and the formatted message, separated by '|'.
                report.AppendFormat("{0,-22}|{1,-40}|{2}\r\n", DateTime.Now.ToString("G"), reportMethod, String.Format(reportString, args));
            }
            catch(Exception e)
            {
                // A bad format string or arguments are logged and the line is dropped, so logging
                // never fails the caller.
                Galnoren.Common.Logging.Logger.WriteLog("Error adding message to report log: {0}", e.Message);
            }
        }
        /// <summary>
        /// Overrides the report log.
        /// </summary>
        public virtual void OverrideReportLog(string reportText)
        {
            // Clears the log and replaces it with the given text.
            report.Remove(0, report.Length);
            report.Append(reportText);
        }
        /// <summary>
        /// Creates a new restore point.
        /// </summary>
        /// <param name="restorePointID">The restore point ID</param>
        /// <returns>The restore point</returns>
        public RestorePoint CreateNewRestorePoint(Guid restorePointID)
        {
            // The new point takes the set's current selected components and flags.
            var rp = new RestorePoint(restorePointID, this.BackupSetID, DateTime.Now, Transportable, FullBackup, selectedComponents);
            rp.Save();
            // Read back from the store so the list holds the stored version of the point.
            rp = DataAccessProviderFactory.GetDataProvider().GetById<RestorePoint>(rp.RestorePointID);
            restorePoints.Add(rp);
            // Both the restore point tracker and the set tracker change, since the set's list of
            // points changed.
            RestorePoint.versionTracker.IncrementVersion();
            versionTracker.IncrementVersion();
            return rp;
        }
        /// <summary>
        /// Removes the given restore point.
        /// </summary>
        /// <param name="restorePoint">The RestorePoint.</param>
        public void RemoveRestorePoint(RestorePoint restorePoint)
        {
            restorePoint.Delete();
            // Deleted from the store even if this instance did not hold it; the local list is only
            // changed when it did.
            if (RestorePoints.Contains(restorePoint))
            {
                restorePoints.Remove(restorePoint);
            }
            versionTracker.IncrementVersion();
        }
        /// <summary>
        /// Removes the schedule for this BackupSet
        /// </summary>
        /// <param name="schedule"></param>
        public void RemoveSchedule(ExecutionSchedule schedule)
        {
            // The argument is not used; this set's own Schedule is disabled and marked deleted,
            // and throws NullReferenceException when Schedule is null.
            this.Schedule.Deleted = true;
            this.Schedule.Enabled = false;
            this.Save();
        }
        /// <summary>
        /// Saves this instance to the physical data store.
        /// </summary>
        public virtual void Save()
        {
            // The schedule is saved before the set itself.
            if (Schedule != null)
            {
                Schedule.Save();
            }
            SaveBackupSet();
        }
        /// <summary>
        /// Saves the Backupset.
        /// </summary>
        private void SaveBackupSet()
        {
            // Synced objects keep their incoming marker so the copy matches its source.
            if (!SyncObject)
                LastModified = GetNextLastModified();

            DataAccessProviderFactory.GetDataProvider().Save(this);

            // The cache only moves forward, so a synced older record never lowers it.
            if (LastModified > tableLastModified)
            {
                tableLastModified = LastModified;
            }

            versionTracker.IncrementVersion();
        }
        /// <summary>
        /// Creates a copy of this back up set in the persisted database.
        /// </summary>
        public void CreateCopy()
        {
            var provider = DataAccessProviderFactory.GetDataProvider();

            // The stored row decides whether this copy is newer and must be written.
            var savedCopy = provider.GetById<BackupSet>(this.BackupSetID);
            bool saveRequired = true;
            Persisted = false;
            if (savedCopy != null)
            {
                // The stored row is as new or newer, so this copy is not written.
                if (LastModified <= savedCopy.LastModified)
                {
                    saveRequired = false;
                }
                else
                {
                    // Persisted marks that a row already exists for this ID.
                    Persisted = true;
                    // A deleted set that still has stored restore points becomes
                    // PartialDeleteInProgress; DeleteOldBackupSets finishes it once they are gone.
                    if (Deleted != DeletionStateEnum.Active)
                    {
                        var childRestorePoints = RestorePoint.GetRestorePointsByBackupSetID(BackupSetID);
                        if (childRestorePoints.Count > 0)
                            Deleted = DeletionStateEnum.PartialDeleteInProgress;
                        else
                            Deleted = DeletionStateEnum.Deleted;
                    }
                }
            }
            else if (Deleted != DeletionStateEnum.Active)
            {
                saveRequired = false;
            }

            if (saveRequired)
                SaveBackupSet();

            // Schedules are looked up by the set's ID.
            var savedSchedule = provider.GetById<ExecutionSchedule>(this.BackupSetID);
            if (Schedule != null)
            {
                // Persisted records only whether a stored schedule row exists.
                if (savedSchedule != null)
                {
                    Schedule.Persisted = true;
                }
                else
                {
                    Schedule.Persisted = false;
                }
            }
            else
            {
                if (savedSchedule != null && saveRequired)
                {
                    // A stored schedule with no local one is kept and marked deleted, so the
                    // deletion is written instead of leaving the old schedule active.
                    Schedule = savedSchedule;
                    Schedule.Persisted = true;
                    Schedule.Deleted = true;
                }
            }
            
            if (Schedule != null)
            {
                Schedule.Save();
                // The tracker is bumped only when a schedule was saved here; SaveBackupSet bumps
                // it separately.
                versionTracker.IncrementVersion();
            }
        }
        /// <summary>
        /// Deletes the old backup sets.
        /// </summary>
        public static void DeleteOldBackupSets()
        {
            Query q = new Query();
            // Soft-deleted sets with no change for 30 days are removed from the store; the cutoff
            // uses the same UTC ticks as LastModified.
            q.Criteria.Add(new Criterion("LastModified", CriteriaOperator.LesserThan, DateTime.Now.AddDays(-30).ToUniversalTime().Ticks));
            q.Criteria.Add(new Criterion("Deleted", CriteriaOperator.Equal, (int)DeletionStateEnum.Deleted));
            foreach (BackupSet backupSetToDelete in DataAccessProviderFactory.GetDataProvider().GetByCriteria<BackupSet>(q))
            {
                DataAccessProviderFactory.GetDataProvider().Delete(backupSetToDelete);
            }

            q = new Query();
            q.Criteria.Add(new Criterion("Deleted", CriteriaOperator.Equal, (int)DeletionStateEnum.PartialDeleteInProgress));
            foreach (BackupSet backupSetToFinalize in DataAccessProviderFactory.GetDataProvider().GetByCriteria<BackupSet>(q) )
            {
                // Re-checked because the query result is trusted only for the deletion state it
                // was asked for.
                if (backupSetToFinalize != null && backupSetToFinalize.Deleted == DeletionStateEnum.PartialDeleteInProgress)
                {
                    //if no child restore points change the deletion state to deleted
                    var childRestorePoints = RestorePoint.GetRestorePointsByBackupSetID(backupSetToFinalize.BackupSetID);
                    // A set is fully deleted only once all its restore points are gone; otherwise
                    // it waits for a later run.
                    if (childRestorePoints == null || childRestorePoints.Count == 0)
                    {
                        backupSetToFinalize.Deleted = DeletionStateEnum.Deleted;
                        // Save gives it a new LastModified, so the 30-day cleanup counts from this
                        // point.
                        backupSetToFinalize.Save();
                    }
                }
            }
        }
        #endregion Other Methods
        /// <summary>
        /// Returns a marker strictly greater than the cached table marker, so markers keep
        /// increasing even when the clock stalls or goes back.
        /// </summary>
        private static long GetNextLastModified()
        {
            // UTC ticks are 100-nanosecond units, so the marker does not jump with local time
            // changes.
            long currentLastModfied = DateTime.Now.ToUniversalTime().Ticks;

            // Reading TableLastModified first makes sure the cache is loaded before it is
            // incremented.
            if (currentLastModfied <= BackupSet.TableLastModified)
                return ++tableLastModified;

            return currentLastModfied;
        }
        
    }
}

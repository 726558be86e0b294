using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Galnoren.Common.Logging;
using ReplayManagerAPI.Extension;
using ReplayManager.Data.QueryModel;

namespace ReplayManager.Data.Model
{
    /// <summary>
    /// Defines the backup job status for a restore point.
    /// </summary>
    public enum BackupStatus
    {
        /// <summary>
        /// Default value for backup status.
        /// </summary>
        Invalid = 0,
        /// <summary>
        /// The backup job has successfully completed.
        /// </summary>
        Successful,
        /// <summary>
        /// The backup job is in progress.
        /// </summary>
        BackupInProgress,
        /// <summary>
        /// The backup job failed.
        /// </summary>
        Failed,
        /// <summary>
        /// A restore point deletion has been queued, but not completed. 
        /// </summary>
        DeleteInProgress
    }

    /// <summary>
    /// Defines the outcome of a backup job.
    /// </summary>
    public enum BackupResult
    {
        /// <summary>
        /// The outcome of the backup is unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Backup took place successfully and backup metadata was verified.
        /// </summary>
        SuccessAndVerified,
        /// <summary>
        /// The backup failed.
        /// </summary>
        Failure,
        /// <summary>
        /// Backup took place successfully but backup metadata verification failed.
        /// </summary>
        VerificationFailure,
        /// <summary>
        /// Backup was unable to be verified for an unknown reason.
        /// </summary>
        UnableToVerify,
        /// <summary>
        /// Backup took place successfully but verification is not configured.
        /// </summary>
        SuccessNotVerified
    }

    /// <summary>
    /// Defines how a backup job was submitted to Replay Manager.
    /// </summary>
    public enum BackupSubmission
    {
        /// <summary>
        /// The backup submission is unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// The backup has been submitted by a Replay Manager user.
        /// </summary>
        UserAction,
        /// <summary>
        /// The backup has been initiated by a back up schedule.
        /// </summary>
        Scheduled
    }

    /// <summary>
    /// Defines the type of retention configured on the backup set.
    /// </summary>
    public enum RetentionType
    {
        /// <summary>
        /// Restore points will be deleted after the configured number of days has elapsed.
        /// </summary>
        Days,
        /// <summary>
        /// Restore points are kept by count.
        /// </summary>
        Sets
    }

    /// <summary>
    /// Contains properties and methods for dealing with a Replay Manager restore point.
    /// </summary>
    [Serializable]
    public class RestorePoint : ICloneable
    {
        #region Version tracking
        /// <summary>
        /// Minus one means not loaded yet. The first read of TableLastModified fills it from the
        /// store.
        /// </summary>
        private static long tableLastModified = -1;
        internal static VersionTracker versionTracker = VersionTracker.GetTracker("RestorePoint");

        #endregion
        #region Members backing properties
        /// <summary>
        /// Whether the selected components have been loaded for this restore point.
        /// </summary>
        protected bool componentsLoaded;
        /// <summary>
        /// A StringBuilder that is used to keep a log of what is happening during
        /// the snapshot/backup process.
        /// </summary>
        protected StringBuilder report = new StringBuilder();

        /// <summary>
        /// A list of the <a href="ReplayManager.Data.Model.Snapshot.html">snapshots</a> collected
        /// while running a backup job.
        /// </summary>
        /// 
        protected List<Snapshot> snapshots = new List<Snapshot>();

        /// <summary>
        /// The filesystem information for the component selections made by the client.
        /// </summary>
        protected List<RestorePointComponentInfo> selectedComponents = new List<RestorePointComponentInfo>();
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RestorePoint"/> class.
        /// </summary>
        public RestorePoint()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestorePoint"/> class with a RestorePoint object.
        /// </summary>
        /// <param name="rp">An existing RestorePoint object to copy.</param>
        public RestorePoint(RestorePoint rp)
        {
            // Deleted, LastModified and SyncObject are copied as well, so the copy syncs with the
            // same stamp as the source unless it is restamped.
            this.Exposed = rp.Exposed;
            this.Imported = rp.Imported;
            this.Persisted = rp.Persisted;
            this.Transportable = rp.Transportable;
            this.FullBackup = rp.FullBackup;
            this.Verified = rp.Verified;
            this.Keep = rp.Keep;
            this.LicenseType = rp.LicenseType;
            this.Notes = rp.Notes;
            this.ExtensionOptions = rp.ExtensionOptions;
            this.Deleted = rp.Deleted;
            this.LastModified = rp.LastModified;
            this.SyncObject = rp.SyncObject;

            // Strings are immutable, so sharing these references is enough for a copy.
            this.BackupComponentDocument = rp.BackupComponentDocument;
            this.WriterMetadataDocument = rp.WriterMetadataDocument;
            // Clone snapshots
            if (rp.Snapshots != null)
            {
                this.snapshots = new List<Snapshot>(rp.Snapshots.Count);

                foreach (Snapshot snapshot in rp.Snapshots)
                {
                    this.snapshots.Add(snapshot.Clone() as Snapshot);
                }
            }
            else
            {
                this.snapshots = new List<Snapshot>(0);
            }

            // Clone Component Info collection
            if (rp.SelectedComponents != null)
            {
                // Reading rp.SelectedComponents may first load the source's components from the
                // store.
                this.selectedComponents = new List<RestorePointComponentInfo>(rp.SelectedComponents.Count);

                foreach (RestorePointComponentInfo info in rp.SelectedComponents)
                {
                    this.selectedComponents.Add(info.Clone() as RestorePointComponentInfo);
                }
            }
            else
            {
                this.selectedComponents = new List<RestorePointComponentInfo>(0);
            }

            // Set to true after copying, so the copy never goes back to the store to load
            // components, even when the source list was empty.
            this.componentsLoaded = true;
            
            // Clone copyable values
            this.CreateTimeStamp = new DateTime(rp.CreateTimeStamp.Ticks, rp.CreateTimeStamp.Kind);
            this.CompleteTimeStamp = new DateTime(rp.CompleteTimeStamp.Ticks, rp.CompleteTimeStamp.Kind);
            this.VerificationComplete = new DateTime(rp.VerificationComplete.Ticks, rp.VerificationComplete.Kind);
            this.RestoreTime = new DateTime(rp.RestoreTime.Ticks, rp.RestoreTime.Kind);
            this.BackupState = rp.BackupState;
            this.VerificationResult = rp.VerificationResult;
            // Reads the source's SnapshotReport property, so a subclass that overrides it decides
            // what text is copied.
            this.report = new StringBuilder(rp.SnapshotReport);

            this.BackupSetID = new Guid(rp.BackupSetID.ToByteArray());
            this.RestorePointID = new Guid(rp.RestorePointID.ToByteArray());
            this.LicenseType = rp.LicenseType;
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestorePoint"/> class with basic properties.
        /// </summary>
        /// <param name="restorePointID">The GUID associated with the restore point</param>
        /// <param name="backupSetID">The GUID of the associated backup set</param>
        /// <param name="createTimeStamp">The system time when the backup job was initiated</param>
        /// <param name="transportable">Whether the restore point is stored in a portable form</param>
        /// <param name="fullBackup">Whether the restore point is based on a full backup or database log</param>
        /// <param name="bsComponents">Component information for the restore point. A backup set should be registered with these
        /// type of components before this method is called</param>
        public RestorePoint(Guid restorePointID, Guid backupSetID, DateTime createTimeStamp,
            bool transportable, bool fullBackup, List<BackupSetComponentInfo> bsComponents)
        {
            // An empty ID means the caller wants a new one generated.
            if (Guid.Equals(restorePointID, Guid.Empty))
            {
                this.RestorePointID = Guid.NewGuid();
            }
            else
            {
                this.RestorePointID = restorePointID;
            }

            this.BackupSetID = backupSetID;
            this.CreateTimeStamp = createTimeStamp;
            this.Transportable = transportable;
            this.FullBackup = fullBackup;

            // Only descriptive fields are copied from the backup set components. bsComponents must
            // not be null, or the loop throws.
            foreach (BackupSetComponentInfo info in bsComponents)
            {
                this.selectedComponents.Add(new RestorePointComponentInfo()
                {
                    Caption = info.Caption,
                    DisplayName = info.DisplayName,
                    Name = info.Name,
                    LogicalPath = info.LogicalPath,
                    ServerInstance = info.ServerInstance
                });
            }
        }
        #endregion

        #region Static methods - database calls
        /// <summary>
        /// Returns a restore point by RestorePointID
        /// </summary>
        /// <param name="restorePointId">RestorePointID as a <see cref="Guid"/></param>
        /// <returns>RestorePoint</returns>
        public static RestorePoint GetRestorePoint(Guid restorePointId)
        {
            return DataAccessProviderFactory.GetDataProvider().GetById<RestorePoint>(restorePointId);
        }

        /// <summary>
        /// Returns a restore point by RestorePointID
        /// </summary>
        /// <param name="restorePointId">RestorePointID as a <see cref="String"/></param>
        /// <returns>RestorePoint</returns>
        public static RestorePoint GetRestorePoint(string restorePointId)
        {
            // The text must be in a format Guid accepts; otherwise the Guid constructor throws
            // before the store is queried.
            return GetRestorePoint(new Guid(restorePointId));
        }

        /// <summary>
        /// Returns a list of restore points by on the specified backup set ID
        /// </summary>
        /// <param name="backupSetId">BackupSetID as a <see cref="Guid"/></param>
        /// <returns>A list of RestorePoint objects</returns>
        public static IList<RestorePoint> GetRestorePointsByBackupSetID(Guid backupSetId) 
        {
            Query query = new Query();
            query.Criteria.Add(new Criterion("BackupSetId", CriteriaOperator.Equal, backupSetId));
            // Soft-deleted rows are left out, so a backup set whose restore points have all been
            // deleted counts as empty.
            query.Criteria.Add(new Criterion("Deleted", CriteriaOperator.NotEqual, 1));

            return DataAccessProviderFactory.GetDataProvider().GetByCriteria<RestorePoint>(query);
        }

        /// <summary>
        /// Return restore points updated after the specified tick value.
        /// </summary>
        /// <param name="lastModified">Number of ticks to use for LastModified >.</param>
        /// <returns>A list of restore points</returns>
        /// <remarks>This method will only return transportable restore points with a completed job status that have
        /// been modified after the supplied value.</remarks>
        public static IList<RestorePoint> GetLatestRestorePoints(long lastModified)
        {
            // Sync feed: only restore points that are transportable and successfully completed,
            // with a stamp above the caller's last seen value.
            Query query = new Query();
            query.Criteria.Add(new Criterion("LastModified", CriteriaOperator.GreaterThan, lastModified));
            query.Criteria.Add(new Criterion("Transportable", CriteriaOperator.Equal, true));
            query.Criteria.Add(new Criterion("BackupState", CriteriaOperator.Equal, (int)BackupStatus.Successful));

            return DataAccessProviderFactory.GetDataProvider().GetByCriteria<RestorePoint>(query);
        }

        /// <summary>
        /// Performs a hard delete of old deleted rows from the database
        /// </summary>
        public static void DeleteOldRestorePoints()
        {
            Query queryDel = new Query();

            // The cutoff is computed in UTC ticks, the same units LastModified is stamped in. For
            // example, now minus 30 days, converted to UTC, then Ticks.
            DateTime dt = System.DateTime.Now;
            // Only rows older than 30 days
            dt = dt.AddDays(-30);
            dt = dt.ToUniversalTime();

            queryDel.Criteria.Add(new Criterion("LastModified", CriteriaOperator.LesserThan, dt.Ticks));
            // Only rows that were already soft-deleted are purged. Rows that are still live are
            // never hard-deleted here, however old they are.
            queryDel.Criteria.Add(new Criterion("Deleted", CriteriaOperator.Equal, 1));

            IList<RestorePoint> _restorePoints = DataAccessProviderFactory.GetDataProvider().GetByCriteria<RestorePoint>(queryDel);
            foreach (RestorePoint _restorePoint in _restorePoints)
            {
                DataAccessProviderFactory.GetDataProvider().Delete<RestorePoint>(_restorePoint);
            }
        }

        /// <summary>
        /// Runs after a save, soft delete or hard delete. When the backup set is pending deletion
        /// and it no longer has any restore points that are not deleted, the set itself is marked
        /// deleted.
        /// </summary>
        private void CheckDeletionStatusOfBackupSet()
        {
            // Purpose: To determine if the last restore point on a backup set pending deletion should delete the backup set

            if (this.Deleted)
            {
                BackupSet bs = BackupSet.GetBackupSet(BackupSetID);
                if (bs != null && bs.Deleted == DeletionStateEnum.PendingDeletion)
                {
                    IList<RestorePoint> rpList = RestorePoint.GetRestorePointsByBackupSetID(BackupSetID);
                    if (rpList == null || rpList.Count == 0)
                    {
                        Logger.WriteLog("No more restore points in pending Backup Set Deletion.  Deleting [{0}] '{1}'", bs.BackupSetID, bs.Description);
                        bs.Deleted = DeletionStateEnum.Deleted;
                        bs.Save();
                    }
                }
            }
        }
        #endregion

        #region Output and reporting methods

        /// <summary>
        /// Adds formatting to log messages for use in the report log.
        /// </summary>
        /// <param name="reportMethod">The name of the method that is writing report messages</param>
        /// <param name="reportString">The actual message string</param>
        /// <param name="args">Parameters passed to the <see cref="String.Format(String, Object[])"/> method</param>
        public virtual void AddToReportLog(string reportMethod, string reportString, params object[] args)
        {
            try
            {
                // The columns are fixed-width, a 22-character time and a 40-character method name,
                // separated by pipes. Each entry ends with CRLF.
                report.AppendFormat("{0,-22}|{1,-40}|{2}\r\n", DateTime.Now.ToString("G"), reportMethod, string.Format(reportString, args));
            }
            catch(Exception ex)
            {
                // A bad format string or mismatched arguments are logged and the line is dropped.
                // A backup job is never stopped by this method.
                Logger.WriteLog("Error adding report message to restore point: {0}", ex.Message);
            }
        }
                
        /// <summary>
        /// Replaces the contents of the report log.
        /// </summary>
        /// <param name="reportText">The new report log contents</param>
        public virtual void OverrideReportLog(string reportText)
        {
            // Clears the builder in place rather than replacing it.
            report.Remove(0, report.Length);
            report.Append(reportText);
        }
        #endregion
        
        #region Save/delete
        /// <summary>
        /// Writes the instance to the storage provider.
        /// </summary>
        public void Save()
        {
            // A sync object keeps its incoming stamp, so replicated data is not seen again as a
            // local change.
            if (!this.SyncObject)
            {
                this.LastModified = GetNextLastModified();
            }

            DataAccessProviderFactory.GetDataProvider().Save<RestorePoint>(this);
            // The cache only moves forward. An older stamp from a sync object leaves it as it is.
            if (LastModified > tableLastModified)
            {
                tableLastModified = LastModified;
            }

            versionTracker.IncrementVersion();

            // Must come after the store write, because the check queries the store for the set's
            // remaining restore points.
            CheckDeletionStatusOfBackupSet();
        }

        /// <summary>
        /// Soft-deletes the restore point instance by setting the <see cref="Deleted"/> status.
        /// </summary>
        public void Delete()
        {
            // This soft delete keeps the row so the removal can sync. DeleteOldRestorePoints
            // purges it after 30 days.
            this.Deleted = true;
            this.LastModified = GetNextLastModified();
            DataAccessProviderFactory.GetDataProvider().Save<RestorePoint>(this);
            // GetNextLastModified has already raised the cache to this value or below it, so a
            // plain assignment keeps the cache monotonic.
            tableLastModified = LastModified;
            versionTracker.IncrementVersion();

            CheckDeletionStatusOfBackupSet();
        }

        /// <summary>
        /// Permanently deletes the restore point instance.
        /// </summary>
        public void HardDelete()
        {
            // Removes the row outright. LastModified and the table cache are not changed, so
            // nothing marks this removal in the sync feed.
            DataAccessProviderFactory.GetDataProvider().Delete<RestorePoint>(this);

            CheckDeletionStatusOfBackupSet();
        }

        /// <summary>
        /// <strong>Not Implemented - Currently always returns false.</strong> Changes the RestorePointID of the restore point instance (and child snapshots)
        /// </summary>
        /// <param name="newSnapshotId">New GUID to set</param>
        /// <returns>True if successful otherwise false.</returns>
        public virtual bool ChangeRestorePointID(Guid newSnapshotId)
        {
            return false;
        }

        /// <summary>
        /// Copies an existing <see cref="RestorePoint"/> and changes the <see cref="BackupSetID"/> and/or <see cref="RestorePointID"/> if required.
        /// </summary>
        public void CreateCopy()
        {
            // Merges an incoming restore point into this store. It is skipped when the stored copy
            // is at least as new. When the restore point moves to another backup set, the row is
            // deleted and written again as new.
            IDataAccessProvider provider = DataAccessProviderFactory.GetDataProvider();

            // Does the current store already contain this restore point?
            RestorePoint existingRestorePoint = provider.GetById<RestorePoint>(this.RestorePointID);
            if (existingRestorePoint == null)
            {
                this.Persisted = false;
            }
            else
            {
                // A move between backup sets is refused when either the stored row or the incoming
                // one is deleted.
                if ((existingRestorePoint.BackupSetID != this.BackupSetID) && (existingRestorePoint.Deleted || this.Deleted))
                {
                    // We're moving the RestorePoint but one of our BackupSets is marked deleted.  Abort....
                    return;
                }
                else
                {
                    // Have we even modified this restore point?
                    if (this.LastModified <= existingRestorePoint.LastModified) return;

                    // An existing row that is deleted or belongs to a different set is removed, so
                    // that Save inserts it afresh instead of updating it.
                    if (existingRestorePoint.Deleted || existingRestorePoint.BackupSetID != this.BackupSetID)
                    {
                        // We're moving the RestorePoint.  The BackupSet must exist
                        provider.Delete<RestorePoint>(this);
                        this.Persisted = false;
                    }
                    else
                    {
                        this.Persisted = true;
                    }
                }
            }

            // Snapshots follow the parent's Persisted flag, so the provider inserts them or
            // updates them together with it.
            foreach (Snapshot ss in this.Snapshots)
            {
                ss.Persisted = this.Persisted;
            }

            // Save restamps the row unless SyncObject is set. A copy that should keep its incoming
            // stamp needs SyncObject set before this call.
            this.Save();
        }

        /// <summary>
        /// Returns the current UTC ticks, or the cached stamp plus one when the clock has not moved
        /// past it. For example, a cache of 500 and a clock of 480 give 501. Stamps stay unique and
        /// increasing within this process.
        /// </summary>
        private static long GetNextLastModified()
        {
            long newLastModified;
            newLastModified = DateTime.Now.ToUniversalTime().Ticks;
            if (newLastModified <= TableLastModified)
            {
                // The pre-increment also advances the cache, so the next call cannot return the
                // same value.
                newLastModified = ++tableLastModified; 
            }
            return newLastModified;
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// The serialized component selection document generated while processing a backup job.
        /// </summary>
        public virtual string BackupComponentDocument { get; set; }

        /// <summary>
        /// The serialized vss meta document generated while running the backup job.
        /// </summary>
        public virtual string WriterMetadataDocument { get; set; }
        
        /// <summary>
        /// The GUID of the <a href="ReplayManager.Data.Model.BackupSet.html">BackupSet</a> that 
        /// this restore point is associated with.
        /// </summary>
        public Guid BackupSetID { get; set; }

        /// <summary>
        /// The time the backup job was initiated.
        /// </summary>
        public DateTime CreateTimeStamp { get; set; }

        /// <summary>
        /// The time the backup job completed.
        /// </summary>
        public DateTime CompleteTimeStamp { get; set; }

        /// <summary>
        /// Whether this restore point is exposed/mounted on this system.
        /// </summary>
        public bool Exposed { get; set; }

        /// <summary>
        /// Whether this restore point is imported from a transportable location.
        /// </summary>
        public bool Imported { get; set; }

        /// <summary>
        /// Whether this restore point has been committed to the database.
        /// </summary>
        public bool Persisted { get; set; }

        /// <summary>
        /// The GUID for this restore point.
        /// </summary>
        public Guid RestorePointID { get; set; }

        /// <summary>
        /// Gets or sets the snapshot recovery point.
        /// </summary>
        /// <value>The snapshot recovery point.</value>
        public DateTime RestoreTime { get; set; }

        /// <summary>
        /// An indexed collection of <see cref="ReplayManager.Data.Model.RestorePointComponentInfo"/>.
        /// </summary>
        /// <remarks>This information is the file system configuration for the client at the time a 
        /// backup job was called.</remarks>
        public virtual IList<RestorePointComponentInfo> SelectedComponents
        { 
            get
            {
                // Loaded from the store on first access. The result is appended to anything added
                // in the constructor.
                if (!componentsLoaded)
                {
                    selectedComponents.AddRange(RestorePointComponentInfo.GetComponentsByRestorePointID(RestorePointID));
                    componentsLoaded = true;
                }

                return this.selectedComponents;
            }
        }
        /// <summary>
        /// Returns a read-only collection of <see cref="ReplayManager.Data.Model.Snapshot"/> objects.
        /// </summary>
        /// <value>A <see cref="ReadOnlyCollection{Snapshot}"/> of Snapshots</value>
        public virtual ReadOnlyCollection<Snapshot> Snapshots
        {
            // A new read-only wrapper over the live list on each call. Callers see later
            // additions, but can only add through AddSnapshot.
            get { return new ReadOnlyCollection<Snapshot>(snapshots); }
        }

        /// <summary>
        /// Adds a snapshot to the <see cref="Snapshots"/> collection.
        /// </summary>
        /// <param name="snapshot">A <see cref="ReplayManager.Data.Model.Snapshot"/></param>
        public void AddSnapshot(Snapshot snapshot)
        {
            // Null is ignored. Otherwise the snapshot is attached to this restore point's ID.
            if (snapshot != null)
            {
                snapshot.RestorePointID = this.RestorePointID;
                snapshots.Add(snapshot);
            }
        }

        /// <summary>
        /// Returns the log to this point while running the backup job.
        /// </summary>
        public virtual string SnapshotReport
        {
            get { return this.report.ToString(); }
        }

        /// <summary>
        /// The status of the backup job.
        /// </summary>
        public BackupStatus BackupState { get; set; }

        /// <summary>
        /// Whether the resulting restore point is known outside of the current Replay Manager database.
        /// </summary>
        public bool Transportable { get; set; }

        /// <summary>
        /// Whether the restore point was generated using a full backup or log backup function.
        /// </summary>
        public bool FullBackup { get; set; }

        /// <summary>
        /// The time that the metadata document was verified during the backup job.
        /// </summary>
        public DateTime VerificationComplete { get; set; }

        /// <summary>
        /// The outcome of metadata verification during the backup job.
        /// </summary>
        public VerificationState VerificationResult { get; set; }

        /// <summary>
        /// Whether verification was configured to be run during the backup job.
        /// </summary>
        public bool Verified { get; set; }

        /// <summary>
        /// Whether this restore point has been locked from deletion.
        /// </summary>
        public bool Keep { get; set; }

        /// <summary>
        /// The license type used while backing up this restore point.
        /// </summary>
        public int LicenseType { get; set; }

        /// <summary>
        /// Additional notes collected about this restore point.
        /// </summary>
        public string Notes { get; set; }
        
        /// <summary>
        /// Additional data that is understood by the extension backend to be parsed.
        /// </summary>
        public string ExtensionOptions { get; set; }

        /// <summary>
        /// Get the extension options which are intended to be parsed by the client extension.
        /// </summary>
        public IList<string> ExtensionOptionList
        {
            get 
            { 
                List<string> list = new List<string>();

                if (!String.IsNullOrEmpty(this.ExtensionOptions))
                {
                    // Options are separated by pipes. Empty entries are kept, so "a||b" gives
                    // three items.
                    list.AddRange(this.ExtensionOptions.Split('|'));
                }

                return list.AsReadOnly();
            }
        }

        /// <summary>
        /// Whether this restore point object is queued for deletion.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// The time the restore point object was last committed.
        /// </summary>
        public long LastModified { get; set; }

        /// <summary>
        /// The time the restore point was committed to the database (in Ticks).
        /// </summary>
        public static long TableLastModified
        {
            get
            {
                // Minus one means not loaded yet. An empty table starts at zero.
                if (tableLastModified == -1)
                {
                    // Fetch the table last modified value from the provider
                    RestorePoint modified = DataAccessProviderFactory.GetDataProvider().GetLastModified<RestorePoint>();
                    if (modified != null)
                    {
                        tableLastModified = modified.LastModified;
                    }
                    else
                    {
                        tableLastModified = 0;
                    }
                }
                return tableLastModified;
            }
            
        }

        /// <summary>
        /// Whether another thread is managing synchronization on this object instance.
        /// </summary>
        public bool SyncObject { get; set; }

        /// <summary>
        /// Returns whether there was a Writer Metadata document written to the restore point
        /// for this Replay Manager client.
        /// </summary>
        public virtual bool HasWriterMetadataDocument
        {
            get { return this.WriterMetadataDocument != null; }
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Creates a clone of this instance.
        /// </summary>
        /// <returns>A RestorePoint object instance.</returns>
        /// <seealso cref="System.ICloneable"/>
        public virtual object Clone()
        {
            // MemberwiseClone shares the lists and the StringBuilder, so those are replaced below
            // to keep the copy independent.
            RestorePoint copy = this.MemberwiseClone() as RestorePoint;

            if (snapshots != null)
            {
                copy.snapshots = new List<Snapshot>(snapshots.Count);

                foreach (Snapshot snapshot in snapshots)
                {
                    copy.snapshots.Add(snapshot.Clone() as Snapshot);
                }
            }
            else
            {
                copy.snapshots = new List<Snapshot>(0);
            }

            // The private field is used, so cloning does not trigger the lazy component load.
            // componentsLoaded is copied as it is.
            if (selectedComponents != null)
            {
                copy.selectedComponents = new List<RestorePointComponentInfo>(selectedComponents.Count);

                foreach (RestorePointComponentInfo info in selectedComponents)
                {
                    copy.selectedComponents.Add(info.Clone() as RestorePointComponentInfo);
                }
            }
            else
            {
                copy.selectedComponents = new List<RestorePointComponentInfo>(0);
            }

            copy.CreateTimeStamp = new DateTime(CreateTimeStamp.Ticks, CreateTimeStamp.Kind);
            copy.CompleteTimeStamp = new DateTime(CompleteTimeStamp.Ticks, CompleteTimeStamp.Kind);
            copy.VerificationComplete = new DateTime(VerificationComplete.Ticks, VerificationComplete.Kind);
            copy.RestoreTime = new DateTime(RestoreTime.Ticks, RestoreTime.Kind);
            copy.BackupState = this.BackupState;
            copy.VerificationResult = this.VerificationResult;
            copy.report = new StringBuilder(report.ToString());

            copy.BackupSetID = new Guid(BackupSetID.ToByteArray());
            copy.RestorePointID = new Guid(RestorePointID.ToByteArray());
            copy.LicenseType = LicenseType;

            return copy;
        }

        #endregion
    }
}

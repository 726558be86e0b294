using ReplayManager.Data.QueryModel;
using System;
using System.Collections.Generic;
namespace ReplayManager.Data.Model
{
    /// <summary>
    /// Represents a snapshot.
    /// </summary>
    [Serializable]
    public class Snapshot : ICloneable
    {
        #region TableFields
        // Fields for table Snapshots
        /// <summary>
        /// Gets or sets the snapshot ID.
        /// </summary>
        /// <value>
        /// The snapshot ID.
        /// </value>
        public Guid SnapshotID { get; set; }
        /// <summary>
        /// Gets or sets the restore point ID.
        /// </summary>
        /// <value>
        /// The restore point ID.
        /// </value>
        public Guid RestorePointID { get; set; }
        /// <summary>
        /// Gets or sets the source mount point of the snapshot.
        /// </summary>
        /// <value>The source mount point of the snapshot.</value>
        public string SourceMountPoint { get; set; }
        /// <summary>
        /// Gets or sets the exposed mount point of the snapshot.
        /// </summary>
        /// <value>The exposed mount point.</value>
        public string ExposedMountPoint { get; set; }
        /// <summary>
        /// Gets or sets the file system.
        /// </summary>
        /// <value>The file system.</value>
        public string FileSystem { get; set; }
        /// <summary>
        /// Gets or sets the attributes.
        /// </summary>
        /// <value>The attributes.</value>
        public string Attributes { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this Snapshot is persisted.
        /// </summary>
        /// <value><c>true</c> if persisted; otherwise, <c>false</c>.</value>
        public bool Persisted { get; set; }
        /// <summary>
        /// Gets or sets a value indicating when this Snapshot was last modified.
        /// </summary>
        /// <value>
        /// The last modified marker.
        /// </value>
        public long LastModified { get; set; }
        #endregion TableFields
        #region Meta
        /// <summary>
        /// -1 means not yet loaded from the store; 0 means the table had no rows when loaded.
        /// </summary>
        private static long tableLastModified = -1;
        /// <summary>
        /// Gets the last modified marker of the Snapshot table.
        /// </summary>
        /// <value>
        /// The last modified marker.
        /// </value>
        public static long TableLastModified
        {
            get
            {
                // The first read loads the newest LastModified from the store and caches it for
                // the process; the read is not locked.
                if (tableLastModified == -1)
                {
                    var item = DataAccessProviderFactory.GetDataProvider().GetLastModified<Snapshot>();
                    // An empty table yields 0 so later ticks always count as newer.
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
        #endregion Meta
        #region ICloneable Members
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public virtual object Clone()
        {
            // Shallow copy first; strings are immutable and the remaining fields are values.
            var snapshot = this.MemberwiseClone() as Snapshot;
            snapshot.SnapshotID = new Guid(this.SnapshotID.ToByteArray());
            snapshot.RestorePointID = new Guid(this.RestorePointID.ToByteArray());
            return snapshot;
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Snapshot"/> class.
        /// </summary>
        public Snapshot() { }
        #endregion
        #region Static Methods
        /// <summary>
        /// Gets the Snapshot with the given Snapshot ID.
        /// </summary>
        /// <param name="snapshotId">The Snapshot ID.</param>
        /// <returns>The Snapshot.</returns>
        public static Snapshot GetSnapshot(Guid snapshotId)
        {
            // Returns whatever the mapper gives for an unknown ID.
            return DataAccessProviderFactory.GetDataProvider().GetById<Snapshot>(snapshotId);
        }
        /// <summary>
        /// Gets the Snapshot with the given Snapshot ID.
        /// </summary>
        /// <param name="snapshotId">The Snapshot ID.</param>
        /// <returns>The Snapshot.</returns>
        public static Snapshot GetSnapshot(string snapshotId)
        {
            // The string must parse as a Guid, or the Guid constructor throws FormatException or
            // ArgumentNullException.
            return GetSnapshot(new Guid(snapshotId));
        }

        /// <summary>
        /// Gets the Snapshots that belongs to the given restore point.
        /// </summary>
        /// <param name="restorePointId">The RestorePoint ID.</param>
        /// <returns>The Snapshots that belongs to the given restore point.</returns>
        public static IList<Snapshot> GetSnapshotsByRestorePointID(Guid restorePointId)
        {
            var q = new Query();
            q.Criteria.Add(new Criterion("RestorePointId", CriteriaOperator.Equal, restorePointId));
            return DataAccessProviderFactory.GetDataProvider().GetByCriteria<Snapshot>(q);
        }
        /// <summary>
        /// Deletes the specified Snapshot from the physical data store.
        /// </summary>
        /// <param name="snapshot">The Snapshot to delete.</param>
        public static void Delete(Snapshot snapshot)
        {
            DataAccessProviderFactory.GetDataProvider().Delete(snapshot);
        }
        #endregion Static Methods
        #region Other Methods
        /// <summary>
        /// Saves this instance to the physical data store.
        /// </summary>
        public void Save()
        {
            // Synced objects keep the marker they arrived with, so copying a record in does not
            // give it a new timestamp.
            if (!SyncObject)
                LastModified = GetNextLastModified();
            
            // Save updates an existing row through the provider.
            DataAccessProviderFactory.GetDataProvider().Save(this);
            
            // The cache only moves forward, so saving an older synced record never lowers the
            // table marker.
            if (LastModified > tableLastModified)
            {
                tableLastModified = LastModified;
            }
        }
        #endregion Other Methods
        /// <summary>
        /// Returns a marker strictly greater than the cached table marker, so markers keep
        /// increasing even when the clock stalls or goes back.
        /// </summary>
        private static long GetNextLastModified()
        {
            // UTC ticks are 100-nanosecond units, so the marker does not jump when the local clock
            // changes for daylight saving.
            long currentLastModfied = DateTime.Now.ToUniversalTime().Ticks;

            // Reading TableLastModified first makes sure the cache is loaded before it is
            // incremented.
            if (currentLastModfied <= Snapshot.TableLastModified)
                return ++tableLastModified;

            // The cache is not updated on this path; Save raises it afterwards.
            return currentLastModfied;
        }
    }
}

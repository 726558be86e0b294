/*
 * Stores a backup set's execution schedule through the provider from DataAccessProviderFactory.
 * Save and the static Delete stamp LastModified with a strictly increasing tick value taken from a
 * class-wide high-water mark. That mark is first read from the provider's latest-modified row.
 * Each write then bumps a shared version tracker. Retry counts live in a static dictionary keyed
 * by BackupSetID rather than in the instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ReplayManager.Data.Model;

namespace ReplayManager.Data.Model
{
    public class ExecutionSchedule : ICloneable
    {

        /// <summary>
        /// High-water mark of LastModified ticks for this table. The value -1 means it has not yet
        /// been read from the provider (see TableLastModified).
        /// </summary>
        private static long tableLastModified = -1;
        private static VersionTracker versionTracker = VersionTracker.GetTracker("BackupSet");

        /// <summary>
        /// Looks the schedule up using the backup set's GUID as its key.
        /// </summary>
        public static ExecutionSchedule GetExecutionSchedule(Guid backupSetId)
        {
            return DataAccessProviderFactory.GetDataProvider().GetById<ExecutionSchedule>(backupSetId);
        }

        /// <summary>
        /// Soft delete: the row is saved, not removed, with Deleted set and Enabled cleared. Unlike
        /// Save, it stamps a fresh LastModified even when SyncObject is set. The mark is assigned
        /// directly because the new stamp is never below it.
        /// </summary>
        public static void Delete(ExecutionSchedule schedule)
        {
            schedule.Deleted = true;
            schedule.Enabled = false;
            schedule.LastModified = GetNextLastModified();
            DataAccessProviderFactory.GetDataProvider().Save<ExecutionSchedule>(schedule);
            tableLastModified = schedule.LastModified;
            versionTracker.IncrementVersion();
        }

        /// <summary>
        /// Persists this instance, then raises the high-water mark only if this row's LastModified
        /// exceeds it, so saving an older value cannot move the mark backwards.
        /// </summary>
        public void Save()
        {
            // When SyncObject is set, the LastModified already on the instance is stored unchanged
            // instead of being restamped.
            if (!this.SyncObject)
            {
                this.LastModified = GetNextLastModified();
            }
            DataAccessProviderFactory.GetDataProvider().Save<ExecutionSchedule>(this);
            if (LastModified > tableLastModified)
            {
                tableLastModified = LastModified;
            }
            versionTracker.IncrementVersion();
        }

        /// <summary>
        /// Returns current UTC ticks, or one past the high-water mark when the clock has not passed
        /// it, so consecutive stamps strictly increase. Example: mark 5000 and clock 4990 give
        /// 5001, and the mark becomes 5001. Clock 6000 gives 6000 and leaves the mark for the
        /// caller to raise.
        /// </summary>
        private static long GetNextLastModified()
        {
            long newLastModified;
            newLastModified = DateTime.Now.ToUniversalTime().Ticks;
            // Reading the property here, not the field, forces the lazy load, so the increment
            // below never starts from -1.
            if (newLastModified <= TableLastModified)
            {
                newLastModified = ++tableLastModified;
            }
            return newLastModified;
        }

        public Guid BackupSetID { get; set; }
        
        public bool Enabled { get; set; }
        
        public bool Persisted { get; set; }
        
        public bool Recurring { get; set; }
        
        public bool Daily { get; set; }
        
        public bool Weekly { get; set; }

        public bool Monthly { get; set; }

        public int OccurringDays { get; set; }

        public int DayNumber { get; set; }

        public int DayOccurrenceInMonth { get; set; }

        public int OccursEvery { get; set; }

        public DateTime ScheduleStart { get; set; }

        public DateTime ScheduleEnd { get; set; }

        public int MinuteInterval { get; set; }

        public int RetryInterval { get; set; }

        public int MaximumRetryCount { get; set; }

        /// <summary>
        /// Backed by the static dictionary, so every instance with the same BackupSetID, clones
        /// included, shares one count. A missing entry reads as 0.
        /// </summary>
        public int RetryCount
        {
            get
            {
                if (retryDictionary.ContainsKey(BackupSetID))
                {
                    return retryDictionary[BackupSetID];
                }
                return 0;
            }
            set
            {
                // Zero is stored by removing the entry, so the dictionary holds only nonzero
                // counts.
                if (value != 0)
                {
                    if (retryDictionary.ContainsKey(BackupSetID))
                    {
                        retryDictionary[BackupSetID] = value;
                    }
                    else
                    {
                        retryDictionary.Add(BackupSetID, value);
                    }
                }
                else
                {
                    retryDictionary.Remove(BackupSetID);
                }
            }
        }

        private static Dictionary<Guid, int> retryDictionary = new Dictionary<Guid, int>(); 

        public bool Deleted { get; set; }

        public long LastModified { get; set; }

        /// <summary>
        /// Loaded once, on first read: the provider's latest-modified schedule supplies the
        /// starting value, or 0 when the provider returns null. After that, only this class's
        /// writes advance it.
        /// </summary>
        public static long TableLastModified 
        { 
            get
            {
                if (tableLastModified == -1)
                {
                    // Fetch the table last modified value from the provider
                    ExecutionSchedule modified = DataAccessProviderFactory.GetDataProvider().GetLastModified<ExecutionSchedule>();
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

        public bool SyncObject { get; set; }

        #region ICloneable Members

        /// <summary>
        /// Compares every stored property except SyncObject. Instances are equal only when all of
        /// them match, LastModified included.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            ExecutionSchedule compareTo = obj as ExecutionSchedule;
            if (compareTo == null)
            {
                return false;
            }

            if (BackupSetID != compareTo.BackupSetID)
            {
                return false;
            }

            if (Enabled != compareTo.Enabled)
            {
                return false;
            }

            if (Persisted != compareTo.Persisted)
            {
                return false;
            }

            if (Recurring != compareTo.Recurring)
            {
                return false;
            }

            if (Daily != compareTo.Daily)
            {
                return false;
            }

            if (Weekly != compareTo.Weekly)
            {
                return false;
            }

            if (Monthly != compareTo.Monthly)
            {
                return false;
            }

            if (OccurringDays != compareTo.OccurringDays)
            {
                return false;
            }

            if (DayNumber != compareTo.DayNumber)
            {
                return false;
            }

            if (DayOccurrenceInMonth != compareTo.DayOccurrenceInMonth)
            {
                return false;
            }

            if (OccursEvery != compareTo.OccursEvery)
            {
                return false;
            }

            if (ScheduleStart != compareTo.ScheduleStart)
            {
                return false;
            }

            if (ScheduleEnd != compareTo.ScheduleEnd)
            {
                return false;
            }

            if (MinuteInterval != compareTo.MinuteInterval)
            {
                return false;
            }

            if (RetryInterval != compareTo.RetryInterval)
            {
                return false;
            }

            if (MaximumRetryCount != compareTo.MaximumRetryCount)
            {
                return false;
            }

            // RetryCount is looked up by BackupSetID, which already matched above, so both sides
            // read the same dictionary entry.
            if (RetryCount != compareTo.RetryCount)
            {
                return false;
            }

            if (Deleted != compareTo.Deleted)
            {
                return false;
            }

            if (LastModified != compareTo.LastModified)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each item's hash code is written on its own line and the combined text is hashed, so the
        /// result reflects both the values and their order in the list.
        /// </summary>
        public override int GetHashCode()
        {
            List<object> items = new List<object>() {
                BackupSetID,
                Enabled,
                Persisted,
                Recurring,
                Daily,
                Weekly,
                Monthly,
                OccurringDays,
                DayNumber,
                DayOccurrenceInMonth,
                OccursEvery,
                ScheduleStart,
                ScheduleEnd,
                MinuteInterval,
                RetryInterval,
                MaximumRetryCount,
                RetryCount,
                Deleted,
                LastModified
            };

            #region Calculate a hashcode
            // The builder starts empty, so the result depends only on the fields that Equals
            // compares, and instances that compare equal return the same hash code.
            StringBuilder hashBuilder = new StringBuilder();
            foreach (object item in items)
            {
                if (item == null)
                {
                    hashBuilder.AppendLine("NULL");
                }
                else
                {
                    hashBuilder.AppendLine(item.GetHashCode().ToString());
                }
            }
            return hashBuilder.ToString().GetHashCode();
            #endregion
        }

        /// <summary>
        /// MemberwiseClone already copies every property, and all of them are value types here. The
        /// DateTime and Guid values are then rebuilt with the same ticks, Kind and bytes, so the
        /// copy compares Equal to the original.
        /// </summary>
        public object Clone()
        {
            ExecutionSchedule copy = this.MemberwiseClone() as ExecutionSchedule;
            copy.ScheduleStart = new DateTime(ScheduleStart.Ticks, ScheduleStart.Kind);
            copy.ScheduleEnd = new DateTime(ScheduleEnd.Ticks, ScheduleEnd.Kind);

            copy.BackupSetID = new Guid(BackupSetID.ToByteArray());
            
            return copy;
        }

        #endregion
    }
}

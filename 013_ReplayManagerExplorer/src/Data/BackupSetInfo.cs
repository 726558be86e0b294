using System;
using System.Collections.Generic;
using System.Linq;
using Galnoren.Common.Logging;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Data
{
    // A subset of the ReplayManagerObject properties that are
    //  unique to and used by the RMBackupSet object itself.
    // When making a new backup set, these properties are needed
    //  before a backup set object exists.
    public class BackupSetInfo
    {
        private HashSet<string> options;

        public BackupSetInfo()
        {
            this.ApplyDefaults();
        }

        /// <summary>
        /// Called from the base constructor, before a derived constructor body runs, so overrides
        /// must not depend on derived fields being set.
        /// </summary>
        protected virtual void ApplyDefaults()
        {
            this.BackupType = BackupType.Copy;
            this.RetentionSets = 3;
            this.Schedule = new BackupSetSchedule();
            this.Deleted = DeletionStateEnum.Active;
        }

        public virtual IList<BackupCompListObject> ComponentNames
        {
            get;
            set;
        }

        /// <summary>
        /// If <see cref="ComponentNames"/> is read-only because <see cref="Extension"/> is not "VMwareVM",
        /// then it is represented in this property as <see cref="BackupCompListObject"/> with <see cref="BackupCompListObject.Path"/> set to empty;
        /// otherwise, this property has same value as <see cref="ComponentNames"/>, and <see cref="BackupCompListObject.Path"/> can be set to the real path to the VM.
        /// </summary>
        public virtual IList<BackupCompListObject> ComponentsWithPaths
        {
            get
            {
                return this.ComponentNames;
            }
            set
            {
                this.ComponentNames = value;
            }
        }

        public virtual string ServerHostName
        {
            get;
            set;
        }

        public virtual string Extension
        {
            get;
            set;
        }

        public virtual Guid BackupSetID
        {
            get;
            set;
        }

        public virtual string Subject
        {
            get;
            set;
        }

        public virtual SnapshotType SnapshotType
        {
            get;
            set;
        }

        public virtual BackupType BackupType
        {
            get;
            set;
        }

        public virtual int RetentionDays
        {
            get;
            set;

        }

        public virtual int RetentionSets
        {
            get;
            set;
        }

        public virtual BackupSetSchedule Schedule
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the list of extension options for this backup set.
        /// </summary>
        public virtual IList<string> ExtensionOptions
        {
            get
            {
                // A null store stays null rather than empty, so callers can tell "never set" apart
                // from "no options".
                if (this.options == null)
                {
                    return null;
                }
                // Returns a read-only snapshot in HashSet order, so later SetOption calls do not
                // change a list already handed out.
                var opts = new List<string>(this.options);
                return opts.AsReadOnly();
            }
            set
            {
                if (value == null)
                {
                    this.options = null;
                }
                else
                {
                    // Duplicates in the assigned list collapse, because the store is a HashSet.
                    this.options = new HashSet<string>(value);
                }
            }
        }

        /// <summary>
        /// Empty or null input is a no-op that still reports success.
        /// </summary>
        public virtual bool SetOption(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }

            if (this.options == null)
            {
                this.options = new HashSet<string>();
            }
            // Only allow one option with a specific value.
            //  Technically only certain options can be set twice.  
            //  Those options should be manually added, if ever needed.
            if (value.Contains("="))
            {
                //remove any key value pairs if they exist
                var items = value.Split(new char[] { '=' }, 2);
                var key = string.Format("{0}=", items[0]);
                // The key prefix match ignores case, but the HashSet itself is case-sensitive, so
                // "X" and "x" can both be stored as bare entries.
                this.options.RemoveWhere((x) => (x.StartsWith(key, StringComparison.InvariantCultureIgnoreCase)));
                //just in case the pair didn't exist at all.
                this.options.Remove(items[0]);
            }
            this.options.Add(value);

            // Local version will always return true
            return true;
        }

        public virtual bool UnsetOption(string value)
        {
            if (string.IsNullOrEmpty(value) || this.options == null)
            {
                return true;
            }

            if (value.Contains("="))
            {
                //remove any key value pairs if they exist
                var items = value.Split(new char[] { '=' }, 2);
                var key = string.Format("{0}=", items[0]);
                this.options.RemoveWhere((x) => (x.StartsWith(key, StringComparison.InvariantCultureIgnoreCase)));
                //just in case the pair didn't exist at all.
                this.options.Remove(items[0]);
            }
            else
            {
                //remove pairs with only key
                var key = string.Format("{0}=", value);
                this.options.RemoveWhere((x) => (x.StartsWith(key, StringComparison.InvariantCultureIgnoreCase)));
            }
            //remove the value itself
            this.options.Remove(value);

            // Local version will always return true
            return true;
        }

        public virtual DeletionStateEnum Deleted
        {
            get;
            protected set;
        }
    }
}

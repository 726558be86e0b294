/*
 * Adapts an existing RMBackupSet to the BackupSetInfo shape. Most properties read and write
 * straight through to the wrapped set. Extension, BackupSetID and Deleted throw
 * NotSupportedException when set. The schedule is copied once into a BackupSetSchedule at
 * construction, and any later replacement is tracked by a dirty flag. Component paths are kept
 * locally and written to the set only when SetComponentsWithPaths is called after the components
 * are assigned.
 */
using System.Collections.Generic;
using System.Linq;
using Galnoren.Common.Logging;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Data
{
    // A wrapper for the ReplayManagerObject that has
    //  properties that are unique to and used by the RMBackupSet
    //  object itself.
    public class RMBackupSetWrapperInfo : BackupSetInfo
    {
        public RMBackupSetWrapperInfo(RMBackupSet backSet)
        {
            this.ReplayManagerBackupSet = backSet;
            // Assigning through base bypasses the overridden setter, so loading the initial
            // schedule does not mark it dirty.
            base.Schedule = new BackupSetSchedule(this.ReplayManagerBackupSet);
        }

        /// <summary>
        /// Gets the backup set object used to create this wrapper.
        /// </summary>
        public RMBackupSet ReplayManagerBackupSet { get; private set; }

        /// <summary>
        /// Must stay empty: the base constructor calls it before ReplayManagerBackupSet is
        /// assigned, and the base defaults call overridden setters that would dereference that null
        /// field; the Deleted setter here would also throw.
        /// </summary>
        protected override void ApplyDefaults()
        {
            //do nothing;
        }

        /// <summary>
        /// Set only by the Schedule setter; nothing in this class clears it.
        /// </summary>
        private bool scheduleDirty = false;
        /// <summary>
        /// Holds the list last assigned through ComponentNames or ComponentsWithPaths, and is null
        /// until then.
        /// </summary>
        private IList<BackupCompListObject> componentsWithPaths;

        /// <summary>
        /// Only for the "VMwareVM" extension, compared case-insensitively, it rewrites Components
        /// as "Name\Path". For example, name "vm1" with path "folder" becomes "vm1\folder". A null
        /// list or any other extension leaves Components as the name-only values written by the
        /// ComponentNames setter.
        /// </summary>
        public void SetComponentsWithPaths()
        {
            if (ReplayManagerBackupSet.Extension.Equals("VMwareVM", System.StringComparison.InvariantCultureIgnoreCase))
            {
                if (componentsWithPaths == null)
                {
                    return;
                }

                var components = new string[componentsWithPaths.Count];
                for (int i = 0; i < componentsWithPaths.Count; i++)
                {
                    components[i] = string.Format("{0}\\{1}", componentsWithPaths[i].Name, componentsWithPaths[i].Path);
                }
                ReplayManagerBackupSet.Components = components;
            }
        }

        public override IList<BackupCompListObject> ComponentNames
        {
            get
            {
                // Builds a fresh read-only list from the set's component strings on each call,
                // with empty paths. Changes to the returned list cannot reach the set.
                return ReplayManagerBackupSet.Components.Select(c => new BackupCompListObject(c, "")).ToList().AsReadOnly();
            }
            set
            {
                // The caller's list is kept for ComponentsWithPaths, while the set receives only
                // each item's ToString, which is its name. A null value is stored, and then Select
                // throws ArgumentNullException.
                this.componentsWithPaths = value;
                ReplayManagerBackupSet.Components = value.Select(v => v.ToString()).ToArray();
            }
        }

        public override IList<BackupCompListObject> ComponentsWithPaths
        {
            get
            {
                // Returns the stored list, not one rebuilt from the server, so it is null on a
                // fresh wrapper.
                return this.componentsWithPaths;
            }

            set
            {
                this.ComponentNames = value;
            }
        }

        public override string Extension
        {
            get
            {
                return this.ReplayManagerBackupSet.Extension;
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        public override System.Guid BackupSetID
        {
            get
            {
                return this.ReplayManagerBackupSet.BackupSetID;
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        public override string Subject
        {
            get
            {
                return this.ReplayManagerBackupSet.BackupSubject;
            }
            set
            {
                this.ReplayManagerBackupSet.BackupSubject = value;
            }
        }

        public override SnapshotType SnapshotType
        {
            get
            {
                // Enum.Parse is case-sensitive and throws ArgumentException if the set's string
                // matches no SnapshotType name.
                return (SnapshotType)System.Enum.Parse(typeof(SnapshotType), this.ReplayManagerBackupSet.SnapshotType);
            }
            set
            {
                // The enum's name is written as the stored string, which the getter parses back.
                ReplayManagerBackupSet.SnapshotType = value.ToString();
            }
        }

        public override BackupType BackupType
        {
            get
            {
                // Same round-trip as SnapshotType: parsed from the set's string on read and
                // written with ToString.
                return (BackupType)System.Enum.Parse(typeof(BackupType), this.ReplayManagerBackupSet.BackupType);
            }
            set
            {
                ReplayManagerBackupSet.BackupType = value.ToString();
            }
        }

        public override int RetentionDays
        {
            get
            {
                return this.ReplayManagerBackupSet.RetentionDays;
            }
            set
            {
                this.ReplayManagerBackupSet.RetentionDays = value;
            }
        }

        public override int RetentionSets
        {
            get
            {
                return this.ReplayManagerBackupSet.RetentionSets;
            }
            set
            {
                this.ReplayManagerBackupSet.RetentionSets = value;
            }
        }

        public override BackupSetSchedule Schedule
        {
            get
            {
                return base.Schedule;
            }
            set
            {
                // BackupSetSchedule does not overload !=, so this is a reference check. Mutating
                // the current schedule in place, or assigning the same instance again, does not
                // mark it dirty.
                if (base.Schedule != value)
                {
                    scheduleDirty = true;
                    base.Schedule = value;
                }
            }
        }

        public bool IsScheduleDirty
        {
            get
            {
                return this.scheduleDirty;
            }
        }

        public override IList<string> ExtensionOptions
        {
            get
            {
                // Only the getter is overridden. The inherited setter fills the base's private
                // set, which this getter never reads.
                return ReplayManagerBackupSet.ExtensionOptions;
            }
        }

        public override bool SetOption(string value)
        {
            // Delegates to the wrapped set and returns its result, unlike the base version, which
            // always returns true.
            return ReplayManagerBackupSet.SetOption(value);
        }

        public override bool UnsetOption(string value)
        {
            return ReplayManagerBackupSet.UnsetOption(value);
        }

        public override DeletionStateEnum Deleted
        {
            get
            {
                // Read live from the wrapped set; the setter throws, which is one reason
                // ApplyDefaults is overridden empty.
                return ReplayManagerBackupSet.Deleted;
            }
            protected set
            {
                throw new System.NotSupportedException();
            }
        }
    }
}

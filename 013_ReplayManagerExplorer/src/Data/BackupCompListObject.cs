/*
 * Pairs a component name with an optional path, empty by default, as an immutable value whose
 * equality covers both fields. Equals and GetHashCode both use the invariant-culture comparison,
 * so equal objects hash alike in sets and dictionaries, while ToString yields the name alone.
 */
using System;

namespace ReplayManagerExplorer.Data
{
    public class BackupCompListObject
    {
        public BackupCompListObject(string compName, string compPath = "")
        {
            this.Name = compName;
            this.Path = compPath;
        }

        public string Name { get; private set; }
        public string Path { get; private set; }

        public override bool Equals(object obj)
        {
            var comparison = obj as BackupCompListObject;
            if (comparison == null)
            {
                return false;
            }

            if (!this.Name.Equals(comparison.Name, StringComparison.InvariantCulture))
            {
                return false;
            }
            if (!this.Path.Equals(comparison.Path, StringComparison.InvariantCulture))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Hashes Name and Path with the same invariant-culture comparison that Equals uses,
            // so equal instances hash alike.
            unchecked
            {
                int hash = this.Name == null ? 0 : StringComparer.InvariantCulture.GetHashCode(this.Name);
                return (hash * 397) ^ (this.Path == null ? 0 : StringComparer.InvariantCulture.GetHashCode(this.Path));
            }
        }

        /// <summary>
        /// Path is left out, so objects differing only in Path print alike;
        /// RMBackupSetWrapperInfo.ComponentNames writes each item's ToString, so only bare names
        /// reach the backup set there.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}

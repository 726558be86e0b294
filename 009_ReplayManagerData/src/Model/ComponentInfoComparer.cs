using System.Collections.Generic;
namespace ReplayManager.Data.Model
{
    /// <summary>
    /// Compares ComponentInfo objects
    /// </summary>
    public class ComponentInfoComparer : IEqualityComparer<ComponentInfo>
    {
        #region IEqualityComparer<ComponentInfo> Members
        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The first object of type ComponentInfo to compare.</param>
        /// <param name="y">The second object of type ComponentInfo to compare.</param>
        /// <returns>
        /// true if the specified objects are equal; otherwise, false.
        /// </returns>
        public bool Equals(ComponentInfo x, ComponentInfo y)
        {
            // Same reference or both null counts as equal; one null alone is unequal.
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            // Comparisons are ordinal and case-sensitive, and two null strings are equal.
            if (!string.Equals(x.Caption, y.Caption)) return false;
            if (!string.Equals(x.DisplayName, y.DisplayName)) return false;
            if (!string.Equals(x.LogicalPath, y.LogicalPath)) return false;
            if (!string.Equals(x.Name, y.Name)) return false;
            // Persisted is part of equality, so a saved and an unsaved copy of the same component
            // differ.
            if (!Equals(x.Persisted, y.Persisted)) return false;
            if (!string.Equals(x.ServerInstance, y.ServerInstance)) return false;
            return true;
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param>
        /// <returns>A hash code for the specified object.</returns>
        public int GetHashCode(ComponentInfo obj)
        {
            // A null item hashes to 0, matching Equals.
            if (obj == null)
                return 0;
            // Uses the same six fields as Equals so equal items hash alike; the separators keep
            // adjacent fields from running together.
            return string.Format("{0}!{1}@{2}#{3}${4}%{5}",
                obj.Caption,
                obj.DisplayName,
                obj.LogicalPath,
                obj.Name,
                obj.Persisted,
                obj.ServerInstance).GetHashCode();
         }
        #endregion
    }
}

using System.Collections.Generic;
namespace ReplayManager.Data.Model
{
    /// <summary>
    /// Compares BackupSetComponentInfo objects
    /// </summary>
    public class BackupSetComponentInfoComparer : ComponentInfoComparer, IEqualityComparer<BackupSetComponentInfo>
    {
        #region IEqualityComparer<BackupSetComponentInfo> Members
        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The first object of type BackupSetComponentInfo to compare.</param>
        /// <param name="y">The second object of type BackupSetComponentInfo to compare.</param>
        /// <returns>
        /// true if the specified objects are equal; otherwise, false.
        /// </returns>
        public bool Equals(BackupSetComponentInfo x, BackupSetComponentInfo y)
        {
            // Same reference or both null counts as equal.
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null)
                return false;
            // Equal only when the base fields match and both belong to the same backup set.
            return base.Equals(x, y) && Equals(x.BackupSetID, y.BackupSetID);
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param>
        /// <returns>A hash code for the specified object.</returns>
        public int GetHashCode(BackupSetComponentInfo obj)
        {
            // A null item hashes to 0, consistent with Equals treating two nulls as equal.
            if (ReferenceEquals(obj, null))
                return 0;
            // Joins the base hash and the set ID into one string and hashes that, so equal items
            // give equal hashes.
            return string.Format("{0}&{1}", base.GetHashCode(obj), obj.BackupSetID).GetHashCode();
        }
        #endregion
    }
}

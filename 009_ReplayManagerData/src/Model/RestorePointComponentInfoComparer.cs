using System.Collections.Generic;
namespace ReplayManager.Data.Model
{
    /// <summary>
    /// Compares RestorePointComponentInfo objects
    /// </summary>
    public class RestorePointComponentInfoComparer : ComponentInfoComparer, IEqualityComparer<RestorePointComponentInfo>
    {
        #region IEqualityComparer<RestorePointComponentInfo> Members
        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The first object of type RestorePointComponentInfo to compare.</param>
        /// <param name="y">The second object of type RestorePointComponentInfo to compare.</param>
        /// <returns>
        /// true if the specified objects are equal; otherwise, false.
        /// </returns>
        public bool Equals(RestorePointComponentInfo x, RestorePointComponentInfo y)
        {
            // Same reference or both null counts as equal.
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null)
                return false;
            // Equal only when the base fields match and both belong to the same restore point.
            return base.Equals(x, y) && Equals(x.RestorePointID, y.RestorePointID);
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param>
        /// <returns>A hash code for the specified object.</returns>
        public int GetHashCode(RestorePointComponentInfo obj)
        {
            // A null item hashes to 0, consistent with Equals.
            if (ReferenceEquals(obj, null))
                return 0;
            // Combines the base hash with the restore point ID, so equal items give equal hashes.
            return string.Format("{0}&{1}", base.GetHashCode(obj), obj.RestorePointID).GetHashCode();
        }
        #endregion
    }
}

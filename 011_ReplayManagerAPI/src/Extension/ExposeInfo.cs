using System;

namespace ReplayManagerAPI.Extension
{
    /// <summary>
    /// Represents exposed volume info.
    /// </summary>
    public class ExposeInfo
    {
        /// <summary>
        /// Gets or sets the snapshot unique identifier.
        /// </summary>
        public Guid SnapshotID { get; set; }
        /// <summary>
        /// Gets or sets the exposed volume path.
        /// </summary>
        public String ExposePath { get; set; }
        /// <summary>
        /// Gets the string representation of this object.
        /// </summary>
        /// <returns>Returns the string representation</returns>
        public override String ToString()
        {
            // A backtick separates the two fields, so anything parsing this text must split on the
            // first backtick only, because the path may contain one.
            return String.Format("{0}`{1}", SnapshotID, ExposePath);
        }
    }

}

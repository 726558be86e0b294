using System;
using System.Collections.Generic;

namespace ReplayManagerPSSnapin.Objects
{
    /// <summary>
    /// Holds the current snapshot detail.
    /// </summary>
    public class SnapshotDetail
    {
        /// <summary>
        /// Gets or sets the snapshot ID.
        /// </summary>
        public Guid SnapshotID { get; internal set; }

        /// <summary>
        /// Gets or sets the original access path of the snapshot.
        /// </summary>
        public string OriginalAccessPath { get; internal set; }

        /// <summary>
        /// Gets or sets the exposed path of the snapshot (if exposed).
        /// </summary>
        public string ExposedAccessPath { get; set; }

        /// <summary>
        /// Gets or sets the file system of the snapshot (if exposed).
        /// </summary>
        public string FileSystem { get; internal set; }

        /// <summary>
        /// Gets or sets the attributes of the snapshot.
        /// </summary>
        public IList<string> Attributes { get; internal set; }

        /// <summary>
        /// Gets the printable text view of SnapshotDetail
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Without an exposed path only the original path is shown; an empty string counts as
            // not exposed.
            if (string.IsNullOrEmpty(this.ExposedAccessPath))
            {
                return this.OriginalAccessPath;
            }
            else
            {
                // Exposed snapshots print both paths, e.g. an original path "E:\" exposed at "F:\"
                // prints "E:\->F:\".
                return string.Format("{0}->{1}", this.OriginalAccessPath, this.ExposedAccessPath);
            }
        }
    }
}

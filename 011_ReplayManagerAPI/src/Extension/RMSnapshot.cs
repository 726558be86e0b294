using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ReplayManagerAPI.Extension
{
    /// <summary>
    /// Snapshot class models the information about a 2.0-version replay of a protected VM. It encapsulates attributes
    /// such as the original mount points, exposed mount points, and FS type.
    /// </summary>
    public class RMSnapshot : ReplayManagerObject
    {
        /// <summary>
        /// The type of object as enumerated by Replay Manager. Other values include AGING_POLICY, etc.
        /// </summary>
        public const string OBJECT_TYPE = "SNAPSHOT";
        /// <summary>
        /// Attribute value that uniquely identifies the snapshot.
        /// </summary>
        public const string ATTR_SnapshotId = "SnapshotId";
        /// <summary>
        /// List of mount point names, samples of which are "C:\" or "/".
        /// </summary>
        public const string ATTR_OriginalMountPoint = "OriginalMountPoint";
        /// <summary>
        /// List of mount points that will be exposed. A subset of Original mount points list. Samples of which are "C:\" or "/".
        /// </summary>
        public const string ATTR_ExposedMountPoint = "ExposedMountPoint";
        /// <summary>
        /// DateTime of when the replay (snapshot) was recorded.
        /// </summary>
        public const string ATTR_LastModified = "LastModified";
        /// <summary>
        /// File system type (NTFS, etc.)
        /// </summary>
        public const string ATTR_FileSystem = "FileSystem";
        /// <summary>
        /// Attributes of the snapshot. Attributes are | delimited.
        /// </summary>
        public const string ATTR_Attributes = "Attributes";

        /// <summary>
        /// This contructor is only for use by the ReplayManagerObject base class and is meant to be
        /// a helper for converting from its raw XML form to a suitable object
        /// model.
        /// </summary>
        /// <param name="nodeList">XmlNodeList containting all needed XML information to properly construct the object.</param>
        internal RMSnapshot(XmlNodeList nodeList)
            : base(nodeList)
        {
        }

        /// <summary>
        /// Overridden from the base class, there should be no need for programmers to access
        /// this.
        /// </summary>
        protected override string GetObjectType()
        {
            //The object type is "SNAPSHOT"    
            return OBJECT_TYPE;
        }

        /// <summary>
        /// Returns the key attribute of the XML string describing the snapshot.
        /// </summary>
        /// <returns>Returns a List of string constants representing the properties to uniquely identify a snapshot.</returns>
        protected override List<string> GetKeyAttributes()
        {
            // Only the snapshot id is a key attribute, so two snapshots with the same id count as
            // the same object.
            return new List<string>(1) { ATTR_SnapshotId };
        }
        /// <summary>
        /// This returns the snapshotId (autonumerated key on the storage device) uniquely identifying the selected 
        /// snapshot.
        /// </summary>
        public Guid SnapshotID
        {
            get
            {
                string snapId = GetAttributeString(ATTR_SnapshotId);

                // A missing or empty id yields Guid.Empty instead of throwing, so callers must
                // treat Guid.Empty as "no id".
                if (String.IsNullOrEmpty(snapId))
                    return Guid.Empty;

                // A non-empty value that is not in a Guid format makes the Guid constructor throw
                // FormatException.
                return new Guid(snapId);
            }
        }
        /// <summary>
        /// This returns the mount point that was used when the snapshot was first taken.
        /// </summary>
        public string OriginalMountPoint
        {
            get
            {
                return GetAttributeString(ATTR_OriginalMountPoint);
            }
        }

        /// <summary>
        /// This returns the newly generated and exposed mount point after a snapshot is "exposed".
        /// </summary>
        public string ExposedMountPoint
        {
            get
            {
                return GetAttributeString(ATTR_ExposedMountPoint);
            }
        }
        /// <summary>
        /// Returns the local systems DateTime in the form of YYYMMDDHH24MMSS when the snapshot was taken.
        /// </summary>
        public long LastModified
        {
            get
            {
                // The value is returned as a number, not a DateTime; a stamp such as
                // 20240131235959 reads as year, month, day, hour, minute and second digits.
                return GetAttributeLong(ATTR_LastModified);
            }
        }
        /// <summary>
        /// This returns the file system in which the snapshot was taken. This string describes the filesystem.
        /// </summary>
        public string FileSystem
        {
            get
            {
                return GetAttributeString(ATTR_FileSystem);
            }
        }
        /// <summary>
        /// These are other attributes appended to a snapshot along the timeline for tracking purposes.
        /// </summary>
        public IList<string> Attributes
        {
            get
            {
                // A missing attribute becomes an empty string so Split never gets a null receiver.
                string value = GetAttributeString(ATTR_Attributes) ?? string.Empty;
                // Splitting an empty string returns one empty element, so a snapshot without
                // attributes yields a list of count 1 holding "", not an empty list. The list is
                // read-only, and changing it does not alter the snapshot.
                return (new List<string>(value.Split('|'))).AsReadOnly();
            }
        }
    }
}

/*
 * Lists the synchronous replications on an array through the GalnorenObject bulk helper and
 * exposes each one's source volume ID. The objects are keyed by Index, and each can only be built
 * from a node list returned by GetBulk.
 */
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Replication
{
    /// <summary>
    /// A synchronous replication of a volume to another array.
    /// </summary>
    public class SyncReplicationObject : GalnorenObject
    {
        /// <summary>
        /// Type name sent to the array; replies are matched on the SyncReplication element.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "SYNCREPLICATION";
        protected static readonly string OBJECT_SUBTYPE = null;
        protected static readonly string OBJECT_XML_KEY = "SyncReplication";

        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_SrcVolID = "SrcVolID";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            List<string> obj = new List<string>(1);
            obj.Add(ATTRIBUTE_Index);
            return obj;
        }

        private SyncReplicationObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// The caller's attribute names are passed on, with no filter, so every replication is
        /// listed; none found gives an empty list.
        /// </summary>
        public static List<SyncReplicationObject> GetBulk(StorageCenter iSystemCom, params string[] iAttributes)
        {
            List<SyncReplicationObject> lstObjects = new List<SyncReplicationObject>();

            foreach (XmlNodeList iNodes in GetBulkInternal(iSystemCom, iAttributes, null, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                lstObjects.Add(new SyncReplicationObject(iNodes));
            }

            return lstObjects;
        }

        /// <summary>
        /// Read from the SrcVolID attribute as an unsigned integer.
        /// </summary>
        public uint SourceVolumeID
        {
            get { return GetAttributeUInt(ATTRIBUTE_SrcVolID); }
        }
    }
}

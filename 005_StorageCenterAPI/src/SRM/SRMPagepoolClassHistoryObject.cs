using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace StorageCenterAPI.SRM
{
    /// <summary>
    /// Implementation of the SRMPagepoolClassHistoryObject SRM object.
    /// </summary>
    public class SRMPagepoolClassHistoryObject : GalnorenObject
    {
        /// <summary>
        /// This subtype is distinct from the other classes here, although all of them share the
        /// same object type.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "MCSRM";
        protected static readonly string OBJECT_SUBTYPE = "PClassHistory";
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_SamplNumber = "SamplNumber";
        public static readonly string ATTRIBUTE_SeqNumber = "SeqNumber";
        public static readonly string ATTRIBUTE_TimeStamp = "TimeStamp";
        public static readonly string ATTRIBUTE_Value = "Value";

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
            // A single Index key is used here, the same key that Get filters on.
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        private SRMPagepoolClassHistoryObject(XmlNodeList iNodes)
            : base(iNodes)
        {

        }
        /// <summary>
        /// Retrieve the GalnorenObject object for a specific object.
        /// </summary>
        /// <param name="iSystemCom">The storage center object to retrieve this object.</param>
        /// <param name="attributes">All the attributes to retrieve from the object.</param>
        /// <returns>The GalnorenObject that was retrieved from the storage center. Should be NULL if not found.</returns>
        public static SRMPagepoolClassHistoryObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // The filter has one entry, so a lookup names a record by Index alone; sample and
            // sequence numbers are not part of the key.
            Dictionary<String, String> filter = new Dictionary<string, string>(1);
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());
            return GetInternal<SRMPagepoolClassHistoryObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iSystemCom">The storage center object that potentially owns this object.</param>
        /// <param name="iAttributes">Which attributes to return for this object.</param>
        /// <param name="iFilter">Filter to pass to the storage center to limit the results.</param>
        /// <param name="iDoAsync">Use paging to transfer request.</param>
        /// <returns>List of SRMPagepoolClassHistoryObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassHistoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<SRMPagepoolClassHistoryObject> rc = new List<SRMPagepoolClassHistoryObject>();
            // Each node list becomes one history sample object, in the order GetBulkInternal
            // yields them.
            foreach (XmlNodeList iNodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                rc.Add(new SRMPagepoolClassHistoryObject(iNodes));
            }
            return rc;
        }


        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects that this storage center has.
        /// </summary>
        /// <param name="iDoAsync">Use paging to transfer request.</param>
        /// <returns>List of SRMPagepoolClassHistoryObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassHistoryObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iFilter">Filter to pass to the storage center to limit the results.</param>
        /// <returns>List of SRMPagepoolClassHistoryObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassHistoryObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iAttributes">Which attributes to return for this object.</param>
        /// <returns>List of SRMPagepoolClassHistoryObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassHistoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects that this storage center has.
        /// </summary>
        /// <returns>List of SRMPagepoolClassHistoryObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassHistoryObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>Index
        /// Get or set the value for the Index attribute.
        /// Null if not set.
        /// The Index name: Index for this object
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }
        /// <summary>SampleNumber
        /// Get or set the value for the SampleNumber attribute.
        /// Null if not set.
        /// The SamplNumber name: Sample number from 0 to 59. Each sample is taken at 1 minute intervals
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 SampleNumber
        {
            get { return GetAttributeUInt(ATTRIBUTE_SamplNumber); }
            set { SetAttributeUInt(ATTRIBUTE_SamplNumber, value); }
        }
        /// <summary>SequenceNumber
        /// Get or set the value for the SequenceNumber attribute.
        /// Null if not set.
        /// The SeqNumber name: Sequence number for sample (sample number is regarded as mod 60 after this). There are 61 sequence numbers at 1 hour intervals covering the day
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 SequenceNumber
        {
            get { return GetAttributeUInt(ATTRIBUTE_SeqNumber); }
            set { SetAttributeUInt(ATTRIBUTE_SeqNumber, value); }
        }
        /// <summary>TimeStamp
        /// Get or set the value for the TimeStamp attribute.
        /// Null if not set.
        /// The TimeStamp name: Timestamp for sample - last hour only accurate to 5 minutes
        /// Usage:
        /// Read
        /// </summary>
        public String TimeStamp
        {
            get { return GetAttributeString(ATTRIBUTE_TimeStamp); }
            set { SetAttributeString(ATTRIBUTE_TimeStamp, value); }
        }
        /// <summary>Value
        /// Get or set the value for the Value attribute.
        /// Null if not set.
        /// The Value name: Amount of space on device index (thread index via C1) for this page class and pool pool. Device-specific
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 Value
        {
            get { return GetAttributeUInt(ATTRIBUTE_Value); }
            set { SetAttributeUInt(ATTRIBUTE_Value, value); }
        }
    }
}

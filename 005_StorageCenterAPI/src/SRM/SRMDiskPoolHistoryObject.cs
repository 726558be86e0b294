using System;
using System.Xml;
using System.Collections.Generic;


namespace StorageCenterAPI.SRM
{
    /// <summary>
    /// A class representing a disk pool history object.
    /// </summary>
    public class SRMDiskPoolHistoryObject : GalnorenObject
    {
        /// <summary>
        /// Same "MCSRM" type as the disk class objects; the subtype picks disk pool history.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// The subtype "DPoolHistory" is also used as the XML key.
        /// </summary>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the key attribute; DPoolIndex links the record to its pool.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Index };
        }
        #region Internal Data
        /// <summary>
        /// The type of the Storage Center object.
        /// </summary>
        protected static readonly String OBJECT_TYPE = "MCSRM";

        /// <summary>
        /// The subtype of the Storage Center object.
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE = "DPoolHistory";

        /// <summary>
        /// The key for the subtype in the XML data.
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>
        /// The DPoolIndex attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_DPoolIndex = "DPoolIndex";
        
        /// <summary>
        /// The Index attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_Index = "Index";
        
        /// <summary>
        /// The SamplNumber attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_SamplNumber = "SamplNumber";
        
        /// <summary>
        /// The SeqNumber attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_SeqNumber = "SeqNumber";
        
        /// <summary>
        /// The TimeStamp attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_TimeStamp = "TimeStamp";
        
        /// <summary>
        /// The Value attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_Value = "Value";
        #endregion
        #region Constructors
        /// <summary>
        /// Private, so objects are built only by Get and GetBulk.
        /// </summary>
        private SRMDiskPoolHistoryObject(XmlNodeList iNodes)
        : base(iNodes)
        {
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Returns the SRMDiskPoolHistoryObject that matches the given attributes, and will return the given attributes loaded.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iIndex">The index of the object to get.</param>
        /// <param name="attributes">The attributes to get.</param>
        /// <returns>The SRMDiskPoolHistoryObject that matches the given attributes.</returns>
        public static SRMDiskPoolHistoryObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // The index is converted to decimal text for the key.
            Dictionary<string, string> tKey = new Dictionary<string, string>(1);
            tKey.Add(ATTRIBUTE_Index, iIndex.ToString());

            // Looks up one record by its own Index, not by pool.
            return GetInternal<SRMDiskPoolHistoryObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
                tKey, attributes);
        }

        /// <summary>
        /// Returns the list of SRMDiskPoolHistoryObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iAttributes">The list of attributes to retrieve for each object.</param>
        /// <param name="iFilter">The filters to apply to the objects being returned.</param>
        /// <param name="iDoAsync">Whether or not to request asynchronously (runs faster for this kind of request).</param>
        /// <returns>The list of SRMDiskPoolHistoryObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskPoolHistoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
            Dictionary<String, String> iFilter, bool iDoAsync)
        {
            // Stays empty, not null, when no records match.
            List<SRMDiskPoolHistoryObject> tObjs = new List<SRMDiskPoolHistoryObject>();
            List<XmlNodeList> tNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
                OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // One object per node list, in the order GetBulkInternal returns them.
            foreach (XmlNodeList tList in tNodes)
            {
                tObjs.Add(new SRMDiskPoolHistoryObject(tList));
            }

            return tObjs;
        }

        /// <summary>
        /// Returns the list of SRMDiskPoolHistoryObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iDoAsync">Whether or not to request asynchronously (runs faster for this kind of request).</param>
        /// <returns>The list of SRMDiskPoolHistoryObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskPoolHistoryObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // The only convenience overload that can make an asynchronous request.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Returns the list of SRMDiskPoolHistoryObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iFilter">The filters to apply to the objects being returned.</param>
        /// <returns>The list of SRMDiskPoolHistoryObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskPoolHistoryObject> GetBulk(StorageCenter iSystemCom, 
            Dictionary<String, String> iFilter)
        {
            // The filter is applied with a synchronous request and no attribute list.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Returns the list of SRMDiskPoolHistoryObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iAttributes">The list of attributes to retrieve for each object.</param>
        /// <returns>The list of SRMDiskPoolHistoryObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskPoolHistoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // No filter, so the attributes are requested for every disk pool history record.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Returns the list of SRMDiskPoolHistoryObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <returns>The list of SRMDiskPoolHistoryObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskPoolHistoryObject> GetBulk(StorageCenter iSystemCom)
        {
            // Fetches all disk pool history records synchronously.
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets and sets the DPoolIndex.
        /// </summary>
        public uint DPoolIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_DPoolIndex); }
            set { SetAttributeUInt(ATTRIBUTE_DPoolIndex, value); }
        }
        
        /// <summary>
        /// Gets the Index.
        /// </summary>
        public uint Index
        {
            // Read-only because Index is the key attribute.
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }
        
        /// <summary>
        /// Gets and sets the SamplNumber.
        /// </summary>
        public uint SampleNumber
        {
            // The attribute name is spelled "SamplNumber", as the array uses it.
            get { return GetAttributeUInt(ATTRIBUTE_SamplNumber); }
            set { SetAttributeUInt(ATTRIBUTE_SamplNumber, value); }
        }
        
        /// <summary>
        /// Gets and sets the SeqNumber.
        /// </summary>
        public uint SequenceNumber
        {
            get { return GetAttributeUInt(ATTRIBUTE_SeqNumber); }
            set { SetAttributeUInt(ATTRIBUTE_SeqNumber, value); }
        }
        
        /// <summary>
        /// Gets and sets the TimeStamp.
        /// </summary>
        public String TimeStamp
        {
            // Stored as the string returned by the array, not parsed.
            get { return GetAttributeString(ATTRIBUTE_TimeStamp); }
            set { SetAttributeString(ATTRIBUTE_TimeStamp, value); }
        }
        
        /// <summary>
        /// Gets and sets the Value.
        /// </summary>
        public uint Value
        {
            // Stored as an unsigned 32-bit value, so it cannot be negative.
            get { return GetAttributeUInt(ATTRIBUTE_Value); }
            set { SetAttributeUInt(ATTRIBUTE_Value, value); }
        }
        #endregion
    }
}

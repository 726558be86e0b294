using System;
using System.Xml;
using System.Collections.Generic;


namespace StorageCenterAPI.SRM
{
    /// <summary>
    /// A class representing a disk class history object.
    /// </summary>
    public class SRMDiskClassHistoryObject : GalnorenObject
    {
        /// <summary>
        /// Shares the type "MCSRM" with the other SRM objects; only the subtype below tells them
        /// apart.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// The subtype "DClassHistory" selects disk class history records within MCSRM.
        /// </summary>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the record key and is read-only; DClassIndex only links the record to its disk
        /// class.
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
        protected static readonly String OBJECT_SUBTYPE = "DClassHistory";

        /// <summary>
        /// The key for the subtype in the XML data.
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>
        /// The DClassIndex attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_DClassIndex = "DClassIndex";
        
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
        /// Private; instances come only from Get and GetBulk, one per XML node list.
        /// </summary>
        private SRMDiskClassHistoryObject(XmlNodeList iNodes)
        : base(iNodes)
        {
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Returns the SRMDiskClassHistoryObject that matches the given attributes, and will return the given attributes loaded.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iIndex">The index of the object to get.</param>
        /// <param name="attributes">The attributes to get.</param>
        /// <returns>The SRMDiskClassHistoryObject that matches the given attributes.</returns>
        public static SRMDiskClassHistoryObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // The uint index is sent as decimal text, for example 7 becomes "7".
            Dictionary<string, string> tKey = new Dictionary<string, string>(1);
            tKey.Add(ATTRIBUTE_Index, iIndex.ToString());

            // Fetches one history record by its own Index, not by DClassIndex.
            return GetInternal<SRMDiskClassHistoryObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
                tKey, attributes);
        }

        /// <summary>
        /// Returns the list of SRMDiskClassHistoryObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iAttributes">The list of attributes to retrieve for each object.</param>
        /// <param name="iFilter">The filters to apply to the objects being returned.</param>
        /// <param name="iDoAsync">Whether or not to request asynchronously (runs faster for this kind of request).</param>
        /// <returns>The list of SRMDiskClassHistoryObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskClassHistoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
            Dictionary<String, String> iFilter, bool iDoAsync)
        {
            // Starts empty, so if no nodes come back the result is an empty list, not null.
            List<SRMDiskClassHistoryObject> tObjs = new List<SRMDiskClassHistoryObject>();
            List<XmlNodeList> tNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
                OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // Builds one object per node list, in the order GetBulkInternal returns them.
            foreach (XmlNodeList tList in tNodes)
            {
                tObjs.Add(new SRMDiskClassHistoryObject(tList));
            }

            return tObjs;
        }

        /// <summary>
        /// Returns the list of SRMDiskClassHistoryObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iDoAsync">Whether or not to request asynchronously (runs faster for this kind of request).</param>
        /// <returns>The list of SRMDiskClassHistoryObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskClassHistoryObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Null attributes and null filter are passed through to GetBulkInternal unchanged.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Returns the list of SRMDiskClassHistoryObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iFilter">The filters to apply to the objects being returned.</param>
        /// <returns>The list of SRMDiskClassHistoryObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskClassHistoryObject> GetBulk(StorageCenter iSystemCom, 
            Dictionary<String, String> iFilter)
        {
            // The filter overloads always use a synchronous request.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Returns the list of SRMDiskClassHistoryObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iAttributes">The list of attributes to retrieve for each object.</param>
        /// <returns>The list of SRMDiskClassHistoryObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskClassHistoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // No filter is applied, so every disk class history record is requested.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Returns the list of SRMDiskClassHistoryObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <returns>The list of SRMDiskClassHistoryObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskClassHistoryObject> GetBulk(StorageCenter iSystemCom)
        {
            // No filter, no attribute list and a synchronous request.
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets and sets the DClassIndex.
        /// </summary>
        public uint DClassIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_DClassIndex); }
            set { SetAttributeUInt(ATTRIBUTE_DClassIndex, value); }
        }
        
        /// <summary>
        /// Gets the Index.
        /// </summary>
        public uint Index
        {
            // No setter, because Index is the key attribute.
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }
        
        /// <summary>
        /// Gets and sets the SamplNumber.
        /// </summary>
        public uint SampleNumber
        {
            // The attribute name keeps the array's spelling "SamplNumber"; only the property name
            // is spelled in full.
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
            // The timestamp is kept as the raw string from the array and is not parsed.
            get { return GetAttributeString(ATTRIBUTE_TimeStamp); }
            set { SetAttributeString(ATTRIBUTE_TimeStamp, value); }
        }
        
        /// <summary>
        /// Gets and sets the Value.
        /// </summary>
        public uint Value
        {
            // Stored as an unsigned 32-bit value, so it cannot hold a negative number.
            get { return GetAttributeUInt(ATTRIBUTE_Value); }
            set { SetAttributeUInt(ATTRIBUTE_Value, value); }
        }
        #endregion
    }
}

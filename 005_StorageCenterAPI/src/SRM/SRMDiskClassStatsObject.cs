using System;
using System.Xml;
using System.Collections.Generic;


namespace StorageCenterAPI.SRM
{
    /// <summary>
    /// A class representing a disk class stats object.
    /// </summary>
    public class SRMDiskClassStatsObject : GalnorenObject
    {
        /// <summary>
        /// Same MCSRM type as the history objects; the subtype picks disk class statistics.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// The subtype "DClassStats" also serves as the XML key, through OBJECT_XML_KEY.
        /// </summary>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the key attribute; DClassIndex is a separate field that names the disk class.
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
        protected static readonly String OBJECT_SUBTYPE = "DClassStats";

        /// <summary>
        /// The key for the subtype in the XML data.
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>
        /// The AlertThresh attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_AlertThresh = "AlertThresh";
        
        /// <summary>
        /// The AllocSpace attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_AllocSpace = "AllocSpace";
        
        /// <summary>
        /// The BadSpace attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_BadSpace = "BadSpace";
        
        /// <summary>
        /// The CriticalThresh attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_CriticalThresh = "CriticalThresh";
        
        /// <summary>
        /// The DClassIndex attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_DClassIndex = "DClassIndex";
        
        /// <summary>
        /// The EmptyConfTime attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_EmptyConfTime = "EmptyConfTime";
        
        /// <summary>
        /// The EmptyCrossTime attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_EmptyCrossTime = "EmptyCrossTime";
        
        /// <summary>
        /// The Index attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_Index = "Index";
        
        /// <summary>
        /// The SpareSpace attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_SpareSpace = "SpareSpace";
        
        /// <summary>
        /// The SystemSpace attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_SystemSpace = "SystemSpace";
        
        /// <summary>
        /// The UnassignedSpace attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_UnassignedSpace = "UnassignedSpace";
        
        /// <summary>
        /// The UsableSpace attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_UsableSpace = "UsableSpace";
        
        /// <summary>
        /// The WarningThresh attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_WarningThresh = "WarningThresh";
        #endregion
        #region Constructors
        /// <summary>
        /// Private, so instances are only built from the node lists returned by the Get calls
        /// below.
        /// </summary>
        private SRMDiskClassStatsObject(XmlNodeList iNodes)
        : base(iNodes)
        {
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Returns the SRMDiskClassStatsObject that matches the given attributes, and will return the given attributes loaded.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iIndex">The index of the object to get.</param>
        /// <param name="attributes">The attributes to get.</param>
        /// <returns>The SRMDiskClassStatsObject that matches the given attributes.</returns>
        public static SRMDiskClassStatsObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // One-entry key dictionary; Index is sent as its decimal string.
            Dictionary<string, string> tKey = new Dictionary<string, string>(1);
            tKey.Add(ATTRIBUTE_Index, iIndex.ToString());

            // Returns the statistics record whose own Index matches, not the one with that
            // DClassIndex.
            return GetInternal<SRMDiskClassStatsObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
                tKey, attributes);
        }

        /// <summary>
        /// Returns the list of SRMDiskClassStatsObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iAttributes">The list of attributes to retrieve for each object.</param>
        /// <param name="iFilter">The filters to apply to the objects being returned.</param>
        /// <param name="iDoAsync">Whether or not to request asynchronously (runs faster for this kind of request).</param>
        /// <returns>The list of SRMDiskClassStatsObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskClassStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
            Dictionary<String, String> iFilter, bool iDoAsync)
        {
            // An empty result gives an empty list, never null.
            List<SRMDiskClassStatsObject> tObjs = new List<SRMDiskClassStatsObject>();
            List<XmlNodeList> tNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
                OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // One statistics object is created for each node list, in the order received.
            foreach (XmlNodeList tList in tNodes)
            {
                tObjs.Add(new SRMDiskClassStatsObject(tList));
            }

            return tObjs;
        }

        /// <summary>
        /// Returns the list of SRMDiskClassStatsObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iDoAsync">Whether or not to request asynchronously (runs faster for this kind of request).</param>
        /// <returns>The list of SRMDiskClassStatsObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskClassStatsObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Passing true here requests asynchronously, which runs faster for this kind of
            // request.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Returns the list of SRMDiskClassStatsObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iFilter">The filters to apply to the objects being returned.</param>
        /// <returns>The list of SRMDiskClassStatsObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskClassStatsObject> GetBulk(StorageCenter iSystemCom, 
            Dictionary<String, String> iFilter)
        {
            // The filter is passed on unchanged; null attributes means no attribute list is sent.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Returns the list of SRMDiskClassStatsObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iAttributes">The list of attributes to retrieve for each object.</param>
        /// <returns>The list of SRMDiskClassStatsObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskClassStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // The attribute list is passed with no filter, as a synchronous request.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Returns the list of SRMDiskClassStatsObject that match the filter (if set) and return the 
        /// attributes (if set) filled in.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <returns>The list of SRMDiskClassStatsObject that match the filter and return the attributes.</returns>
        public static List<SRMDiskClassStatsObject> GetBulk(StorageCenter iSystemCom)
        {
            // Requests every disk class statistics record with no attribute list and no filter.
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets and sets the AlertThresh.
        /// </summary>
        public uint AlertThreshold
        {
            // The threshold values are plain uints with no ordering enforced between alert,
            // warning and critical.
            get { return GetAttributeUInt(ATTRIBUTE_AlertThresh); }
            set { SetAttributeUInt(ATTRIBUTE_AlertThresh, value); }
        }
        
        /// <summary>
        /// Gets and sets the AllocSpace.
        /// </summary>
        public uint AllocatedSpace
        {
            // The space figures are uints, so each is limited to 0 through 4294967295; the unit is
            // not defined here.
            get { return GetAttributeUInt(ATTRIBUTE_AllocSpace); }
            set { SetAttributeUInt(ATTRIBUTE_AllocSpace, value); }
        }
        
        /// <summary>
        /// Gets and sets the BadSpace.
        /// </summary>
        public uint BadSpace
        {
            get { return GetAttributeUInt(ATTRIBUTE_BadSpace); }
            set { SetAttributeUInt(ATTRIBUTE_BadSpace, value); }
        }
        
        /// <summary>
        /// Gets and sets the CriticalThresh.
        /// </summary>
        public uint CriticalThreshold
        {
            get { return GetAttributeUInt(ATTRIBUTE_CriticalThresh); }
            set { SetAttributeUInt(ATTRIBUTE_CriticalThresh, value); }
        }
        
        /// <summary>
        /// Gets and sets the DClassIndex.
        /// </summary>
        public uint DClassIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_DClassIndex); }
            set { SetAttributeUInt(ATTRIBUTE_DClassIndex, value); }
        }
        
        /// <summary>
        /// Gets and sets the EmptyConfTime.
        /// </summary>
        public String EmptyConfTime
        {
            // Kept as the raw string the array sends; it is not converted to a date or time.
            get { return GetAttributeString(ATTRIBUTE_EmptyConfTime); }
            set { SetAttributeString(ATTRIBUTE_EmptyConfTime, value); }
        }
        
        /// <summary>
        /// Gets and sets the EmptyCrossTime.
        /// </summary>
        public String EmptyCrossTime
        {
            // Also kept as the raw string, unparsed.
            get { return GetAttributeString(ATTRIBUTE_EmptyCrossTime); }
            set { SetAttributeString(ATTRIBUTE_EmptyCrossTime, value); }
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
        /// Gets and sets the SpareSpace.
        /// </summary>
        public uint SpareSpace
        {
            // The setters only change the local attribute; nothing is sent until the object is
            // updated on the array.
            get { return GetAttributeUInt(ATTRIBUTE_SpareSpace); }
            set { SetAttributeUInt(ATTRIBUTE_SpareSpace, value); }
        }
        
        /// <summary>
        /// Gets and sets the SystemSpace.
        /// </summary>
        public uint SystemSpace
        {
            get { return GetAttributeUInt(ATTRIBUTE_SystemSpace); }
            set { SetAttributeUInt(ATTRIBUTE_SystemSpace, value); }
        }
        
        /// <summary>
        /// Gets and sets the UnassignedSpace.
        /// </summary>
        public uint UnassignedSpace
        {
            get { return GetAttributeUInt(ATTRIBUTE_UnassignedSpace); }
            set { SetAttributeUInt(ATTRIBUTE_UnassignedSpace, value); }
        }
        
        /// <summary>
        /// Gets and sets the UsableSpace.
        /// </summary>
        public uint UsableSpace
        {
            // No relation to the other space fields, such as a sum, is checked here.
            get { return GetAttributeUInt(ATTRIBUTE_UsableSpace); }
            set { SetAttributeUInt(ATTRIBUTE_UsableSpace, value); }
        }
        
        /// <summary>
        /// Gets and sets the WarningThresh.
        /// </summary>
        public uint WarningThreshold
        {
            get { return GetAttributeUInt(ATTRIBUTE_WarningThresh); }
            set { SetAttributeUInt(ATTRIBUTE_WarningThresh, value); }
        }
        #endregion
    }
}

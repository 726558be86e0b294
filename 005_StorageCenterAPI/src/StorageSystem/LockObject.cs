namespace StorageCenterAPI.StorageSystem
{
    using System.Collections.Generic;
    using System.Xml;
    using StorageCenterAPI.XML;


    /// <summary>
    /// Wraps an internal lock record of the system. A lock is identified by SubsystemID together
    /// with LockID, and every property is read-only.
    /// </summary>
    public class LockObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "SYSTEM";
        protected static readonly string OBJECT_SUBTYPE = "Lock";
        /// <summary>
        /// The XML element name equals the subtype string "Lock". Changing the subtype also changes
        /// which reply elements are matched.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        public static readonly string ATTRIBUTE_Depth = "Depth";
        public static readonly string ATTRIBUTE_Grants = "Grants";
        public static readonly string ATTRIBUTE_LeaderRole = "LeaderRole";
        public static readonly string ATTRIBUTE_LockID = "LockID";
        public static readonly string ATTRIBUTE_Name = "Name";
        public static readonly string ATTRIBUTE_OwnerControllerID = "OwnerControllerID";
        public static readonly string ATTRIBUTE_Releases = "Releases";
        public static readonly string ATTRIBUTE_SubsystemID = "SubsystemID";
        public static readonly string ATTRIBUTE_Type = "Type";
        public static readonly string ATTRIBUTE_WaitingControllers = "WaitingControllers";
        public static readonly string ATTRIBUTE_WaitingRequests = "WaitingRequests";
        public static readonly string ATTRIBUTE_handle = "handle";



        /// <summary>
        /// This must be implemented by the subclass to specify its Galnoren type.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// This must be implemented by the subclass to specify its Galnoren subtype.
        /// </summary>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        //This is a list of attributes that make up the key. 
        protected override List<string> GetKeyAttributes()
        {
            // The key order is subsystem first, then lock ID, and Get builds its lookup in the
            // same order.
            return new List<string>() { ATTRIBUTE_SubsystemID, ATTRIBUTE_LockID };
        }

        /// <summary>
        /// This constructor is private, to force object construction through the Get method.  The Get method allows errors to be
        /// passed back in the returned object.
        /// </summary>
        private LockObject(XmlNodeList iNodes) : base(iNodes) { }

        /// <summary>
        /// Gets a LockObject object from the Galnoren system looking up the object based on the value of its key attributes.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iSubsystemID">The subsystem of the object to get.</param>
        /// <param name="iLockID">The lock ID of the object to get.</param>
        /// <param name="attributes">A list of 0 or more attributes to return</param>
        /// <returns>The GalnorenObject created from the retrieved data. If there is an error, the ErrorCode and ErrorMessage  
        /// properties of the returned GalnorenObject are set.  
        /// </returns>
        public static LockObject Get(StorageCenter iSystemCom,
                                        uint iSubsystemID,
                                        uint iLockID,
                                        params string[] attributes)
        {
            // Both key parts are required. A LockID is looked up within its subsystem, not
            // globally.
            Dictionary<string, string> lookup = new Dictionary<string, string>(2);
            lookup.Add(ATTRIBUTE_SubsystemID, iSubsystemID.ToString());
            lookup.Add(ATTRIBUTE_LockID, iLockID.ToString());

            return GetInternal<LockObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lookup, attributes);
        }

        /// <summary>
        /// Gets a group of LockObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iAttributes">Specify the list of attributes to get. Set to null for the default set.</param>
        /// <param name="iFilter">A dictionary with key value pairs that specify the attribute and value to use to filter the objects returned</param>
        /// <returns>A List of LockObject objects.</returns>
        public static List<LockObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<LockObject> objectList = new List<LockObject>();
            List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom,
                                                     iAttributes,
                                                     iFilter,
                                                     iDoAsync,
                                                     OBJECT_TYPE,
                                                     OBJECT_SUBTYPE,
                                                     OBJECT_XML_KEY);
            // Each returned node list becomes one LockObject. An empty reply gives an empty list.
            foreach (XmlNodeList nodes in nodeList)
            {
                objectList.Add(new LockObject(nodes));
            }
            return objectList;
        }
        #region overloaded bulk methods

        /// <summary>
        /// Gets a group of LockObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iDoAsync">Specifies whether to use an async or sync method to retrieve the XML data.</param>
        /// <returns>A List of LockObject objects.</returns>
        public static List<LockObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Gets a group of LockObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iFilter">A dictionary with key value pairs that specify the attribute and value to use to filter the objects returned</param>
        /// <returns>A List of LockObject objects.</returns>
        public static List<LockObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets a group of LockObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iAttributes">Specify the list of attributes to get. Set to null for the default set.</param>
        /// <returns>A List of LockObject objects.</returns>
        public static List<LockObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Gets a group of LockObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <returns>A List of LockObject objects.</returns>
        public static List<LockObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion

        #region attribute properties

        /// <summary>
        /// Gets the Depth attribute.
        /// 
        /// </summary>
        public uint Depth
        {
            get { return GetAttributeUInt(ATTRIBUTE_Depth); }
        }
        /// <summary>
        /// Gets the Grants attribute.
        /// 
        /// </summary>
        public uint Grants
        {
            get { return GetAttributeUInt(ATTRIBUTE_Grants); }
        }
        /// <summary>
        /// Gets the LeaderRole attribute.
        /// 
        /// </summary>
        public LeaderRole LeaderRole
        {
            // This is an integer cast with no range check. A value the enum does not define is
            // still returned as a LeaderRole.
            get { return (LeaderRole)GetAttributeInt(ATTRIBUTE_LeaderRole); }
        }
        /// <summary>
        /// Gets the LockID attribute.
        /// 
        /// </summary>
        public uint LockID
        {
            get { return GetAttributeUInt(ATTRIBUTE_LockID); }
        }
        /// <summary>
        /// Gets the Name attribute.
        /// 
        /// </summary>
        public string Name
        {
            get { return GetAttributeString(ATTRIBUTE_Name); }
        }
        /// <summary>
        /// Gets the OwnerControllerID attribute.
        /// 
        /// </summary>
        public uint OwnerControllerID
        {
            get { return GetAttributeUInt(ATTRIBUTE_OwnerControllerID); }
        }
        /// <summary>
        /// Gets the Releases attribute.
        /// 
        /// </summary>
        public uint Releases
        {
            get { return GetAttributeUInt(ATTRIBUTE_Releases); }
        }
        /// <summary>
        /// Gets the SubsystemID attribute.
        /// 
        /// </summary>
        public uint SubsystemID
        {
            get { return GetAttributeUInt(ATTRIBUTE_SubsystemID); }
        }
        /// <summary>
        /// Gets the Type attribute.
        /// 
        /// </summary>
        public LockType Type
        {
            // This is an unchecked cast from int, so unknown type codes pass through as undefined
            // LockType values.
            get { return (LockType)GetAttributeInt(ATTRIBUTE_Type); }
        }
        /// <summary>
        /// Gets the WaitingControllers attribute.
        /// 
        /// </summary>
        public uint WaitingControllers
        {
            get { return GetAttributeUInt(ATTRIBUTE_WaitingControllers); }
        }
        /// <summary>
        /// Gets the WaitingRequests attribute.
        /// 
        /// </summary>
        public uint WaitingRequests
        {
            get { return GetAttributeUInt(ATTRIBUTE_WaitingRequests); }
        }
        /// <summary>
        /// Gets the handle attribute.
        /// 
        /// </summary>
        public uint Handle
        {
            // The wire key is lowercase "handle", unlike the other attribute names.
            get { return GetAttributeUInt(ATTRIBUTE_handle); }
        }
        #endregion
    }
}

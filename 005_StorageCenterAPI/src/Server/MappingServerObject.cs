using System;
using System.Collections.Generic;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;
using System.Xml;
namespace StorageCenterAPI.Server
{
    /// <summary>
    /// Mapping Server object
    /// </summary>
    /// <seealso cref="StorageCenterAPI.Server.CommonServerObject" />
    public class MappingServerObject : CommonServerObject
    {
        /// <summary>
        /// Protocol type and XML element name for server records. OBJECT_XML_KEY must match the
        /// reply element name.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "MAPPINGSERVER";
        /// <summary>
        /// Never assigned, so requests carry a null subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "MappingServer";
        // attributes
        public static readonly string ATTRIBUTE_ConnectivityAlert = "ConnectivityAlert";
        public static readonly string ATTRIBUTE_ConnectivityAlertAdminStatus = "ConnectivityAlertAdminStatus";
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_EMInfo = "EMInfo";
        public static readonly string ATTRIBUTE_MultiPathMax = "MultiPathMax";
        public static readonly string ATTRIBUTE_OS = "OS";
        public static readonly string ATTRIBUTE_OSName = "OSName";
        public static readonly string ATTRIBUTE_Parent = "Parent";
        public static readonly string ATTRIBUTE_ParentName = "ParentName";
        public static readonly string ATTRIBUTE_PhysicalVirtual = "PhysicalVirtual";
        public static readonly string ATTRIBUTE_ProfileChangeAdminStatus = "ProfileChangeAdminStatus";
        public static readonly string ATTRIBUTE_RemoteSystemSSN = "RemoteSystemSSN";
        public static readonly string ATTRIBUTE_ServerType = "ServerType";
        // methods
        public static readonly string METHOD_Change = "Change";
        public static readonly string METHOD_ForceChange = "ForceChange";
        public static readonly string METHOD_UpgradeConvert = "UpgradeConvert";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// Records are keyed by Index alone.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Index };
        }
        
        /// <summary>
        /// Private: instances come only from the static lookup and create methods.
        /// </summary>
        private MappingServerObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Gets the specified storagecenter.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iIndex">Index.</param>
        /// <param name="attributes">The attributes.</param>
        /// <returns>MappingServerObject</returns>
        static public MappingServerObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> key = new Dictionary<string, string>(1);
            key.Add(CommonServerObject.ATTRIBUTE_Index, iIndex.ToString());

            return GetInternal<MappingServerObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, key, attributes);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iAttributes">I attributes.</param>
        /// <param name="iFilter">I filter.</param>
        /// <param name="iDoAsync">I do async.</param>
        static public List<MappingServerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<MappingServerObject> list = new List<MappingServerObject>();

            List<System.Xml.XmlNodeList> nodesList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            if (nodesList == null)
            {
                // Logged only at verbose level; callers see an empty list.
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (System.Xml.XmlNodeList nodes in nodesList)
                {
                    list.Add(new MappingServerObject(nodes));
                }
            }

            return list;
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iDoAsync">I do async.</param>
        static public List<MappingServerObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iFilter">I filter.</param>
        static public List<MappingServerObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iAttributes">I attributes.</param>
        static public List<MappingServerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        static public List<MappingServerObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Gets the bulk reg ex.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iFilter">I filter.</param>
        static public List<MappingServerObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            List<MappingServerObject> list = new List<MappingServerObject>();

            List<System.Xml.XmlNodeList> nodesList = GetBulkInternalRegEx(iSystemCom, null, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // Iterates the reply directly, with no null check before the loop as GetBulk has.
            foreach (System.Xml.XmlNodeList nodes in nodesList)
            {
                list.Add(new MappingServerObject(nodes));
            }

            return list;
        }

        /// <summary>
        /// Gets the base bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iAttributes">I attributes.</param>
        /// <param name="iFilter">I filter.</param>
        /// <param name="iDoAsync">I do async.</param>
        static public List<CommonServerObject> GetBulkBase(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<CommonServerObject> list = new List<CommonServerObject>();

            List<System.Xml.XmlNodeList> nodesList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            if (nodesList == null)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (System.Xml.XmlNodeList nodes in nodesList)
                {
                    list.Add(new MappingServerObject(nodes));
                }
            }

            return list;
        }

        /// <summary>
        /// Gets the base bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iDoAsync">I do async.</param>
        static public List<CommonServerObject> GetBulkBase(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulkBase(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Gets the base bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iFilter">I filter.</param>
        static public List<CommonServerObject> GetBulkBase(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulkBase(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets the base bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iAttributes">I attributes.</param>
        static public List<CommonServerObject> GetBulkBase(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulkBase(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Gets the base bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        static public List<CommonServerObject> GetBulkBase(StorageCenter iSystemCom)
        {
            return GetBulkBase(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Deletes the specified i system object.
        /// </summary>
        /// <param name="iSystemObj">The i system object.</param>
        /// <returns>True if successful</returns>
        public bool DeleteObject(StorageCenter iSystemObj)
        {
            return DeleteObjectGeneric(iSystemObj);
        }
        
        /// <summary>
        /// Creates the specified i system object.
        /// </summary>
        /// <param name="iSystemObj">The i system object.</param>
        /// <param name="iName">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="osIndex">The os index.</param>
        /// <param name="physicalOrVirtual">The physical or virtual.</param>
        /// <param name="parentFolder">The parent folder.</param>
        /// <param name="notes">The notes.</param>
        /// <param name="maxPaths">The max paths.</param>
        /// <param name="parentServer">The parent server.</param>
        /// <param name="connectivityAlert">if set to <c>true</c> [connectivity alert].</param>
        /// <returns>MappingServerObject</returns>
        static public MappingServerObject Create(StorageCenter iSystemObj, string iName, SystemType type, uint osIndex, ServerHardwareType physicalOrVirtual, 
            uint parentFolder, string notes, int maxPaths, uint parentServer, Boolean connectivityAlert)
        {
            // Capacity 9 covers the eight fixed attributes plus the optional notes.
            Dictionary<string, string> createAttributes = new Dictionary<string, string>(9);
            createAttributes.Add(CommonServerObject.ATTRIBUTE_Name, iName);
            // Enums are sent as integer text. The "d" format writes plain decimal, for example 3
            // gives "3".
            createAttributes.Add(ATTRIBUTE_ServerType, ((int)type).ToString("d"));
            createAttributes.Add(ATTRIBUTE_OS, Convert.ToString(osIndex));
            createAttributes.Add(ATTRIBUTE_PhysicalVirtual, ((int) physicalOrVirtual).ToString("d"));
            createAttributes.Add(CommonServerObject.ATTRIBUTE_ParentFolder, Convert.ToString(parentFolder));
            // maxPaths is a signed int here, while the MultiPathMax property is unsigned. A
            // negative value is sent as, for example, "-1".
            createAttributes.Add(ATTRIBUTE_MultiPathMax, Convert.ToString(maxPaths));
            // The parent server index is always sent, even when it is 0.
            createAttributes.Add(ATTRIBUTE_Parent, Convert.ToString(parentServer));
            // The boolean maps to the AdminStatus value: true sends the integer of Enabled, false
            // that of Disabled.
            createAttributes.Add(ATTRIBUTE_ConnectivityAlertAdminStatus, ((int) (connectivityAlert ? AdminStatus.Enable : AdminStatus.Disable)).ToString("d"));
            
            // Notes are added only when non-empty; null and "" are left out.
            if (!string.IsNullOrEmpty(notes))
            {
                createAttributes.Add(CommonServerObject.ATTRIBUTE_Notes, notes);
            }

            XML.XMLResult xmlResult = NorvaNorFactory.CreateObject(iSystemObj, OBJECT_TYPE, OBJECT_SUBTYPE, createAttributes);
            MappingServerObject server = null;
            if (xmlResult != null &&
                xmlResult.ErrorCode == StorageCenterAPI.XML.ErrorCode.NoError)
            {
                // Only the first matching element is used for the returned record.
                List<XmlNodeList> nodesList = xmlResult.GetChildNodes(OBJECT_XML_KEY);
                if (nodesList != null &&
                    nodesList.Count > 0)
                {
                    server = new MappingServerObject(nodesList[0]);
                }
            }

            return server;
        }

        ///<summary>
        /// The connectivity alert
        /// </summary>
        /// <value>
        /// The connectivity alert.
        /// </value>
        public string ConnectivityAlert
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ConnectivityAlert);
            }
        }
        /// <summary>
        /// The status of the connectivity alert
        /// </summary>
        /// <value>
        /// The connectivity alert admin status.
        /// </value>
        public AdminStatus ConnectivityAlertAdminStatus
        {
            get
            {
                // Cast straight to AdminStatus; unknown integers are not rejected.
                return (AdminStatus) GetAttributeInt(ATTRIBUTE_ConnectivityAlertAdminStatus);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_ConnectivityAlertAdminStatus, (int) value);
            }
        }
        /// <summary>
        /// Gets the count value.
        /// </summary>
        /// <value>
        /// The count value.
        /// </value>
        public uint CountValue
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }
        /// <summary>
        /// Em information.
        /// </summary>
        /// <value>
        /// The em information.
        /// </value>
        public string EMInfo
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_EMInfo);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_EMInfo, value);
            }
        }
        /// <summary>
        /// Gets or sets the multi path max.
        /// </summary>
        /// <value>
        /// The multi path max.
        /// </value>
        public uint MultiPathMax
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_MultiPathMax);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_MultiPathMax, value);
            }
        }
        /// <summary>
        /// Gets or sets the os.
        /// </summary>
        /// <value>
        /// The os.
        /// </value>
        public uint OS
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_OS);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_OS, value);
            }
        }
        /// <summary>
        /// Name of the os.
        /// </summary>
        /// <value>
        /// The name of the os.
        /// </value>
        public string OSName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_OSName);
            }
        }
        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public uint Parent
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Parent);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Parent, value);
            }
        }
        /// <summary>
        /// Gets the name of the parent.
        /// </summary>
        /// <value>
        /// The name of the parent.
        /// </value>
        public string ParentName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ParentName);
            }
        }
        /// <summary>
        /// Gets or sets the physical virtual.
        /// </summary>
        /// <value>
        /// The physical virtual.
        /// </value>
        public ServerHardwareType PhysicalVirtual
        {
            get
            {
                // Read as unsigned, then cast through int to the enum. Create writes this same
                // attribute from the int form.
                return (ServerHardwareType) (int) GetAttributeUInt(ATTRIBUTE_PhysicalVirtual);
            }
            set
            {
                // The enum is stored as an unsigned integer; a negative member value would wrap
                // around when converted.
                SetAttributeUInt(ATTRIBUTE_PhysicalVirtual, (uint) value);
            }
        }
        /// <summary>
        /// Gets or sets the profile change admin status.
        /// </summary>
        /// <value>
        /// The profile change admin status.
        /// </value>
        public AdminStatus ProfileChangeAdminStatus
        {
            get
            {
                return (AdminStatus) GetAttributeInt(ATTRIBUTE_ProfileChangeAdminStatus);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_ProfileChangeAdminStatus, (int) value);
            }
        }
        /// <summary>
        /// Gets or sets the remote system SSN.
        /// </summary>
        /// <value>
        /// The remote system SSN.
        /// </value>
        public uint RemoteSystemSSN
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_RemoteSystemSSN);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_RemoteSystemSSN, value);
            }
        }
        /// <summary>
        /// Gets or sets the type of the server.
        /// </summary>
        /// <value>
        /// The type of the server.
        /// </value>
        public SystemType ServerType
        {
            get
            {
                // Same conversion as PhysicalVirtual: stored as unsigned, cast through int to
                // SystemType.
                return (SystemType) (int) GetAttributeUInt(ATTRIBUTE_ServerType);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ServerType, (uint) value);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;
using System.Xml;

namespace StorageCenterAPI.Server
{
    /// <summary>
    /// MAPPINGREMOTEPERSONALITY attribute of the Object MappingRemotePersonality
    /// </summary>
    /// <seealso cref="StorageCenterAPI.Server.CommonServerWWNObject" />
    public class MappingRemotePersonObject : CommonServerWWNObject
    {
        /// <summary>
        /// Protocol type and XML element name for remote port records. OBJECT_XML_KEY must match
        /// the element name in replies, or results come back empty.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "MAPPINGREMOTEPERSONALITY";
        /// <summary>
        /// Never assigned, so requests carry a null subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "MappingRemotePersonality";
        // attributes
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        /// <summary>
        /// This hides the inherited base constant of the same name; both hold "Notes".
        /// </summary>
        public static readonly string ATTRIBUTE_Notes = "Notes";
        public static readonly string ATTRIBUTE_ServerName = "ServerName";
        public static readonly string ATTRIBUTE_ServerVisibilityGroup = "ServerVisibilityGroup";
        public static readonly string ATTRIBUTE_PrimaryPathUpCount = "PrimaryPathUpCount";
        public static readonly string ATTRIBUTE_PrimaryPathDownCount = "PrimaryPathDownCount";
        public static readonly string ATTRIBUTE_PrimaryPathExpectedCount = "PrimaryPathExpectedCount";
        public static readonly string ATTRIBUTE_ReservedPathUpCount = "ReservedPathUpCount";
        public static readonly string ATTRIBUTE_ReservedPathDownCount = "ReservedPathDownCount";
        public static readonly string ATTRIBUTE_ReservedPathExpectedCount = "ReservedPathExpectedCount";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// Records are keyed by Index alone, so Get and DeleteObject address one record by that
        /// value.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Index };
        }
        
        /// <summary>
        /// Private: instances come only from Get, GetBulk, GetBulkBase and Create.
        /// </summary>
        private MappingRemotePersonObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Gets the specified storagecenter.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iIndex">Index.</param>
        /// <param name="attributes">The attributes.</param>
        /// <returns>MappingRemotePersonObject</returns>
        static public MappingRemotePersonObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> key = new Dictionary<string, string>(1);
            // Written as the decimal form of the index. For example, 42 is sent as "42".
            key.Add(CommonServerWWNObject.ATTRIBUTE_Index, iIndex.ToString());

            return GetInternal<MappingRemotePersonObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, key, attributes);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iAttributes">I attributes.</param>
        /// <param name="iFilter">I filter.</param>
        /// <param name="iDoAsync">I do async.</param>
        static public List<MappingRemotePersonObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<MappingRemotePersonObject> list = new List<MappingRemotePersonObject>();

            List<System.Xml.XmlNodeList> nodesList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            if (nodesList == null)
            {
                // Logged only at verbose level, so callers see a failed fetch just as an empty
                // list.
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (System.Xml.XmlNodeList nodes in nodesList)
                {
                    // Each node list becomes one record, in the order the reply holds them.
                    list.Add(new MappingRemotePersonObject(nodes));
                }
            }

            return list;
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iDoAsync">I do async.</param>
        static public List<MappingRemotePersonObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iFilter">I filter.</param>
        static public List<MappingRemotePersonObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iAttributes">I attributes.</param>
        static public List<MappingRemotePersonObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Gets the bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        static public List<MappingRemotePersonObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Gets the base bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iAttributes">I attributes.</param>
        /// <param name="iFilter">I filter.</param>
        /// <param name="iDoAsync">I do async.</param>
        static public List<CommonServerWWNObject> GetBulkBase(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<CommonServerWWNObject> list = new List<CommonServerWWNObject>();

            List<System.Xml.XmlNodeList> nodesList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            if (nodesList == null)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (System.Xml.XmlNodeList nodes in nodesList)
                {
                    list.Add(new MappingRemotePersonObject(nodes));
                }
            }

            return list;
        }

        /// <summary>
        /// Gets the base bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iDoAsync">I do async.</param>
        static public List<CommonServerWWNObject> GetBulkBase(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulkBase(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Gets the base bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iFilter">I filter.</param>
        static public List<CommonServerWWNObject> GetBulkBase(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulkBase(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets the base bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        /// <param name="iAttributes">I attributes.</param>
        static public List<CommonServerWWNObject> GetBulkBase(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulkBase(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Gets the base bulk.
        /// </summary>
        /// <param name="iSystemCom">I system com.</param>
        static public List<CommonServerWWNObject> GetBulkBase(StorageCenter iSystemCom)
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
        /// <param name="server">The server.</param>
        /// <param name="wwn">The WWN.</param>
        /// <param name="portType">Type of the port.</param>
        /// <param name="notes">The notes.</param>
        /// <returns>MappingRemotePersonObject</returns>
        static public MappingRemotePersonObject Create(StorageCenter iSystemObj, uint server, string wwn, ProtocolTransportType portType, string notes)
        {
            Dictionary<string, string> createAttributes = new Dictionary<string, string>();
            // Numbers are sent as decimal text. For example, server 7 gives "7".
            createAttributes.Add(ATTRIBUTE_ServerID, System.Convert.ToString(server));
            createAttributes.Add(ATTRIBUTE_PortWWN, wwn);
            // The enum goes out as its integer value, so the array receives the number, not the
            // member name.
            createAttributes.Add(ATTRIBUTE_PortType, System.Convert.ToString((int)portType));


            // Notes are sent only when non-empty; null and "" both leave the attribute out.
            if (!string.IsNullOrEmpty(notes))
            {
                createAttributes.Add(ATTRIBUTE_Notes, notes);
            }

            XML.XMLResult xmlResult = NorvaNorFactory.CreateObject(iSystemObj, OBJECT_TYPE, OBJECT_SUBTYPE, createAttributes);
            MappingRemotePersonObject transport = null;
            if (xmlResult != null &&
                xmlResult.ErrorCode == StorageCenterAPI.XML.ErrorCode.NoError)
            {
                // Reads the new record from the reply's elements named by OBJECT_XML_KEY. Only the
                // first element is used.
                List<XmlNodeList> nodesList = xmlResult.GetChildNodes(OBJECT_XML_KEY);
                if (nodesList != null &&
                    nodesList.Count > 0)
                {
                    transport = new MappingRemotePersonObject(nodesList[0]);
                }
            }

            return transport;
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
        /// Gets the notes.
        /// </summary>
        /// <value>
        /// The notes.
        /// </value>
        public string Notes
        {
            get
            {
                // Reads the same attribute as the inherited Notes attribute name.
                return GetAttributeString(ATTRIBUTE_Notes);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Notes, value);
            }
        }
        /// <summary>
        /// Gets the name of the server.
        /// </summary>
        /// <value>
        /// The name of the server.
        /// </value>
        public string ServerName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ServerName);
            }
        }
        /// <summary>
        /// Gets the server visibility group.
        /// </summary>
        /// <value>
        /// The server visibility group.
        /// </value>
        public uint ServerVisibilityGroup
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ServerVisibilityGroup);
            }
            // Changes only the local value; nothing here sends it to the array.
            set
            {
                SetAttributeUInt(ATTRIBUTE_ServerVisibilityGroup, value);
            }
        }
        /// <summary>
        /// The primary path up count
        /// </summary>
        /// <value>
        /// The primary path up count.
        /// </value>
        public uint PrimaryPathUpCount
        {
            // The six path counts are read-only attributes reported by the array.
            get { return GetAttributeUInt(ATTRIBUTE_PrimaryPathUpCount); }
        }
        /// <summary>
        /// The primary path down count
        /// </summary>
        /// <value>
        /// The primary path down count.
        /// </value>
        public uint PrimaryPathDownCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_PrimaryPathDownCount); }
        }
        /// <summary>
        /// The primary path expected count
        /// </summary>
        /// <value>
        /// The primary path expected count.
        /// </value>
        public uint PrimaryPathExpectedCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_PrimaryPathExpectedCount); }
        }
        /// <summary>
        /// The reserved path up count
        /// </summary>
        /// <value>
        /// The reserved path up count.
        /// </value>
        public uint ReservedPathUpCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_ReservedPathUpCount); }
        }
        /// <summary>
        /// The reserved path down count
        /// </summary>
        /// <value>
        /// The reserved path down count.
        /// </value>
        public uint ReservedPathDownCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_ReservedPathDownCount); }
        }
        /// <summary>
        /// The reserved path expected count
        /// </summary>
        /// <value>
        /// The reserved path expected count.
        /// </value>
        public uint ReservedPathExpectedCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_ReservedPathExpectedCount); }
        }
    }
}

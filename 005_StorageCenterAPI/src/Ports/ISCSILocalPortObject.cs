using System;
using System.Collections.Generic;
using System.Linq;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// This class defines an iSCSI local port, aka a port that resides on a Storage Controller in the system
    /// </summary>
    public class ISCSILocalPortObject : GenericLocalPort
    {
        #region Static Values

        /// <summary>
        /// String defining the type of object in this class ("ISCSITRANSLOCAL")
        /// </summary>
        protected static readonly string OBJECT_TYPE = "ISCSITRANSLOCAL";

        /// <summary>
        /// The string used to define the subtype of this object
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = null;

        /// <summary>
        /// Constant string defining the XML key for this object in the returned documents from a ScWebClient call
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "ISCSITransLocal";

        #region Attribute constants

        /// <summary>
        /// Attribute name for the LLDeviceId attribute of this object
        /// </summary>
        public static readonly string ATTRIBUTE_LLDeviceId = "LLDeviceId";

        /// <summary>
        /// Attribute name for the SymNodeName of this object
        /// </summary>
        public static readonly string ATTRIBUTE_SymNodeName = "SymNodeName";

        /// <summary>
        /// Attribute name for the SymPortName of this object
        /// </summary>
        public static readonly string ATTRIBUTE_SymPortName = "SymPortName";

        /// <summary>
        /// Attribute name for the IpAddress of this object
        /// </summary>
        public static readonly string ATTRIBUTE_IpAddress = "IpAddr";

        /// <summary>
        /// Attribute name for the iSCSIName of this object
        /// </summary>
        public static readonly string ATTRIBUTE_iSCSIName = "iSCSIName";

        /// <summary>
        /// Attribute name for the TcpPort of this object
        /// </summary>
        public static readonly string ATTRIBUTE_TcpPort = "TcpPort";

        #endregion
        #endregion

        /// <summary>
        /// Method to get the local object type name for this object
        /// </summary>
        /// <returns>The type name for this class</returns>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// Method to retrieve the object subtype specified by the inherited class
        /// </summary>
        /// <returns>String containing the object subtype, or null if there is no subtype</returns>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Method to get a list of key attribute names.  These key values are sent in the invoke call to
        /// identify the particular object to GET/DELETE or other instance-specific call.  Use the constant
        /// tags defined for the keys.
        /// </summary>
        /// <returns></returns>
        protected override List<string> GetKeyAttributes()
        {
            // ContI and DevI together identify one local port, so every instance-specific call
            // sends both; dropping either would leave the request matching more than one port.
            return new List<String> { ATTRIBUTE_ContI, ATTRIBUTE_DevI };
        }

        /// <summary>
        /// Private constructor used by the static object generating methods (Get() and GetBulk())
        /// </summary>
        /// <param name="iNodes">The XmlNodeList containing all attributes returned from an invoke call</param>
        private ISCSILocalPortObject(System.Xml.XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Static method to request an instance of a specific object.  To ensure correct binding to the object
        /// instance, use the constant strings defined for attribute names.  Combining these together will
        /// result in a minimal request being sent to the array.
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iControllerIndex">The controller ID (index) that contains the port</param>
        /// <param name="iDeviceIndex">The internal ID (index) of the port</param>
        /// <param name="attributes">An array of attributes to return.  If no attributes are specified, all will be returned</param>
        /// <returns>A ISCSILocalPortObject object containing the values requested from the array</returns>
        public static ISCSILocalPortObject Get(StorageCenter iSystemCom, uint iControllerIndex, int iDeviceIndex, params string[] attributes)
        {
            // The dictionary holds exactly the two key attributes named by GetKeyAttributes, so
            // the lookup binds to a single port; adding a duplicate key here would throw from
            // Dictionary.Add.
            Dictionary<string, string> id = new Dictionary<string, string>(2);
            id.Add(ATTRIBUTE_ContI, iControllerIndex.ToString());
            // iDeviceIndex is signed here, so a negative index is converted to text with its minus
            // sign and sent to the array unchanged.
            id.Add(ATTRIBUTE_DevI, Convert.ToString(iDeviceIndex));

            // An empty attributes array asks for every attribute; naming only the attributes
            // needed keeps the request small.
            return GetInternal<ISCSILocalPortObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
                id, attributes);
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSI local port objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iAttributes">attributes to return in the instances of the objects, 
        /// or null for all attributes</param>
        /// <param name="iFilter">A collection of filter keys and values to use to restrict the set of matched instances,
        /// or null for all instances</param>
        /// <param name="iDoAsync">boolean indicating if parallel calls to the array should be performed. Setting this
        /// value to true can increase performance when querying many controllers, but may cause issues if the
        /// array cannot handle multiple simultaneous connections</param>
        /// <returns>List of ISCSILocalPortObject objects containing the values requested from the array</returns>
        public static List<ISCSILocalPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, 
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<ISCSILocalPortObject> device_list = new List<ISCSILocalPortObject>();

            // Each XmlNodeList in the result holds the attributes of one port instance, so the
            // output list has one object per returned node list.
            List<System.Xml.XmlNodeList> object_nodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, 
                iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // This loop assumes GetBulkInternal never returns null; a null result would throw
            // here, unlike the null check in PortGroupEntryObject.GetBulk.
            foreach(System.Xml.XmlNodeList nodes in object_nodes)
            {
                device_list.Add(new ISCSILocalPortObject(nodes));
            }

            return device_list;
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSI local port objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iDoAsync">boolean indicating if parallel calls to the array should be performed. Setting this
        /// value to true can increase performance when querying many controllers, but may cause issues if the
        /// array cannot handle multiple simultaneous connections</param>
        /// <returns>List of ISCSILocalPortObject objects containing the values requested from the array</returns>
        public static List<ISCSILocalPortObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Null attributes and null filter mean all attributes of all local iSCSI ports.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSI local port objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iFilter">A collection of filter keys and values to use to restrict the set of matched instances,
        /// or null for all instances</param>
        /// <returns>List of ISCSILocalPortObject objects containing the values requested from the array</returns>
        public static List<ISCSILocalPortObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // Filtered queries through this overload always run sequentially, since iDoAsync is
            // fixed to false.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSI local port objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iAttributes">attributes to return in the instances of the objects, 
        /// or null for all attributes</param>
        /// <returns>List of ISCSILocalPortObject objects containing the values requested from the array</returns>
        public static List<ISCSILocalPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSI local port objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <returns>List of ISCSILocalPortObject objects containing the values requested from the array</returns>
        public static List<ISCSILocalPortObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Method to retrieve the RM Local Port object associated with this object (for the same lower layer)
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <returns>An RMLocalPortObject object, or null if there was an error or no results returned from the
        /// request</returns>
        public RMLocalPortObject GetRMLocalPort(StorageCenter iSystemCom)
        {
            // Only one entry is added, so the capacity of 3 is never filled.
            Dictionary<string, string> id = new Dictionary<string, string>(3);
            // The RM port is matched by name, so the lookup compares against the upper-cased
            // PortName; a null PortName would throw from ToUpper before any request is sent.
            id.Add(RMLocalPortObject.ATTRIBUTE_NameStr, Convert.ToString(PortName.ToUpper()));

            RMLocalPortObject rm_local_port = null;

            // A name filter can match several RM ports; only the first match is used and any
            // others are ignored.
            List<RMLocalPortObject> rm_list_local_port = RMLocalPortObject.GetBulk(iSystemCom, id);
            // Both a null list and an empty list give a null return, so callers cannot tell a
            // failed request from no match.
            if (rm_list_local_port != null && rm_list_local_port.Count > 0)
            {
                rm_local_port = rm_list_local_port[0];
            }

            return rm_local_port;
        }


        #region Properties

        /// <summary>
        /// Property to return the LowerLayerDeviceID value from the system
        /// </summary>
        public uint LowerLayerDeviceID
        {
            get
            {
                // The lower layer ID is read as unsigned, so the array's value is expected to be
                // non-negative.
                return GetAttributeUInt(ATTRIBUTE_LLDeviceId);
            }
        }

        /// <summary>
        /// Property to return the Symbolic node name from the system
        /// </summary>
        public override string SymbolicNodeName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_SymNodeName);
            }
        }

        /// <summary>
        /// Property to return the Symbolic port name from the system
        /// </summary>
        public override string SymbolicPortName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_SymPortName);
            }
        }

        /// <summary>
        /// Property to return the IP Address value from the system
        /// </summary>
        public string IPAddress
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_IpAddress);
            }
        }

        /// <summary>
        /// Property to return the iSCSI name from the system
        /// </summary>
        public string iSCSIName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_iSCSIName);
            }
        }

        /// <summary>
        /// Property to return the TCP Port value from the system
        /// </summary>
        public int TcpPort
        {
            get
            {
                // The TCP port is read as a signed int even though valid port numbers fit in 0 to
                // 65535.
                return GetAttributeInt(ATTRIBUTE_TcpPort);
            }
        }

        #endregion
    }
}

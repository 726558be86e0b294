using System;
using System.Collections.Generic;
using System.Linq;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// This class defines an iSCSI remote device, aka an ISCSI Target
    /// </summary>
    public class ISCSIRemoteDeviceObject : GenericRemoteDeviceObject
    {
        #region Static Values

        /// <summary>
        /// String defining the type of object in this class
        /// </summary>
        protected static readonly string OBJECT_TYPE = "ISCSITRANSREMOTE";

        /// <summary>
        /// The string used to define the subtype of this object
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = null;

        /// <summary>
        /// Constant string defining the XML key in the returned documents from a ScWebClient call
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "ISCSITransRemote";

        #region Attribute constants

        

        /// <summary>
        /// Attribute name for the IpAddr of this object
        /// </summary>
        public static readonly string ATTRIBUTE_IpAddr = "IpAddr";

        /// <summary>
        /// Attribute name for the SymNodeName of this object
        /// </summary>
        public static readonly string ATTRIBUTE_SymNodeName = "SymNodeName";

        /// <summary>
        /// Attribute name for the SymPortName of this object
        /// </summary>
        public static readonly string ATTRIBUTE_SymPortName = "SymPortName";

        /// <summary>
        /// Attribute name for the iSCSIName of this object
        /// </summary>
        public static readonly string ATTRIBUTE_iSCSIName = "iSCSIName";

        /// <summary>
        /// Attribute name for the SessionType of this object
        /// </summary>
        public static readonly string ATTRIBUTE_SessionType = "SessionType";

        /// <summary>
        /// Attribute name for the MapType of this object
        /// </summary>
        public static readonly string ATTRIBUTE_MapType = "MapType";

        /// <summary>
        /// Attribute name for the Tsih of this object
        /// </summary>
        public static readonly string ATTRIBUTE_Tsih = "Tsih";

        /// <summary>
        /// Attribute name for the Isid of this object
        /// </summary>
        public static readonly string ATTRIBUTE_Isid = "Isid";

        /// <summary>
        /// Attribute name for the ExpCmdSN of this object
        /// </summary>
        public static readonly string ATTRIBUTE_ExpCmdSN = "ExpCmdSN";

        /// <summary>
        /// Attribute name for the CmdSN of this object
        /// </summary>
        public static readonly string ATTRIBUTE_CmdSN = "CmdSN";

        /// <summary>
        /// Attribute name for the MaxCmdSN of this object
        /// </summary>
        public static readonly string ATTRIBUTE_MaxCmdSN = "MaxCmdSN";

        /// <summary>
        /// Attribute name for the ITT of this object
        /// </summary>
        public static readonly string ATTRIBUTE_ITT = "ITT";

        /// <summary>
        /// Attribute name for the TTT of this object
        /// </summary>
        public static readonly string ATTRIBUTE_TTT = "TTT";

        /// <summary>
        /// Attribute name for the InactiveTimer of this object
        /// </summary>
        public static readonly string ATTRIBUTE_InactiveTimer = "InactiveTimer";

        /// <summary>
        /// Attribute name for the DeletionTimer of this object
        /// </summary>
        public static readonly string ATTRIBUTE_DeletionTimer = "DeletionTimer";

        /// <summary>
        /// Attribute name for the IorpReqCount of this object
        /// </summary>
        public static readonly string ATTRIBUTE_IorpReqCount = "IorpReqCount";

        /// <summary>
        /// Attribute name for the IorpRspCount of this object
        /// </summary>
        public static readonly string ATTRIBUTE_IorpRspCount = "IorpRspCount";

        /// <summary>
        /// Attribute name for the DiscSessCmpCnt of this object
        /// </summary>
        public static readonly string ATTRIBUTE_DiscSessCmpCnt = "DiscSessCmpCnt";

        /// <summary>
        /// Attribute name for the UlpExceedCmdSN of this object
        /// </summary>
        public static readonly string ATTRIBUTE_UlpExceedCmdSN = "UlpExceedCmdSN";

        /// <summary>
        /// Attribute name for the UnsolNopExceedCmdSN of this object
        /// </summary>
        public static readonly string ATTRIBUTE_UnsolNopExceedCmdSN = "UnsolNopExceedCmdSN";

        /// <summary>
        /// Attribute name for the PendQueueCnt of this object
        /// </summary>
        public static readonly string ATTRIBUTE_PendQueueCnt = "PendQueueCnt";

        /// <summary>
        /// Attribute name for the PendQueDeQueCnt of this object
        /// </summary>
        public static readonly string ATTRIBUTE_PendQueDeQueCnt = "PendQueDeQueCnt";

        /// <summary>
        /// Attribute name for the UpCounter of this object
        /// </summary>
        public static readonly string ATTRIBUTE_UpCounter = "UpCounter";

        /// <summary>
        /// Attribute name for the DownCounter of this object
        /// </summary>
        public static readonly string ATTRIBUTE_DownCounter = "DownCounter";

        /// <summary>
        /// Attribute name for the MaxConnections of this object
        /// </summary>
        public static readonly string ATTRIBUTE_MaxConnections = "MaxConnections";

        /// <summary>
        /// Attribute name for the CurConnCount of this object
        /// </summary>
        public static readonly string ATTRIBUTE_CurConnCount = "CurConnCount";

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
            // ContI and DevI together identify one remote device, matching the two keys that Get
            // sends.
            return new List<String> { ATTRIBUTE_ContI, ATTRIBUTE_DevI };
        }

        /// <summary>
        /// Private constructor used by the static object generating methods (Get() and GetBulk())
        /// </summary>
        /// <param name="iNodes">The XmlNodeList containing all attributes returned from an invoke call</param>
        private ISCSIRemoteDeviceObject(System.Xml.XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>
        /// Static method to request an instance of a specific object.  To ensure correct binding to the object
        /// instance, use the constant strings defined for attribute names.  Combining these together will
        /// result in a minimal request being sent to the array.
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iControllerIndex">The controller ID (index) that contains the device</param>
        /// <param name="iDeviceIndex">The internal ID (index) of the device</param>
        /// <param name="attributes">An array of attributes to return.  If no attributes are specified, all will be returned</param>
        /// <returns>A ISCSIRemoteDeviceObject object containing the values requested from the array</returns>
        public static ISCSIRemoteDeviceObject Get(StorageCenter iSystemCom, uint iControllerIndex, uint iDeviceIndex, params string[] attributes)
        {
            Dictionary<string, string> id = new Dictionary<string, string>(2);
            // Both indexes are unsigned here, unlike the local port Get, which takes a signed
            // device index.
            id.Add(ATTRIBUTE_ContI, iControllerIndex.ToString());
            id.Add(ATTRIBUTE_DevI, Convert.ToString(iDeviceIndex));

            // An empty attributes array asks for every attribute of the device.
            return GetInternal<ISCSIRemoteDeviceObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
                id, attributes);
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSI remote device objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iAttributes">attributes to return in the instances of the objects, 
        /// or null for all attributes</param>
        /// <param name="iFilter">A collection of filter keys and values to use to restrict the set of matched instances,
        /// or null for all instances</param>
        /// <param name="iDoAsync">boolean indicating if parallel calls to the array should be performed. Setting this
        /// value to true can increase performance when querying many controllers, but may cause issues if the
        /// array cannot handle multiple simultaneous connections</param>
        /// <returns>List of ISCSIRemoteDeviceObject objects containing the values requested from the array</returns>
        public static List<ISCSIRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, 
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<ISCSIRemoteDeviceObject> device_list = new List<ISCSIRemoteDeviceObject>();

            // Each returned XmlNodeList describes one remote device and becomes one object.
            List<System.Xml.XmlNodeList> object_nodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, 
                iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // This loop assumes GetBulkInternal returns a list rather than null; a null result
            // would throw here.
            foreach(System.Xml.XmlNodeList nodes in object_nodes)
            {
                device_list.Add(new ISCSIRemoteDeviceObject(nodes));
            }

            return device_list;
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSI remote device objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iDoAsync">boolean indicating if parallel calls to the array should be performed. Setting this
        /// value to true can increase performance when querying many controllers, but may cause issues if the
        /// array cannot handle multiple simultaneous connections</param>
        /// <returns>List of ISCSIRemoteDeviceObject objects containing the values requested from the array</returns>
        public static List<ISCSIRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Null attributes and null filter mean all attributes of all iSCSI remote devices.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSI remote device objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iFilter">A collection of filter keys and values to use to restrict the set of matched instances,
        /// or null for all instances</param>
        /// <returns>List of ISCSIRemoteDeviceObject objects containing the values requested from the array</returns>
        public static List<ISCSIRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // Filtered queries through this overload always run sequentially.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSI remote device objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iAttributes">attributes to return in the instances of the objects, 
        /// or null for all attributes</param>
        /// <returns>List of ISCSIRemoteDeviceObject objects containing the values requested from the array</returns>
        public static List<ISCSIRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSI remote device objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <returns>List of ISCSIRemoteDeviceObject objects containing the values requested from the array</returns>
        public static List<ISCSIRemoteDeviceObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #region Properties

        /// <summary>
        /// Property to return the IPAddress value from the system
        /// </summary>
        public string IPAddress
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_IpAddr);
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
        /// Property to return the Session Type value from the system
        /// </summary>
        public uint SessionType
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SessionType);
            }
        }

        /// <summary>
        /// Property to return the Map Type value from the system
        /// </summary>
        public uint MapType
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_MapType);
            }
        }

        /// <summary>
        /// Property to return the Target Session ID value from the system
        /// </summary>
        public uint TgtSessIdHandle
        {
            get
            {
                // Tsih is read as unsigned; a missing or non-numeric value is handled however
                // GetAttributeUInt handles it.
                return GetAttributeUInt(ATTRIBUTE_Tsih);
            }
        }

        /// <summary>
        /// Property to return the ISID value from the system
        /// </summary>
        public string Isid
        {
            get
            {
                // The ISID is kept as the raw string the array returns, without parsing it into a
                // number.
                return GetAttributeString(ATTRIBUTE_Isid);
            }
        }

        #endregion

    }
}

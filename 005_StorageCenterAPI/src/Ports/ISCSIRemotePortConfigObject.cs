using System;
using System.Collections.Generic;
using System.Linq;

using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// This class defines a remote port configuration (used when the array is set to boot off a remote port)
    /// </summary>
    public class ISCSIRemotePortConfigObject : GalnorenObject
    {
        #region Static Values

        /// <summary>
        /// String defining the type of object in this class ("ISCSIREMOTEPORTCONFIG")
        /// </summary>
        protected static readonly string OBJECT_TYPE = "ISCSIREMOTEPORTCONFIG";

        /// <summary>
        /// The string used to define the subtype of this object
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = null;

        /// <summary>
        /// Constant string defining the XML key for this object in the returned documents from a ScWebClient call
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "iScsiRemotePortConfig";

        #region Attribute constants

        /// <summary>
        /// Attribute name for the BootIndex of this object
        /// </summary>
        public static readonly string ATTRIBUTE_BootIndex = "BootIndex";

        /// <summary>
        /// Attribute name for the RIndex of this object
        /// </summary>
        public static readonly string ATTRIBUTE_RIndex = "RIndex";

        /// <summary>
        /// Attribute name for the DestIPAddr of this object
        /// </summary>
        public static readonly string ATTRIBUTE_DestIPAddr = "DestIPAddr";

        /// <summary>
        /// Attribute name for the DestRole of this object
        /// </summary>
        public static readonly string ATTRIBUTE_DestRole = "DestRole";

        /// <summary>
        /// Attribute name for the RxWinSize of this object
        /// </summary>
        public static readonly string ATTRIBUTE_RxWinSize = "RxWinSize";

        /// <summary>
        /// Attribute name for the KeepAliveTimeout of this object
        /// </summary>
        public static readonly string ATTRIBUTE_KeepAliveTimeout = "KeepAliveTimeout";

        /// <summary>
        /// Attribute name for the MaxBurstSize of this object
        /// </summary>
        public static readonly string ATTRIBUTE_MaxBurstSize = "MaxBurstSize";

        /// <summary>
        /// Attribute name for the ExThrottle of this object
        /// </summary>
        public static readonly string ATTRIBUTE_ExThrottle = "ExThrottle";

        /// <summary>
        /// Attribute name for the CmdDataTO of this object
        /// </summary>
        public static readonly string ATTRIBUTE_CmdDataTO = "CmdDataTO";

        /// <summary>
        /// Attribute name for the TimeStampEn of this object
        /// </summary>
        public static readonly string ATTRIBUTE_TimeStampEn = "TimeStampEn";

        /// <summary>
        /// Attribute name for the NagleDis of this object
        /// </summary>
        public static readonly string ATTRIBUTE_NagleDis = "NagleDis";

        /// <summary>
        /// Attribute name for the TcpTimeScale of this object
        /// </summary>
        public static readonly string ATTRIBUTE_TcpTimeScale = "TcpTimeScale";

        /// <summary>
        /// Attribute name for the iSCSIFlags of this object
        /// </summary>
        public static readonly string ATTRIBUTE_iSCSIFlags = "iSCSIFlags";

        /// <summary>
        /// Attribute name for the PortNum of this object
        /// </summary>
        public static readonly string ATTRIBUTE_PortNum = "PortNum";

        /// <summary>
        /// Attribute name for the IscsiName of this object
        /// </summary>
        public static readonly string ATTRIBUTE_IscsiName = "IscsiName";

        /// <summary>
        /// Attribute name for the PeerCHAPName of this object
        /// </summary>
        public static readonly string ATTRIBUTE_PeerCHAPName = "PeerCHAPName";

        /// <summary>
        /// Attribute name for the PeerCHAPSecret of this object
        /// </summary>
        public static readonly string ATTRIBUTE_PeerCHAPSecret = "PeerCHAPSecret";

        /// <summary>
        /// Attribute name for the LocalCHAPSecret of this object
        /// </summary>
        public static readonly string ATTRIBUTE_LocalCHAPSecret = "LocalCHAPSecret";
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
            // BootIndex and RIndex together identify a remote port config, so both must be sent
            // for Get and for delete.
            return new List<String> { ATTRIBUTE_BootIndex, ATTRIBUTE_RIndex };
        }

        /// <summary>
        /// Private constructor used by the static object generating methods (Get() and GetBulk())
        /// </summary>
        /// <param name="iNodes">The XmlNodeList containing all attributes returned from an invoke call</param>
        private ISCSIRemotePortConfigObject(System.Xml.XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Static method to request an instance of a specific object.  To ensure correct binding to the object
        /// instance, use the constant strings defined for attribute names.  Combining these together will
        /// result in a minimal request being sent to the array.
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iBootIndex">The BootIndex for this object</param>
        /// <param name="iRIndex">The RIndex for this object</param>
        /// <param name="attributes">An array of attributes to return.  If no attributes are specified, all will be returned</param>
        /// <returns>A ISCSIRemotePortConfigObject object containing the values requested from the array</returns>
        public static ISCSIRemotePortConfigObject Get(StorageCenter iSystemCom, uint iBootIndex, int iRIndex, params string[] attributes)
        {
            Dictionary<string, string> id = new Dictionary<string, string>(2);
            // BootIndex is unsigned while RIndex is signed; both are sent as decimal text.
            id.Add(ATTRIBUTE_BootIndex, Convert.ToString(iBootIndex));
            id.Add(ATTRIBUTE_RIndex, Convert.ToString(iRIndex));

            return GetInternal<ISCSIRemotePortConfigObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, 
                OBJECT_XML_KEY, id, attributes);
        }

        /// <summary>
        /// Static method to get multiple instances of boot remote port config objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iAttributes">attributes to return in the instances of the objects, 
        /// or null for all attributes</param>
        /// <param name="iFilter">A collection of filter keys and values to use to restrict the set of matched instances,
        /// or null for all instances</param>
        /// <param name="iDoAsync">boolean indicating if parallel calls to the array should be performed. Setting this
        /// value to true can increase performance when querying many controllers, but may cause issues if the
        /// array cannot handle multiple simultaneous connections</param>
        /// <returns>List of ISCSIRemotePortConfigObject objects containing the values requested from the array</returns>
        public static List<ISCSIRemotePortConfigObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, 
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<ISCSIRemotePortConfigObject> remote_port_list = new List<ISCSIRemotePortConfigObject>();

            // The array returns one XmlNodeList per config instance, and each one becomes one
            // object.
            List<System.Xml.XmlNodeList> object_nodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, 
                iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // This loop assumes GetBulkInternal returns a list rather than null.
            foreach(System.Xml.XmlNodeList nodes in object_nodes)
            {
                remote_port_list.Add(new ISCSIRemotePortConfigObject(nodes));
            }

            return remote_port_list;
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSIRemotePortConfigObject objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iDoAsync">boolean indicating if parallel calls to the array should be performed. Setting this
        /// value to true can increase performance when querying many controllers, but may cause issues if the
        /// array cannot handle multiple simultaneous connections</param>
        /// <returns>List of iSCSIRemotePortConfigObject objects containing the values requested from the array</returns>
        public static List<ISCSIRemotePortConfigObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSIRemotePortConfigObject objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iFilter">A collection of filter keys and values to use to restrict the set of matched instances,
        /// or null for all instances</param>
        /// <returns>List of iSCSIRemotePortConfigObject objects containing the values requested from the array</returns>
        public static List<ISCSIRemotePortConfigObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSIRemotePortConfigObject objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iAttributes">attributes to return in the instances of the objects, 
        /// or null for all attributes</param>
        /// <returns>List of iSCSIRemotePortConfigObject objects containing the values requested from the array</returns>
        public static List<ISCSIRemotePortConfigObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Static method to get multiple instances of iSCSIRemotePortConfigObject objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <returns>List of iSCSIRemotePortConfigObject objects containing the values requested from the array</returns>
        public static List<ISCSIRemotePortConfigObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Static method to create a new iSCSIRemotePortConfigObject object on the system.
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient instance to use when communicating with the system</param>
        /// <param name="iBootIndex">The Boot Index value to use for this object</param>
        /// <param name="iDestIPAddress">The destination IP Address value to use for this object</param>
        /// <param name="iDestRole">The destination PortRole value to use for this object</param>
        /// <returns>An iSCSIRemotePortConfigObject object representing the newly created instance</returns>
        public static ISCSIRemotePortConfigObject Create(StorageCenter iSystemCom, uint iBootIndex, string iDestIPAddress, PortRole iDestRole)
        {
            // A new config is created from only its boot index, destination address and
            // destination role; the remaining settings can be changed through the properties
            // afterwards.
            Dictionary<string, string> new_values = new Dictionary<string, string>(3);
            new_values.Add(ATTRIBUTE_BootIndex, Convert.ToString(iBootIndex));
            new_values.Add(ATTRIBUTE_DestIPAddr, iDestIPAddress);
            // The role is sent as its integer enum value, for example a PortRole with value 2 is
            // sent as "2", matching how the DestinationRole getter casts the int it reads back.
            new_values.Add(ATTRIBUTE_DestRole, Convert.ToString((int)iDestRole));

            // The creation reply is expected to contain the new instance under OBJECT_XML_KEY, so
            // the object is built from that reply without making a second Get call.
            XMLResult xres = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, new_values);
            ISCSIRemotePortConfigObject remote_object = null;

            // A null result, an error code, or a reply with no matching node all give a null
            // return, so callers must check for null.
            if(xres != null && xres.ErrorCode == ErrorCode.NoError)
            {
                List<System.Xml.XmlNodeList> obj_nodes = xres.GetChildNodes(OBJECT_XML_KEY);

                if(obj_nodes != null && obj_nodes.Count > 0)
                {
                    // Only the first returned node list is used; if the reply holds several, the
                    // rest are ignored.
                    remote_object = new ISCSIRemotePortConfigObject(obj_nodes[0]);
                }
            }

            return remote_object;
        }

        /// <summary>
        /// Method to delete this object instance from the system
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient instance to use to communicate with the array</param>
        /// <returns>A boolean indicating if the deletion was successful (true) or not (false);</returns>
        public bool DeleteObject(StorageCenter iSystemCom)
        {
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// Method to delete ALL iSCSI Remote Port Config objects from a system.  This method performs GetBulk to find
        /// all the objects and then delete them (or a modified version of that).
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient instance to use when communicating with the system</param>
        /// <returns>Boolean indicating if ALL remote port configs were deleted successfully</returns>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            bool delete_success = true;

            // The no-argument GetBulk fetches all configs sequentially, so the deletes below run
            // one at a time.
            List<ISCSIRemotePortConfigObject> remote_list = GetBulk(iSystemCom);

            // Reaching this check requires GetBulk to return null, but that GetBulk builds a new
            // list and returns it, so a failed fetch appears as an empty list and this method
            // returns true.
            if(remote_list == null)
            {
                Logger.WriteError("Error getting iSCSIRemotePortConfig objects from system");
                return false;
            }

            foreach(ISCSIRemotePortConfigObject remote_port in remote_list)
            {
                // Using &= rather than stopping early means every config is still tried after one
                // delete fails, and the result is false if any single delete failed.
                delete_success &= remote_port.DeleteObject(iSystemCom);
            }

            // An empty system gives true, since there was nothing left to delete.
            return delete_success;
        }

        #region Properties
        /// <summary>
        /// Property to return the BootIndex value from the system
        /// </summary>
        public uint BootIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_BootIndex);
            }
        }

        /// <summary>
        /// Property to gets or sets the Command Data Timeout from the system
        /// </summary>
        public int CommandDataTimeout
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_CmdDataTO);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_CmdDataTO, value);
            }
        }

        /// <summary>
        /// Property to get or set the Destination IPAddress value from the system
        /// </summary>
        public string DestinationIPAddress
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_DestIPAddr);
            }

            set
            {
                SetAttributeString(ATTRIBUTE_DestIPAddr, value);
            }
        }

        /// <summary>
        /// Property to get or set the Destination Role value from the system
        /// </summary>
        public PortRole DestinationRole
        {
            get
            {
                // The stored integer is cast straight to PortRole, so a value with no matching
                // enum member comes back as an unnamed PortRole value rather than failing.
                return (PortRole)GetAttributeInt(ATTRIBUTE_DestRole);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_DestRole, (int)value);
            }
        }

        /// <summary>
        /// Property to get or set the Execution Throttle value from the system
        /// </summary>
        public int ExecutionThrottle
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_ExThrottle);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_ExThrottle, value);
            }
        }
        
        /// <summary>
        /// Property to get or set the iSCSIFlags value from the system
        /// </summary>
        public iSCSIFlags iSCSIFlags
        {
            get
            {
                // The result starts at Unknown and every matched flag is OR-ed into it, so Unknown
                // is part of any value returned.
                iSCSIFlags temp_flag = iSCSIFlags.Unknown;
                // The array reports the flags as text containing flag names, not as a number; a
                // null string would make Contains throw below.
                string init_flags = GetAttributeString(ATTRIBUTE_iSCSIFlags);

                // A value stored by the setter below is numeric text, so it is read back as a number.
                int numeric_flags;
                if(int.TryParse(init_flags, out numeric_flags))
                {
                    return temp_flag | (iSCSIFlags)numeric_flags;
                }
            
                foreach(object one_iscsi_enum in Enum.GetValues(typeof(iSCSIFlags)))
                {
                    // This is a substring test, so any flag whose name appears inside another
                    // flag's name is also counted as set; for example "Ab" is matched by "AbC".
                    if(init_flags.Contains(Enum.GetName(typeof(iSCSIFlags), one_iscsi_enum)))
                    {
                        temp_flag |= (iSCSIFlags)one_iscsi_enum;
                    }
                }

                return temp_flag;
            }

            set
            {
                // The setter writes the numeric value, which the getter reads back as a number.
                SetAttributeInt(ATTRIBUTE_iSCSIFlags, (int)value);
            }
        }

        /// <summary>
        /// Property to return the iSCSI name value from the system
        /// </summary>
        public string iSCSIName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_IscsiName);
            }

            set
            {
                SetAttributeString(ATTRIBUTE_IscsiName, value);
            }
        }

        /// <summary>
        /// Property to get or set the KeepAlive Timeout value from the system
        /// </summary>
        public int KeepAliveTimeout
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_KeepAliveTimeout);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_KeepAliveTimeout, value);
            }
        }

        /// <summary>
        /// Property to get or set the Local CHAP Secret value from the system
        /// </summary>
        public string LocalCHAPSecret
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_LocalCHAPSecret);
            }

            set
            {
                SetAttributeString(ATTRIBUTE_LocalCHAPSecret, value);
            }
        }

        /// <summary>
        /// Property to get or set the Max Burst Size value from the system
        /// </summary>
        public int MaxBurstSize
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_MaxBurstSize);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_MaxBurstSize, value);
            }
        }

        /// <summary>
        /// Property to return the Nagle Discipline value from the system
        /// </summary>
        public bool NagleDiscipline
        {
            get
            {
                // A stored 1 reads as true and 0 as false, and the last argument of false is used
                // for any other value.
                return GetAttributeBool(ATTRIBUTE_NagleDis, 1, 0, false);
            }
        }

        /// <summary>
        /// Property to get or set the PeerCHAPName value from the system
        /// </summary>
        public string PeerCHAPName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_PeerCHAPName);
            }

            set
            {
                SetAttributeString(ATTRIBUTE_PeerCHAPName, value);
            }
        }

        /// <summary>
        /// Property to get or set the Peer CHAP secret from the system
        /// </summary>
        public string PeerCHAPSecret
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_PeerCHAPSecret);
            }

            set
            {
                SetAttributeString(ATTRIBUTE_PeerCHAPSecret, value);
            }
        }

        /// <summary>
        /// Property to get or set the Port Number value from the system
        /// </summary>
        public int PortNumber
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_PortNum);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_PortNum, value);
            }
        }

        /// <summary>
        /// Property to return the RIndex value from the system
        /// </summary>
        public uint RIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_RIndex);
            }
        }

        /// <summary>
        /// Property to get or set the Receive Window Size value from the system
        /// </summary>
        public int ReceiveWindowSize
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_RxWinSize);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_RxWinSize, value);
            }
        }

        /// <summary>
        /// Property to get or set the TCP Timescale value from the system
        /// </summary>
        public uint TCPTimeScale
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_TcpTimeScale);
            }

            set
            {
                SetAttributeUInt(ATTRIBUTE_TcpTimeScale, value);
            }
        }

        /// <summary>
        /// Property to return the TimestampEnabled value from the system
        /// </summary>
        public bool TimestampEnabled
        {
            get
            {
                // Decoded the same way as NagleDiscipline: 1 means true, 0 means false, and
                // anything else falls back to false.
                return GetAttributeBool(ATTRIBUTE_TimeStampEn, 1, 0, false);
            }
        }

        #endregion


    }
}

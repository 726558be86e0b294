/*
 * Get and GetBulk fetch records through the base class using type RMLOCALPORT and XML key
 * RMLocalPort, producing one object per XmlNodeList. Most properties map an attribute onto a uint,
 * bool, string or port enum through the inherited helpers. A second group of members holds plain
 * in-memory values that callers fill in after fetching: the three counts, LocalPortID and the
 * remote port name list. These are never read from or written to any attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Ports;

namespace StorageCenterAPI.ResourceManager
{
    /// <summary>
    /// Wraps one local port record of a controller; values are read and written through the
    /// attribute helpers inherited from GalnorenObject.
    /// </summary>
    public class RMLocalPortObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "RMLOCALPORT";
        /// <summary>
        /// Has no initializer, so it stays null. GetObjectSubtype returns null, and Get and GetBulk
        /// pass null as the subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "RMLocalPort";

        #region Attribute Names

        public static readonly string ATTRIBUTE_BootIndex = "BootIndex";
        public static readonly string ATTRIBUTE_Controller = "Controller";
        public static readonly string ATTRIBUTE_DevType = "DevType";
        public static readonly string ATTRIBUTE_DeviceState = "DeviceState";
        public static readonly string ATTRIBUTE_FaultDomain = "FaultDomain";
        public static readonly string ATTRIBUTE_Gateway = "Gateway";
        public static readonly string ATTRIBUTE_GroupId = "GroupId";
        public static readonly string ATTRIBUTE_IPAddress = "IPAddress";
        public static readonly string ATTRIBUTE_IPCEnable = "IPCEnable";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_NameStr = "NameStr";
        public static readonly string ATTRIBUTE_Network = "Network";
        public static readonly string ATTRIBUTE_PreviousBootIndex = "PreviousBootIndex";
        public static readonly string ATTRIBUTE_PreviousGroupId = "PreviousGroupId";
        public static readonly string ATTRIBUTE_PreviousUsage = "PreviousUsage";
        public static readonly string ATTRIBUTE_Role = "Role";
        public static readonly string ATTRIBUTE_Slot = "Slot";
        public static readonly string ATTRIBUTE_SlotPort = "SlotPort";
        public static readonly string ATTRIBUTE_SubnetMask = "SubnetMask";
        public static readonly string ATTRIBUTE_Usage = "Usage";
        public static readonly string ATTRIBUTE_UserLabel = "UserLabel";
        #endregion

        #region Method Names
        /// <summary>
        /// Method name kept as a public constant for callers; nothing in this class invokes it.
        /// </summary>
        public static readonly string METHOD_Move = "Move";
        #endregion

        #region Constructors

        private RMLocalPortObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }
        #endregion // Constructors

        #region Synchronous Object Construction - single
        /// <summary>
        /// Uses iIndex.ToString(), so 12 becomes the filter {Index: "12"}.
        /// </summary>
        public static RMLocalPortObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());
            return GalnorenObject.GetInternal<RMLocalPortObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        #endregion

        #region Synchronous Object Construction - bulk
        /// <summary>
        /// One object per node list, in the order returned. iDoSync is only passed through to
        /// GetBulkInternal.
        /// </summary>
        public static List<RMLocalPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            List<RMLocalPortObject> objItems = new List<RMLocalPortObject>();

            foreach (XmlNodeList nodeList in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync,
                                                    OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objItems.Add(new RMLocalPortObject(nodeList));
            }
            return objItems;
        }

        /// <summary>
        /// The shorter overloads supply null attributes or filter, and false for the flag unless
        /// given.
        /// </summary>
        public static List<RMLocalPortObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, iDoSync);
        }

        public static List<RMLocalPortObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, (string[])null, iFilter, false);
        }

        public static List<RMLocalPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, (Dictionary<string, string>)null, false);
        }

        public static List<RMLocalPortObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, false);
        }


        #endregion // Object Construction

        #region Count Properties
        /// <summary>
        /// Plain auto-properties that start at 0. Nothing in this class sets them from the fetched
        /// record.
        /// </summary>
        public int BothCount { get; set; }
        public int InitiatorCount { get; set; }
        public int TargetCount { get; set; }
        #endregion

        #region Synchronous Object Instantiation
        /// <summary>
        /// Appends without checking, so the same name can appear more than once.
        /// </summary>
        public void AddRemotePortName(string iRemotePort)
        {
            remotePortNames.Add(iRemotePort);
        }
        #endregion

        #region Get Methods
        /// <summary>
        /// Initialized per instance, so each port starts with its own empty list.
        /// </summary>
        private List<string> remotePortNames = new List<string>();

        /// <summary>
        /// Returns the live list, not a copy. Anything the caller adds or removes shows up in later
        /// calls and in the object itself.
        /// </summary>
        public List<string> GetRemotePorts()
        {
            return remotePortNames;
        }
        #endregion

        #region Get Properties

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the sole key attribute, matching the filter Get builds.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Index };
        }
        #endregion

        #region Attributes
        public uint BootIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_BootIndex);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_BootIndex, value);
            }
        }

        public uint Controller
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Controller);
            }
        }

        /// <summary>
        /// The enum is cast straight from the stored uint, so a number with no matching member
        /// still casts without error. The setter casts the enum back to uint before storing it.
        /// </summary>
        public LocalPortDeviceState DeviceState
        {
            get
            {
                return (LocalPortDeviceState)GetAttributeUInt(ATTRIBUTE_DeviceState);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_DeviceState, (uint)value);
            }
        }

        /// <summary>
        /// The attribute name is DevType, while the property is called DeviceType; the same cast
        /// rules as DeviceState apply.
        /// </summary>
        public LocalPortDeviceType DeviceType
        {
            get
            {
                return (LocalPortDeviceType)GetAttributeUInt(ATTRIBUTE_DevType);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_DevType, (uint)value);
            }
        }

        public uint FaultDomain
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_FaultDomain);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_FaultDomain, value);
            }
        }

        /// <summary>
        /// Gateway, IPAddress and SubnetMask are held as plain uint values; no conversion to dotted
        /// form is done here.
        /// </summary>
        public uint Gateway
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Gateway);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Gateway, value);
            }
        }

        public uint GroupID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_GroupId);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_GroupId, value);
            }
        }

        /// <summary>
        /// Read-only key attribute.
        /// </summary>
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        public uint IPAddress
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_IPAddress);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_IPAddress, value);
            }
        }

        /// <summary>
        /// The getter and setter both pass 1 and 0, so reads and writes use the same pair.
        /// </summary>
        public bool IPCEnable
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_IPCEnable, 1, 0);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_IPCEnable, value, 1, 0);
            }
        }

        /// <summary>
        /// Not backed by an attribute; it keeps whatever the caller assigns, 0 by default.
        /// </summary>
        public uint LocalPortID { get; set; }

        public string NameString
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_NameStr);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_NameStr, value);
            }
        }

        public LocalPortNetwork Network
        {
            get
            {
                return (LocalPortNetwork)GetAttributeUInt(ATTRIBUTE_Network);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Network, (uint)value);
            }
        }

        /// <summary>
        /// Passes 0 then 1, the reverse order from IPCEnable, so a stored value reads the opposite
        /// way round. Has no setter.
        /// </summary>
        public bool OperStatus
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_OperatingNormal, 0, 1);
            }
        }

        public uint PreviousBootIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_PreviousBootIndex);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PreviousBootIndex, value);
            }
        }

        public uint PreviousGroupID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_PreviousGroupId);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PreviousGroupId, value);
            }
        }

        /// <summary>
        /// PreviousUsage and Usage share the LocalPortUsage enum but are stored as separate
        /// attributes.
        /// </summary>
        public LocalPortUsage PreviousUsage
        {
            get
            {
                return (LocalPortUsage)GetAttributeUInt(ATTRIBUTE_PreviousUsage);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PreviousUsage, (uint)value);
            }
    }

    /// <summary>
    /// Cast to and from PortRole from the Ports namespace, with the same unchecked enum conversion.
    /// </summary>
    public PortRole Role
        {
            get
            {
                return (PortRole)GetAttributeUInt(ATTRIBUTE_Role);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Role, (uint)value);
            }
        }

        /// <summary>
        /// Slot and SlotPort are read-only here.
        /// </summary>
        public uint Slot
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Slot);
            }
        }

        public uint SlotPort
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SlotPort);
            }
        }

 public uint SubnetMask
    {
        get
        {
            return GetAttributeUInt(ATTRIBUTE_SubnetMask);
        }
        set
        {
            SetAttributeUInt(ATTRIBUTE_SubnetMask, value);
        }
    }

        /// <summary>
        /// Same unchecked uint-to-enum cast as PreviousUsage.
        /// </summary>
        public LocalPortUsage Usage
        {
            get
            {
                return (LocalPortUsage)GetAttributeUInt(ATTRIBUTE_Usage);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Usage, (uint)value);
            }
        }

        /// <summary>
        /// Free text read and written through the string helpers.
        /// </summary>
        public string UserLabel
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_UserLabel);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_UserLabel, value);
            }
        }
        #endregion // Attributes





    }
}

/*
 * Represents one local port record keyed by Index, with typed getters and setters over its stored
 * attributes plus a few values held only in memory: a list of remote-port WWNs, target, initiator
 * and both counts, an LPortID and an OperStatus that starts as Down. Get looks up one port by
 * Index, and each GetBulk overload reaches the four-argument form, which wraps each node list from
 * GetBulkInternal. GetBulkPrimary and GetBulkReserved are preset filters on usage and the FE
 * network. GetBulkSAS fetches all SAS ports, keeps the front-end ones and copies a non-zero name
 * onto each from another SAS port at the same controller, slot and slot port.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Ports
{
    public class RMLocalPortObject : GalnorenObject
    {
        /// <summary>
        /// OBJECT_SUBTYPE has no initializer, so it is null and is passed as null to every query
        /// this class makes.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "RMLOCALPORT";
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "RMLocalPort";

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
        public static readonly string ATTRIBUTE_ConnType = "ConnType";
        public static readonly string ATTRIBUTE_VirtualIndex = "VirtualIndex";
        public static readonly string ATTRIBUTE_PreviousNetwork = "PreviousNetwork";
        public static readonly string ATTRIBUTE_PreviousFaultDomain = "PreviousFaultDomain";
        public static readonly string ATTRIBUTE_TransportPurpose = "TransportPurpose";
        public static readonly string ATTRIBUTE_PreferredPortIndex = "PreferredPortIndex";
        public static readonly string ATTRIBUTE_PersonalityGroupId = "PersonalityGroupId";

        /// <summary>
        /// Seven attribute names: Index, NameStr, Controller, Network, Usage, DevType and
        /// BootIndex; no query in this class passes them itself.
        /// </summary>
        public static readonly string[] DEFAULT_ATTRIBUTES = new string[] { ATTRIBUTE_Index, ATTRIBUTE_NameStr,
                ATTRIBUTE_Controller, ATTRIBUTE_Network, ATTRIBUTE_Usage, ATTRIBUTE_DevType,
            ATTRIBUTE_BootIndex};

        public static readonly string METHOD_Move = "Move";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index alone identifies a port here, and Get filters on that same attribute.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {

            return new List<string>(1) { ATTRIBUTE_Index };
        }


        /// <summary>
        /// rPorts exists only in memory: it is filled through AddRPortWWN and is never read from or
        /// written to the stored attributes.
        /// </summary>
        List<string> rPorts = new List<string>();
        /// <summary>
        /// This field backs the OperStatus property of this class, which starts as Down until
        /// something assigns it.
        /// </summary>
        OperStatus operStatus = StorageCenterAPI.OperStatus.Down;

        /// <summary>
        /// Private, so instances come only from Get or GetBulk.
        /// </summary>
        private RMLocalPortObject(XmlNodeList iNodes)
            : base(iNodes)
        {

        }

        /// <summary>
        /// Looks up one port by Index; 5 becomes the filter {Index: "5"}, and attributes is passed
        /// through to GetInternal.
        /// </summary>
        public static RMLocalPortObject Get(StorageCenter iSystemCom, int iIndex, params string[] attributes)
        {
            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(1);
            attributeFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));
            return GetInternal<RMLocalPortObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, attributeFilter, attributes);
        }

        /// <summary>
        /// One object per XmlNodeList, in the order yielded; the result is an empty list, not null,
        /// when nothing is yielded.
        /// </summary>
        public static List<RMLocalPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<RMLocalPortObject> outList = new List<RMLocalPortObject>();

            foreach (XmlNodeList nodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                outList.Add(new RMLocalPortObject(nodes));
            }
            return outList;
        }


        /// <summary>
        /// Omitted arguments become a null attribute list, a null filter and false for async.
        /// </summary>
        public static List<RMLocalPortObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<RMLocalPortObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<RMLocalPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<RMLocalPortObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Usage and Network are matched as the decimal strings of their enum values, so this
        /// returns ports with Primary usage on the FE network; GetBulkReserved below is the same
        /// query with Reserved usage.
        /// </summary>
        public static List<RMLocalPortObject> GetBulkPrimary(StorageCenter iSystemCom)
        {
            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(2);
            attributeFilter.Add(ATTRIBUTE_Usage, Convert.ToString(((int)RMLocalPortUsage.Primary)));
            attributeFilter.Add(ATTRIBUTE_Network, Convert.ToString(((int)RMLocalPortNetwork.FE)));
            return RMLocalPortObject.GetBulk(iSystemCom, attributeFilter);
        }

        /// <summary>
        /// Only DevType is sent in the query; the FE network check is done in code below, because
        /// the name matching needs the full SAS list, back-end ports included.
        /// </summary>
        public static List<RMLocalPortObject> GetBulkSAS(StorageCenter iSystemCom)
        {
            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(2);
            attributeFilter.Add(ATTRIBUTE_DevType, Convert.ToString(((int)RMLocalPortDevType.SAS)));
            List<RMLocalPortObject> intermediateList = RMLocalPortObject.GetBulk(iSystemCom, attributeFilter);
            List<RMLocalPortObject> returnList = new List<RMLocalPortObject>();

            // A null query result gives an empty list, so this method does not return null.
            if (intermediateList == null) return returnList;

            foreach (RMLocalPortObject port in intermediateList)
            {
                if(port.Network == RMLocalPortNetwork.FE)
                {
                    returnList.Add(port);
                }
            }

            // Nested scan, one comparison for each FE port times each SAS port, and an FE port
            // also matches itself. For example, an FE port at controller 1, slot 2, slot port 0
            // whose name is all zeros and a back-end port at the same place with a non-zero name:
            // the FE port takes that name. When several matches have non-zero names, the last one
            // in list order wins.
            foreach (RMLocalPortObject feportResult in returnList)
            {
                foreach (RMLocalPortObject beportResult in intermediateList)
                {
                    if ((feportResult.Controller == beportResult.Controller) && 
                        (feportResult.Slot == beportResult.Slot) && 
                        (feportResult.SlotPort == beportResult.SlotPort))
                    {
                        // Names equal to the sixteen-zero string are never copied, so they cannot
                        // overwrite a non-zero name already on the FE port.
                        if (!beportResult.NameStr.Equals("0000000000000000"))
                        {
                            // The name is changed through the NameStr setter on the object being
                            // returned.
                            feportResult.NameStr = beportResult.NameStr;
                        }
                    }
                }
            }
            return returnList;
        }
        public static List<RMLocalPortObject> GetBulkReserved(StorageCenter iSystemCom)
        {
            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(2);
            attributeFilter.Add(ATTRIBUTE_Usage, Convert.ToString(((int)RMLocalPortUsage.Reserved)));
            attributeFilter.Add(ATTRIBUTE_Network, Convert.ToString(((int)RMLocalPortNetwork.FE)));
            return RMLocalPortObject.GetBulk(iSystemCom, attributeFilter);
        }

        /// <summary>
        /// This returns the field itself, not a copy, so a caller that adds to or clears the list
        /// changes this object's list.
        /// </summary>
        public List<String> GetRPortWWNs()
        {
            return rPorts;
        }

        /// <summary>
        /// Appends with no check for duplicates or null.
        /// </summary>
        public void AddRPortWWN(string iWWN)
        {
            rPorts.Add(iWWN);
        }

        /// <summary>
        /// These counters and LPortID are plain auto-properties: they start at 0, are never filled
        /// from the stored attributes, and must be set by outside code.
        /// </summary>
        public int NumberOfTargets     {get; set;}
        public int NumberOfInitiators {get; set; }
        public int NumberOfBoth {get; set; }
        public int LPortID {get; set; }
        /// <summary>
        /// Unlike GenericLocalPort.OperStatus, this property does not read an OperStatus attribute;
        /// it only gets and sets the in-memory field.
        /// </summary>
        public OperStatus OperStatus { get { return operStatus; } set { operStatus = value; } }


        //-----------------------------Start Getters/Setters-----------------------------------

        public int BootIndex
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_BootIndex);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_BootIndex, value);
            }
        }

        /// <summary>
        /// Controller is unsigned, while Slot and SlotPort are signed; GetBulkSAS compares all
        /// three to pair ports.
        /// </summary>
        public uint Controller
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Controller);
            }
        }

        public RMLocalPortDevType DevType
        {
            get
            {
                return (RMLocalPortDevType)GetAttributeInt(ATTRIBUTE_DevType);
            }
        }

        public RMLocalPortDeviceState DeviceState
        {
            get
            {
                return (RMLocalPortDeviceState)GetAttributeInt(ATTRIBUTE_DeviceState);
            }
        }

        public int FaultDomain
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_FaultDomain);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_FaultDomain, value);
            }
        }

        public string Gateway
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Gateway);
            }

            set
            {
                SetAttributeString(ATTRIBUTE_Gateway, value);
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

        public string IPAddress
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_IPAddress);
            }

            set
            {
                SetAttributeString(ATTRIBUTE_IPAddress, value);
            }
        }

        /// <summary>
        /// Stored as 1 for true and 0 for false in both directions, with false passed to the getter
        /// as its last argument.
        /// </summary>
        public bool IPCEnable
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_IPCEnable, 1, 0, false);
            }

            set
            {
                SetAttributeBool(ATTRIBUTE_IPCEnable, value, 1, 0);
            }
        }

        public int Index
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// GetBulkSAS writes through this setter when copying names.
        /// </summary>
        public string NameStr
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

        /// <summary>
        /// The setter stores the enum's integer value, the same representation GetBulkPrimary and
        /// GetBulkReserved use in their filters.
        /// </summary>
        public RMLocalPortNetwork Network
        {
            get
            {
                return (RMLocalPortNetwork)GetAttributeInt(ATTRIBUTE_Network);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_Network, (int)value);
            }
        }


        public int PreviousBootIndex
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_PreviousBootIndex);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_PreviousBootIndex, value);
            }
        }

        public int PreviousGroupID
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_PreviousGroupId);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_PreviousGroupId, value);
            }
        }

        public RMLocalPortUsage PreviousUsage
        {
            get
            {
                return (RMLocalPortUsage)GetAttributeInt(ATTRIBUTE_PreviousUsage);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_PreviousUsage, (int)value);
            }
        }

        /// <summary>
        /// Backed by the attribute "Role", whereas GenericLocalPort reads its port role from
        /// "PRole".
        /// </summary>
        public PortRole PortRole
        {
            get
            {
                return (PortRole)GetAttributeInt(ATTRIBUTE_Role);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_Role, (int)value);
            }
        }

        public int Slot
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_Slot);
            }
        }

        public int SlotPort
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_SlotPort);
            }
        }

        public string SubnetMask
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_SubnetMask);
            }

            set
            {
                SetAttributeString(ATTRIBUTE_SubnetMask, value);
            }
        }

        public RMLocalPortUsage Usage
        {
            get
            {
                return (RMLocalPortUsage)GetAttributeInt(ATTRIBUTE_Usage);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_Usage, (int)value);
            }
        }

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

        public ConnType ConnType
        {
            get
            {
                return (ConnType)GetAttributeInt(ATTRIBUTE_ConnType);
            }
        }

        public uint VirtualIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_VirtualIndex);
            }
        }

        /// <summary>
        /// PreviousNetwork is read as a plain unsigned number, while Network is read as
        /// RMLocalPortNetwork.
        /// </summary>
        public uint PreviousNetwork
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_PreviousNetwork);
            }
        }

        /// <summary>
        /// The last four are read-only; TransportPurpose is cast from the stored integer with no
        /// range check.
        /// </summary>
        public uint PreviousFaultDomain     { get {return GetAttributeUInt(ATTRIBUTE_PreviousFaultDomain);}}
        public TransportPurpose TransportPurpose     {get {return (TransportPurpose)GetAttributeInt(ATTRIBUTE_TransportPurpose);}}
        public uint PreferredPortIndex    {get {return GetAttributeUInt(ATTRIBUTE_PreferredPortIndex);}}
        public uint PersonalityGroupID     {get {return GetAttributeUInt(ATTRIBUTE_PersonalityGroupId);}}
    }
}

using System.Xml;
using StorageCenterAPI.Ports;

namespace StorageCenterAPI.SCSI
{
    /// <summary>
    /// Base for local and remote SCSI ports. It holds the attributes both share and leaves the
    /// type, subtype and keys to the subclasses.
    /// </summary>
    public abstract class SCSIPortObject : GalnorenObject
    {
        #region Static Definitions
        #region Attributes
        /// <summary>
        /// Static definition: ATTRIBUTE_ActiveState = ActiveState
        /// </summary>
        public static readonly string ATTRIBUTE_ActiveState = "ActiveState";
        /// <summary>
        /// Static definition: ATTRIBUTE_AvgIOLatency = AvgIOLatency
        /// </summary>
        public static readonly string ATTRIBUTE_AvgIOLatency = "AvgIOLatency";
        /// <summary>
        /// Static definition: ATTRIBUTE_Instance = Instance
        /// </summary>
        public static readonly string ATTRIBUTE_Instance = "Instance";
        /// <summary>
        /// Static definition: ATTRIBUTE_LPort = LPort
        /// </summary>
        public static readonly string ATTRIBUTE_LPort = "LPort";
        /// <summary>
        /// Static definition: ATTRIBUTE_MaxIOLatency = MaxIOLatency
        /// </summary>
        public static readonly string ATTRIBUTE_MaxIOLatency = "MaxIOLatency";
        /// <summary>
        /// Static definition: ATTRIBUTE_MibDevice = MibDevice
        /// </summary>
        public static readonly string ATTRIBUTE_MibDevice = "MibDevice";
        /// <summary>
        /// Static definition: ATTRIBUTE_MinIOLatency = MinIOLatency
        /// </summary>
        public static readonly string ATTRIBUTE_MinIOLatency = "MinIOLatency";
        /// <summary>
        /// Static definition: ATTRIBUTE_Oper = Oper
        /// </summary>
        public static readonly string ATTRIBUTE_Oper = "Oper";
        /// <summary>
        /// Static definition: ATTRIBUTE_PortId = PortId
        /// </summary>
        public static readonly string ATTRIBUTE_PortId = "PortId";
        /// <summary>
        /// Static definition: ATTRIBUTE_ReadIOPS = ReadIOPS
        /// </summary>
        public static readonly string ATTRIBUTE_ReadIOPS = "ReadIOPS";
        /// <summary>
        /// Static definition: ATTRIBUTE_ReadKBPS = ReadKBPS
        /// </summary>
        public static readonly string ATTRIBUTE_ReadKBPS = "ReadKBPS";
        /// <summary>
        /// Static definition: ATTRIBUTE_Role = Role
        /// </summary>
        public static readonly string ATTRIBUTE_Role = "Role";
        /// <summary>
        /// Static definition: ATTRIBUTE_WWN = WWN
        /// </summary>
        public static readonly string ATTRIBUTE_WWN = "WWN";
        /// <summary>
        /// Static definition: ATTRIBUTE_WriteIOPS = WriteIOPS
        /// </summary>
        public static readonly string ATTRIBUTE_WriteIOPS = "WriteIOPS";
        /// <summary>
        /// Static definition: ATTRIBUTE_WriteKBPS = WriteKBPS
        /// </summary>
        public static readonly string ATTRIBUTE_WriteKBPS = "WriteKBPS";

        #endregion


        #endregion

        protected SCSIPortObject(XmlNodeList iNodeList) : base(iNodeList)
        {
        }

        /// <summary>
        /// ActiveState, Oper and Role are cast from raw uints to their enums, so a value outside
        /// the defined members passes through unchecked.
        /// </summary>
        public PortActiveState ActiveState
        {
            get { return (PortActiveState)GetAttributeUInt(ATTRIBUTE_ActiveState);}
        }

        /// <summary>
        /// The latency values are returned as the strings the system sends, without any parsing, so
        /// units and format are left to the caller.
        /// </summary>
        public string AverageIOLatency
        {
            get { return GetAttributeString(ATTRIBUTE_AvgIOLatency);}
        }

        /// <summary>
        /// Instance, MibDevice and LPort are the key attributes that subclasses use to address a
        /// port.
        /// </summary>
        public uint Instance
        {
            get { return GetAttributeUInt(ATTRIBUTE_Instance);}
        }

        public uint LPort
        {
            get { return GetAttributeUInt(ATTRIBUTE_LPort);}
        }

        public string MaxIOLatency
        {
            get { return GetAttributeString(ATTRIBUTE_MaxIOLatency);}
        }

        public uint MIBDevice
        {
            get { return GetAttributeUInt(ATTRIBUTE_MibDevice);}
        }

        public string MinIOLatency
        {
            get { return GetAttributeString(ATTRIBUTE_MinIOLatency);}
        }

        public OperStatus OperStatus
        {
            get { return (OperStatus)GetAttributeUInt(ATTRIBUTE_Oper);}
        }

        public string PortID
        {
            get { return GetAttributeString(ATTRIBUTE_PortId);}
        }

        public uint ReadIOPS
        {
            get { return GetAttributeUInt(ATTRIBUTE_ReadIOPS);}
        }

        public uint ReadKBPS
        {
            get { return GetAttributeUInt(ATTRIBUTE_ReadKBPS);}
        }

        public PortRole Role
        {
            get { return (PortRole) GetAttributeUInt(ATTRIBUTE_Role); }
        }

        /// <summary>
        /// WWN is the value toRMLocalPort upper-cases and matches against resource-manager port
        /// names.
        /// </summary>
        public string WWN
        {
            get { return GetAttributeString(ATTRIBUTE_WWN);}
        }

        public uint WriteIOPS
        {
            get { return GetAttributeUInt(ATTRIBUTE_WriteIOPS);}
        }

        public uint WriteKBPS
        {
            get { return GetAttributeUInt(ATTRIBUTE_WriteKBPS);}
        }
    }
}

using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Local iSCSI Port Dynamic Config Details
    /// </summary>
    public class ISCSILocalPortDynamicConfigObject : GalnorenObject
    {
        #region Internal Object Type Strings

        /// <summary>
        /// Object type identifier for the <see cref="ISCSILocalPortDynamicConfigObject"/>.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "ISCSILOCALPORTDYNAMICCONFIG";
        /// <summary>
        /// Object subtype idnetifier for the <see cref="ISCSILocalPortDynamicConfigObject"/>.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = "";
        /// <summary>
        /// XML element key for the <see cref="ISCSILocalPortDynamicConfigObject"/>.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "iScsiLocalPortDynamicConfig";

        #endregion

        #region Attribute Strings

        /// <summary>
        /// BootIndex Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_BootIndex = "BootIndex";
        /// <summary>
        /// IPAddress Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_IPAddress = "IPAddress";
        /// <summary>
        /// SubnetMask Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_SubnetMask = "SubnetMask";
        /// <summary>
        /// Gateway Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_Gateway = "Gateway";
        /// <summary>
        /// TcpWinSize Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_TcpWinSize = "TcpWinSize";
        /// <summary>
        /// KeepAlivetimeout Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_KeepAlivetimeout = "KeepAlivetimeout";
        /// <summary>
        /// CmdDataTO Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_CmdDataTO = "CmdDataTO";
        /// <summary>
        /// PortNum Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_PortNum = "PortNum";
        /// <summary>
        /// ExThrottle Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_ExThrottle = "ExThrottle";
        /// <summary>
        /// PauseFmEn Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_PauseFmEn = "PauseFmEn";
        /// <summary>
        /// iSnsEnable Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_iSnsEnable = "iSnsEnable";
        /// <summary>
        /// hrtbeatEn Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_hrtbeatEn = "hrtbeatEn";
        /// <summary>
        /// hrtbeatIntv Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_hrtbeatIntv = "hrtbeatIntv";
        /// <summary>
        /// RstFWPathRst Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_RstFWPathRst = "RstFWPathRst";
        /// <summary>
        /// TimeStampEn Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_TimeStampEn = "TimeStampEn";
        /// <summary>
        /// TcpTimeScale Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_TcpTimeScale = "TcpTimeScale";
        /// <summary>
        /// NagleDis Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_NagleDis = "NagleDis";
        /// <summary>
        /// ArpRedirEn Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_ArpRedirEn = "ArpRedirEn";
        /// <summary>
        /// FragmentDis Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_FragmentDis = "FragmentDis";
        /// <summary>
        /// GratArpEn Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_GratArpEn = "GratArpEn";
        /// <summary>
        /// iSCSIFlags Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_iSCSIFlags = "iSCSIFlags";
        /// <summary>
        /// maxPduSize Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_maxPduSize = "maxPduSize";
        /// <summary>
        /// firstBurstSize Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_firstBurstSize = "firstBurstSize";
        /// <summary>
        /// defTime2Wait Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_defTime2Wait = "defTime2Wait";
        /// <summary>
        /// defTime2Ret Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_defTime2Ret = "defTime2Ret";
        /// <summary>
        /// maxOutStR2T Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_maxOutStR2T = "maxOutStR2T";
        /// <summary>
        /// maxBurstSize Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_maxBurstSize = "maxBurstSize";
        /// <summary>
        /// tgtPortalGrp Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_tgtPortalGrp = "tgtPortalGrp";
        /// <summary>
        /// mboxCmdTimeoutSec Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_mboxCmdTimeoutSec = "mboxCmdTimeoutSec";
        /// <summary>
        /// enableDebugDump Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_enableDebugDump = "enableDebugDump";
        /// <summary>
        /// maxEthFrSize Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_maxEthFrSize = "maxEthFrSize";
        /// <summary>
        /// numImmBufs Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_numImmBufs = "numImmBufs";
        /// <summary>
        /// disDelayAck Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_disDelayAck = "disDelayAck";
        /// <summary>
        /// disDevTOs Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_disDevTOs = "disDevTOs";
        /// <summary>
        /// ethernetMTU Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_ethernetMTU = "ethernetMTU";
        /// <summary>
        /// iSNSServIp Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_iSNSServIp = "iSNSServIp";
        /// <summary>
        /// iSNSServPort Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_iSNSServPort = "iSNSServPort";
        /// <summary>
        /// regISNSServer Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_regISNSServer = "regISNSServer";
        /// <summary>
        /// LocalCHAPSecret Attribute
        /// </summary>
        public static readonly string ATTRIBUTE_LocalCHAPSecret = "LocalCHAPSecret";

        #endregion

        #region overrides

        /// <summary>
        /// Returns the type string used to identify these objects on the server.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// BootIndex is the only key attribute. Get filters on this same attribute.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_BootIndex };
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Private so that instances are created only from fetched node lists.
        /// </summary>
        private ISCSILocalPortDynamicConfigObject(XmlNodeList iNodes)
            : base(iNodes)
        { }

        #endregion

        #region Get Methods

        /// <summary>
        /// Fetches the dynamic config for one BootIndex, sent as decimal text, e.g. 2 becomes "2".
        /// </summary>
        public static ISCSILocalPortDynamicConfigObject Get(StorageCenter iSystemCom, uint iBootIndex, params string[] attributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTRIBUTE_BootIndex, Convert.ToString(iBootIndex));

            return GetInternal<ISCSILocalPortDynamicConfigObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Bulk fetch that the shorter overloads forward to. The result of GetBulkInternal is
        /// enumerated directly, with no null check as in the personality class. A null result
        /// therefore surfaces as an exception here rather than as an empty list.
        /// </summary>
        public static List<ISCSILocalPortDynamicConfigObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<ISCSILocalPortDynamicConfigObject> objects = new List<ISCSILocalPortDynamicConfigObject>();

            foreach (XmlNodeList nodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objects.Add(new ISCSILocalPortDynamicConfigObject(nodes));
            }
            return objects;
        }

        /// <summary>
        /// The remaining overloads fix iDoAsync to false, except this one. Attributes and filter
        /// are passed as null when they are not supplied.
        /// </summary>
        public static List<ISCSILocalPortDynamicConfigObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<ISCSILocalPortDynamicConfigObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<ISCSILocalPortDynamicConfigObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<ISCSILocalPortDynamicConfigObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion


        #region Getters/Setters

        /// <summary>
        /// BootIndex Attribute Getter
        /// </summary>
        public UInt32 BootIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_BootIndex);
            }
        }

        /// <summary>
        /// IPAddress Attribute Getter/Setter
        /// </summary>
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
        /// SubnetMask Attribute Getter/Setter
        /// </summary>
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

        /// <summary>
        /// Gateway Attribute Getter/Setter
        /// </summary>
        public string DefaultGateway
        {
            // The property name differs from the attribute key, which is Gateway. Filters and
            // attribute lists must use ATTRIBUTE_Gateway.
            get
            {
                return GetAttributeString(ATTRIBUTE_Gateway);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Gateway, value);
            }
        }
        /// <summary>
        /// TcpWinSize Attribute Getter/Setter
        /// </summary>
        public int TCPWindowSize
        {
            // Integer attributes here are read and written as signed int, unlike the uint
            // attributes of the personality object.
            get
            {
                return GetAttributeInt(ATTRIBUTE_TcpWinSize);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_TcpWinSize, value);
            }
        }
        /// <summary>
        /// KeepAlivetimeout Attribute Getter/Setter
        /// </summary>
        public int KeepAliveTimeout
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_KeepAlivetimeout);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_KeepAlivetimeout, value);
            }
        }
        /// <summary>
        /// CmdDataTO Attribute Getter/Setter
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
        /// PortNum Attribute Getter/Setter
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
        /// ExThrottle Attribute Getter/Setter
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
        /// PauseFmEn Attribute Getter/Setter
        /// </summary>
        public bool PauseFirmwareEnabled
        {
            get
            {
                // Every bool attribute in this class passes 1 and 0 as the stored values, with
                // false as the last argument. Getters and setters use the same pair, so they stay
                // consistent with each other.
                return GetAttributeBool(ATTRIBUTE_PauseFmEn, 1, 0, false);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_PauseFmEn, value, 1, 0);
            }
        }
        /// <summary>
        /// iSnsEnable Attribute Getter/Setter
        /// </summary>
        public bool iSNSEnabled
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_iSnsEnable, 1, 0, false);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_iSnsEnable, value, 1, 0);
            }
        }
        /// <summary>
        /// hrtbeatEn Attribute Getter/Setter
        /// </summary>
        public bool HeartbeatEnabled
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_hrtbeatEn, 1, 0, false);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_hrtbeatEn, value, 1, 0);
            }
        }
        /// <summary>
        /// hrtbeatIntv Attribute Getter/Setter
        /// </summary>
        public int HeartbeatInterval
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_hrtbeatIntv);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_hrtbeatIntv, value);
            }
        }
        /// <summary>
        /// RstFWPathRst Attribute Getter/Setter
        /// </summary>
        public bool RstFWPathRst
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_RstFWPathRst, 1, 0, false);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_RstFWPathRst, value, 1, 0);
            }
        }
        /// <summary>
        /// TimeStampEn Attribute Getter/Setter
        /// </summary>
        public bool TimestampEnabled
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_TimeStampEn, 1, 0, false);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_TimeStampEn, value, 1, 0);
            }
        }
        /// <summary>
        /// TcpTimeScale Attribute Getter
        /// </summary>
        public int TCPTimeScale
        {
            // This and several of the following properties are read-only. Changing them is not
            // possible through this class.
            get
            {
                return GetAttributeInt(ATTRIBUTE_TcpTimeScale);
            }
        }
        /// <summary>
        /// NagleDis Attribute Getter
        /// </summary>
        public bool NagleDiscipline
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_NagleDis, 1, 0, false);
            }
        }
        /// <summary>
        /// ArpRedirEn Attribute Getter
        /// </summary>
        public bool ARPRedirectEnabled
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_ArpRedirEn, 1, 0, false);
            }
        }
        /// <summary>
        /// FragmentDis Attribute Getter
        /// </summary>
        public bool FragmentDisabled
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_FragmentDis, 1, 0, false);
            }
        }
        /// <summary>
        /// GratArpEn Attribute Getter
        /// </summary>
        public bool GratuitousARPEnabled
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_GratArpEn, 1, 0, false);
            }
        }
        /// <summary>
        /// iSCSIFlags Attribute Getter/Setter
        /// </summary>
        public iSCSIFlags iSCSIFlags
        {
            get
            {
                // Starts from Unknown and ORs in every enum member whose name occurs anywhere in
                // the stored string, so a member's name only has to appear as a substring.
                iSCSIFlags flags = iSCSIFlags.Unknown;
                String val = GetAttributeString(ATTRIBUTE_iSCSIFlags);
                // A value stored by the setter below is numeric text, so it is read back as a number.
                int numericFlags;
                if (int.TryParse(val, out numericFlags))
                    return flags | (iSCSIFlags)numericFlags;
                // Enum.GetValues includes Unknown itself. If its name appears in the string, it is
                // ORed in again, which changes nothing.
                foreach (object flag in Enum.GetValues(typeof(iSCSIFlags)))
                {
                    if (val.Contains(Enum.GetName(typeof(iSCSIFlags), flag)))
                        flags |= (iSCSIFlags)flag;
                }
                return flags;
            }
            set
            {
                // The setter stores the numeric value of the combined flags, e.g. two flags 1 and
                // 4 are stored as 5, which the getter reads back as a number.
                SetAttributeInt(ATTRIBUTE_iSCSIFlags, (int)value);
            }
        }
        /// <summary>
        /// maxPduSize Attribute Getter/Setter
        /// </summary>
        public int MaxPDUSize
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_maxPduSize);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_maxPduSize, value);
            }
        }
        /// <summary>
        /// firstBurstSize Attribute Getter/Setter
        /// </summary>
        public int FirstBurstSize
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_firstBurstSize);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_firstBurstSize, value);
            }
        }
        /// <summary>
        /// defTime2Wait Attribute Getter/Setter
        /// </summary>
        public int DefaultTimeToWait
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_defTime2Wait);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_defTime2Wait, value);
            }
        }
        /// <summary>
        /// defTime2Ret Attribute Getter/Setter
        /// </summary>
        public int DefaultTimeToReturn
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_defTime2Ret);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_defTime2Ret, value);
            }
        }

        /// <summary>
        /// maxOutStR2T Attribute Getter
        /// </summary>
        public int MaxOutStandingR2T
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_maxOutStR2T);
            }
        }

        /// <summary>
        /// maxBurstSize Attribute Getter/Setter
        /// </summary>
        public int MaxBurstSize
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_maxBurstSize);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_maxBurstSize, value);
            }
        }
        /// <summary>
        /// tgtPortalGrp Attribute Getter/Setter
        /// </summary>
        public int TargetPortalGroup
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_tgtPortalGrp);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_tgtPortalGrp, value);
            }
        }
        /// <summary>
        /// mboxCmdTimeoutSec Attribute Getter
        /// </summary>
        public int MailboxCommandTimeoutSeconds
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_mboxCmdTimeoutSec);
            }
        }
        /// <summary>
        /// enableDebugDump Attribute Getter
        /// </summary>
        public bool EnableDebugDump
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_enableDebugDump, 1, 0, false);
            }
        }
        /// <summary>
        /// maxEthFrSize Attribute Getter
        /// </summary>
        public int MaxEthernetFrameSize
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_maxEthFrSize);
            }
        }
        /// <summary>
        /// numImmBufs Attribute Getter
        /// </summary>
        public int NumberOfImmediateBuffers
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_numImmBufs);
            }
        }
        /// <summary>
        /// disDelayAck Attribute Getter
        /// </summary>
        public bool DisabledDelayAcknowledge
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_disDelayAck, 1, 0, false);
            }
        }
        /// <summary>
        /// disDevTOs Attribute Getter
        /// </summary>
        public bool DisabledDeviceTimeouts
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_disDevTOs, 1, 0, false);
            }
        }
        /// <summary>
        /// ethernetMTU Attribute Getter
        /// </summary>
        public int EthernetMTU
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_ethernetMTU);
            }
        }
        /// <summary>
        /// iSNSServIp Attribute Getter/Setter
        /// </summary>
        public string iSNSServerIPAddress
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_iSNSServIp);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_iSNSServIp, value);
            }
        }
        /// <summary>
        /// iSNSServPort Attribute Getter/Setter
        /// </summary>
        public int iSNSServerPort
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_iSNSServPort);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_iSNSServPort, value);
            }
        }
        /// <summary>
        /// regISNSServer Attribute Getter
        /// </summary>
        public bool RegisteredWithiSNSServer
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_regISNSServer, 1, 0, false);
            }
        }
        /// <summary>
        /// LocalCHAPSecret Attribute Getter/Setter
        /// </summary>
        public string LocalCHAPSecret
        {
            // The secret is read and written as a plain string attribute, like any other.
            get
            {
                return GetAttributeString(ATTRIBUTE_LocalCHAPSecret);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_LocalCHAPSecret, value);
            }
        }


        #endregion
    }
}

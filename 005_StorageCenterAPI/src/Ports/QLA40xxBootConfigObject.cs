using System.Xml;
using System.Collections.Generic;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Boot config object for the given iSCSI HBA card
    /// </summary>
    public class QLA40xxBootConfigObject : GenericBootConfigObject
    {
        ////////////
        // Constants
        ////////////

        /// <summary>
        /// The Object type constant
        /// </summary>
        protected static readonly string OBJECT_TYPE = "ISCSIBOOTCONFIG";
        /// <summary>
        /// The Object subtype constant
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        /// <summary>
        /// The Object key constant
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "iScsiBootConfig";
        /// <summary>
        /// Return the object type as a string
        /// </summary>
        protected override string GetObjectType() { return OBJECT_TYPE; }
        /// <summary>
        /// Return the object subtype as a string
        /// </summary>
        protected override string GetObjectSubtype() { return OBJECT_SUBTYPE; }
        /// <summary>
        /// Return the key attribute names as a list of strings
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            // The controller, slot and function indexes together identify one adapter function's
            // boot settings. Get filters on exactly these three attributes, so keep this list and
            // the filter in Get in step.
            return new List<string>(3) { ATTRIBUTE_ControllerIndex, ATTRIBUTE_SlotIndex, ATTRIBUTE_FunctIndex };
        }

        /////////////
        // Endpoints
        /////////////
        #region CTORS
        /// <summary>
        /// Private constructor that sets up the GalnorenObject.
        /// </summary>
        /// <param name="iNodes">The XmlNode that has all the attributes of the object.</param>
        private QLA40xxBootConfigObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }
        /// <summary>
        /// Gets the boot config for the specified controller, slot and function and set to the required attributes
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <param name="iControllerIndex">The controller index of the card</param>
        /// <param name="iSlotIndex">The slot of the card</param>
        /// <param name="iFunctionIndex">The function index</param>
        /// <param name="attributes">Optional parameters that allow you to specify attributes to return when the object is populated</param>
        public static new QLA40xxBootConfigObject Get(StorageCenter iSystemCom, uint iControllerIndex, int iSlotIndex, int iFunctionIndex, params string[] attributes)
        {
            // The filter holds the three key attributes, so at most one adapter function's
            // settings match. Dictionary.Add throws on a repeated key, so each key attribute must
            // be added only once.
            Dictionary<string, string> filter = new Dictionary<string, string>(3);
            // The controller index is unsigned, but the slot and function indexes below are signed
            // ints. A negative slot or function is sent as text with a leading minus sign, for
            // example -1 becomes "-1".
            filter.Add(ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
            filter.Add(ATTRIBUTE_SlotIndex, iSlotIndex.ToString());
            filter.Add(ATTRIBUTE_FunctIndex, iFunctionIndex.ToString());

            // The object type, subtype and XML key are passed through unchanged, and the attribute
            // list limits which attributes come back populated.
            return GetInternal<QLA40xxBootConfigObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        /// <summary>
        /// Returns a list of QLA40xxBootConfigObject based on the input values
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <param name="iAttributes">The list of what attributes of the object you're wanting to have returned populated</param>
        /// <param name="iFilter">A dictionary object representing what filters are applied to the bulk call</param>
        /// <param name="iDoAsync">Should the call be made Async</param>
        /// <returns>The QLA40xxBootConfigObject list based on the input</returns>
        public static List<QLA40xxBootConfigObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // Callers always get a list back, never null. When the bulk call matches nothing, the
            // list is empty.
            List<QLA40xxBootConfigObject> returnList = new List<QLA40xxBootConfigObject>();

            // Each XmlNodeList yielded holds the attributes of one boot config object. The list
            // keeps the order in which GetBulkInternal yields them.
            foreach (XmlNodeList nodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                // The constructor is private, so Get and GetBulk are the only ways to build one of
                // these objects.
                returnList.Add(new QLA40xxBootConfigObject(nodes));
            }

            return returnList;
        }
        /// <summary>
        /// Returns a list of QLA40xxBootConfigObject based on the input values
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <param name="iDoAsync">Should the call be made Async</param>
        /// <returns>The QLA40xxBootConfigObject list based on the input</returns>
        public new static List<QLA40xxBootConfigObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // The attribute list and filter are both null here, so this asks for every boot config
            // with no attribute restriction. This overload hides the base class's GetBulk with the
            // same parameters, so calls through this type return the typed list.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        /// <summary>
        /// Returns a list of QLA40xxBootConfigObject based on the input values
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <param name="iFilter">A dictionary object representing what filters are applied to the bulk call</param>
        /// <returns>The QLA40xxBootConfigObject list based on the input</returns>
        public static List<QLA40xxBootConfigObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // This overload always runs synchronously. Passing a null filter gives the same
            // request as GetBulk(iSystemCom).
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        /// <summary>
        /// Returns a list of QLA40xxBootConfigObject based on the input values
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <param name="iAttributes">The list of what attributes of the object you're wanting to have returned populated</param>
        /// <returns>The QLA40xxBootConfigObject list based on the input</returns>
        public static List<QLA40xxBootConfigObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // This overload always runs synchronously and applies no filter, so the attribute list
            // only narrows which fields are populated, not which objects are returned.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// Returns a list of QLA40xxBootConfigObject based on the input values
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <returns>The QLA40xxBootConfigObject list based on the input</returns>
        public static List<QLA40xxBootConfigObject> GetBulk(StorageCenter iSystemCom)
        {
            // This is a synchronous request with no filter and no attribute restriction.
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion
        #region Attributes
        /// <summary>
        /// The attribute name in Galnoren for the ARP Redirect Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_ARPRdrEna = "ARPRdrEna";
        /// <summary>
        /// iSCSI ARP Redirect Enabled property
        /// </summary>
        public bool ARPRedirectEnabled
        {
            // This property is read-only here, like most of the protocol-tuning flags. Only the
            // properties with setters can be changed through this object.
            get { return GetAttributeBool(ATTRIBUTE_ARPRdrEna); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the AccControl Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_AccCntlEn = "AccCntlEn";
        /// <summary>
        /// iSCSI Access Control Enabled property
        /// </summary>
        public bool AccControlEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_AccCntlEn); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the Auto Target Info Discovery property
        /// </summary>
        public static readonly string ATTRIBUTE_AutoTgtInfoDisc = "AutoTgtInfoDisc";
        /// <summary>
        /// iSCSI Auto Target Info Discovery property
        /// </summary>
        public bool AutoTargetInfoDiscovery
        {
            get { return GetAttributeBool(ATTRIBUTE_AutoTgtInfoDisc); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the ChapAuthorization Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_ChapAuthEna = "ChapAuthEna";
        /// <summary>
        /// The iSCSI ChapAuthorization Enabled property
        /// </summary>
        public bool ChapAuthorizationEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_ChapAuthEna); }
            // This setter goes through SetAttributeBool under the same attribute name the getter
            // reads, so a value set here is the value a later get returns from this object.
            set { SetAttributeBool(ATTRIBUTE_ChapAuthEna, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the DataDigest Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_DataDigEna = "DataDigEna";
        /// <summary>
        /// iSCSI DataDigest Enabled property
        /// </summary>
        public bool DataDigestEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_DataDigEna); }
            // The header digest and data digest settings are set independently of each other.
            set { SetAttributeBool(ATTRIBUTE_DataDigEna, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the DefaultTimeToReturn property
        /// </summary>
        public static readonly string ATTRIBUTE_DefTimetoRet = "DefTimetoRet";
        /// <summary>
        /// iSCSI DefaultTimeToReturn property
        /// </summary>
        public uint DefaultTimeToReturn
        {
            // This is a uint read with no unit conversion. The value is whatever the array
            // reports.
            get { return GetAttributeUInt(ATTRIBUTE_DefTimetoRet); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the DefaultTimeToWait property
        /// </summary>
        public static readonly string ATTRIBUTE_DefTimetoWait = "DefTimetoWait";
        /// <summary>
        /// iSCSI DefaultTimeToWait property
        /// </summary>
        public uint DefaultTimeToWait
        {
            get { return GetAttributeUInt(ATTRIBUTE_DefTimetoWait); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the DHCP Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_DhcpEna = "DhcpEna";
        /// <summary>
        /// iSCSI DHCP Enabled property
        /// </summary>
        public bool DHCPEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_DhcpEna); }
            // DHCP and the static address fields (IPAddress, SubnetMask, DefaultGateway) can all
            // be set on the same object. This code does not enforce any rule between them.
            set { SetAttributeBool(ATTRIBUTE_DhcpEna, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the DiscoverLo Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_DiscLoEna = "DiscLoEna";
        /// <summary>
        /// iSCSI DiscoverLo Enabled property
        /// </summary>
        public bool DiscoverLoEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_DiscLoEna); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the DNS Learn Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_DnsLrnEna = "DnsLrnEna";
        /// <summary>
        /// iSCSI DNS Learn Enabled property
        /// </summary>
        public bool DNSLearnEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_DnsLrnEna); }
            // DNS learn and the primary and secondary DNS addresses are settable separately.
            set { SetAttributeBool(ATTRIBUTE_DnsLrnEna, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the EnableDebugDump property
        /// </summary>
        public static readonly string ATTRIBUTE_EnDebugDump = "EnDebugDump";
        /// <summary>
        /// iSCSI EnableDebugDump property
        /// </summary>
        public bool EnableDebugDump
        {
            get { return GetAttributeBool(ATTRIBUTE_EnDebugDump); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the First Burst Size property
        /// </summary>
        public static readonly string ATTRIBUTE_FirstBrstSize = "FirstBrstSize";
        /// <summary>
        /// iSCSI FirstBurstSize property
        /// </summary>
        public uint FirstBurstSize
        {
            // FirstBurstSize and MaxBurstSize are read independently. This class checks no
            // relation between them.
            get { return GetAttributeUInt(ATTRIBUTE_FirstBrstSize); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the Fragment Disabled property
        /// </summary>
        public static readonly string ATTRIBUTE_FrgDis = "FrgDis";
        /// <summary>
        /// iSCSI Fragment Disabled property
        /// </summary>
        public bool FragmentDisabled
        {
            get { return GetAttributeBool(ATTRIBUTE_FrgDis); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the Gratuitous ARP Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_GratArpEn = "GratArpEn";
        /// <summary>
        /// iSCSI Gratuitous ARP Enabled property
        /// </summary>
        public bool GratuitousARPEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_GratArpEn); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the GwyMask property
        /// </summary>
        public static readonly string ATTRIBUTE_GwyMask = "GwyMask";
        /// <summary>
        /// iSCSI Default Gateway property
        /// </summary>
        public string DefaultGateway
        {
            // DefaultGateway reads and writes the attribute named "GwyMask", not a gateway-named
            // attribute. Any rename must keep that string.
            get { return GetAttributeString(ATTRIBUTE_GwyMask); }
            // The value is stored as a plain string, and this code does not check the address
            // format.
            set { SetAttributeString(ATTRIBUTE_GwyMask, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the Heartbeat Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_HbeatEn = "HbeatEn";
        /// <summary>
        /// iSCSI Heartbeat Enabled property
        /// </summary>
        public bool HeartbeatEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_HbeatEn); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the Header Digest Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_HdrDigEna = "HdrDigEna";
        /// <summary>
        /// iSCSI Header Digest Enabled property
        /// </summary>
        public bool HeaderDigestEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_HdrDigEna); }
            set { SetAttributeBool(ATTRIBUTE_HdrDigEna, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the HeartBeat Interval property
        /// </summary>
        public static readonly string ATTRIBUTE_HeartBeatInter = "HeartBeatInter";
        /// <summary>
        /// iSCSI HeartbeatInterval property
        /// </summary>
        public uint HeartbeatInterval
        {
            get { return GetAttributeUInt(ATTRIBUTE_HeartBeatInter); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the IP Address property
        /// </summary>
        public static readonly string ATTRIBUTE_IPAddres = "IPAddres";
        /// <summary>
        /// iSCSI IPAddress property
        /// </summary>
        public string IPAddress
        {
            get { return GetAttributeString(ATTRIBUTE_IPAddres); }
            // The address is stored as given, and this code does not parse or check it.
            set { SetAttributeString(ATTRIBUTE_IPAddres, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the ImmediateData Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_ImmDataEna = "ImmDataEna";
        /// <summary>
        /// iSCSI ImmediateData Enabled property
        /// </summary>
        public bool ImmediateDataEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_ImmDataEna); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the Initiator Mode Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_IniModeEn = "IniModeEn";
        /// <summary>
        /// iSCSI Initiator Mode Enabled property
        /// </summary>
        public bool InitiatorModeEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_IniModeEn); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the Initiator R2T Enabled property
        /// </summary>
        public static readonly string ATTRIBUTE_IniR2TEna = "IniR2TEna";
        /// <summary>
        /// iSCSI Initiator R2T Enabled property
        /// </summary>
        public bool InitiatorR2TEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_IniR2TEna); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the InstNumber property
        /// </summary>
        public static readonly string ATTRIBUTE_InstNumber = "InstNumber";
        /// <summary>
        /// The attribute name in Galnoren for the KeepAliveTimeOut property
        /// </summary>
        public static readonly string ATTRIBUTE_KeepAliveTimeOut = "KeepAliveTimeOut";
        /// <summary>
        /// iSCSI KeepAliveTimeOut property
        /// </summary>
        public uint KeepAliveTimeout
        {
            // This value comes from the attribute named "KeepAliveTimeOut", as the constant spells
            // it.
            get { return GetAttributeUInt(ATTRIBUTE_KeepAliveTimeOut); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the MarkDis property
        /// </summary>
        public static readonly string ATTRIBUTE_MarkDis = "MarkDis";
        /// <summary>
        /// iSCSI MarkDis property
        /// </summary>
        public bool MarkDis
        {
            get { return GetAttributeBool(ATTRIBUTE_MarkDis); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the MaxBurstSize property
        /// </summary>
        public static readonly string ATTRIBUTE_MaxBurstSize = "MaxBurstSize";
        /// <summary>
        /// iSCSI MaxBurstSize property
        /// </summary>
        public uint MaxBurstSize
        {
            get { return GetAttributeUInt(ATTRIBUTE_MaxBurstSize); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the MaxEthPyLdSize property
        /// </summary>
        public static readonly string ATTRIBUTE_MaxEthPyLdSize = "MaxEthPyLdSize";
        /// <summary>
        /// iSCSI MaxEthernetPayloadSize property
        /// </summary>
        public uint MaxEthernetPayloadSize
        {
            get { return GetAttributeUInt(ATTRIBUTE_MaxEthPyLdSize); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the MaxOutstR2T property
        /// </summary>
        public static readonly string ATTRIBUTE_MaxOutstR2T = "MaxOutstR2T";
        /// <summary>
        /// iSCSI MaxOutstandingR2T property
        /// </summary>
        public uint MaxOutstandingR2T
        {
            get { return GetAttributeUInt(ATTRIBUTE_MaxOutstR2T); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the MaxPduSize property
        /// </summary>
        public static readonly string ATTRIBUTE_MaxPduSize = "MaxPduSize";
        /// <summary>
        /// iSCSI PDU Size property
        /// </summary>
        public uint MaxPduSize
        {
            get { return GetAttributeUInt(ATTRIBUTE_MaxPduSize); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the NaegDis property
        /// </summary>
        public static readonly string ATTRIBUTE_NaegDis = "NaegDis";
        /// <summary>
        /// iSCSI NaegDis property
        /// </summary>
        public bool NaglesDiscipline
        {
            // NaglesDiscipline reads the attribute named "NaegDis". Keep that spelling.
            get { return GetAttributeBool(ATTRIBUTE_NaegDis); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the Port Number property
        /// </summary>
        public static readonly string ATTRIBUTE_PortNumber = "PortNumber";
        /// <summary>
        /// The iSCSI PortNumber property
        /// </summary>
        public int PortNumber
        {
            // PortNumber is a signed int, unlike the uint tuning values around it, and it has no
            // setter.
            get { return GetAttributeInt(ATTRIBUTE_PortNumber); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the PriDNSAddr property
        /// </summary>
        public static readonly string ATTRIBUTE_PriDNSAddr = "PriDNSAddr";
        /// <summary>
        /// iSCSI PriDNSAddr property
        /// </summary>
        public string PrimaryDNSAddress
        {
            get { return GetAttributeString(ATTRIBUTE_PriDNSAddr); }
            // Both DNS addresses are plain strings, and this code does not check them.
            set { SetAttributeString(ATTRIBUTE_PriDNSAddr, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the ProtStatAlm property
        /// </summary>
        public static readonly string ATTRIBUTE_ProtStatAlm = "ProtStatAlm";
        /// <summary>
        /// iSCSI ProtocolStatAlarm property
        /// </summary>
        public bool ProtocolStatAlarm
        {
            get { return GetAttributeBool(ATTRIBUTE_ProtStatAlm); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the PseFrmEna property
        /// </summary>
        public static readonly string ATTRIBUTE_PseFrmEna = "PseFrmEna";
        /// <summary>
        /// iSCSI PseFirmware Enabled property
        /// </summary>
        public bool PseFirmwareEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_PseFrmEna); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the SLPDaAddr property
        /// </summary>
        public static readonly string ATTRIBUTE_SLPDaAddr = "SLPDaAddr";
        /// <summary>
        /// iSCSI SLPDAdress property
        /// </summary>
        public string SLPDAddress
        {
            get { return GetAttributeString(ATTRIBUTE_SLPDaAddr); }
            // SLPDAddress maps to the attribute "SLPDaAddr".
            set { SetAttributeString(ATTRIBUTE_SLPDaAddr, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the SCSI Command Timeout Seconds
        /// </summary>
        public static readonly string ATTRIBUTE_ScsiCmdTOutSec = "ScsiCmdTOutSec";
        /// <summary>
        /// The iSCSI SCSICommandTimeoutSeconds property
        /// </summary>
        public uint SCSICommandTimeoutSeconds
        {
            get { return GetAttributeUInt(ATTRIBUTE_ScsiCmdTOutSec); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the SecDNSAddr property
        /// </summary>
        public static readonly string ATTRIBUTE_SecDNSAddr = "SecDNSAddr";
        /// <summary>
        /// The iSCSI SecondaryDNS address property
        /// </summary>
        public string SecondaryDNSAddress
        {
            get { return GetAttributeString(ATTRIBUTE_SecDNSAddr); }
            set { SetAttributeString(ATTRIBUTE_SecDNSAddr, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the SesModeEn property
        /// </summary>
        public static readonly string ATTRIBUTE_SesModeEn = "SesModeEn";
        /// <summary>
        /// iSCSI SesMode Enabled property
        /// </summary>
        public bool SesModeEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_SesModeEn); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the SnaReqEna property
        /// </summary>
        public static readonly string ATTRIBUTE_SnaReqEna = "SnaReqEna";
        /// <summary>
        /// iSCSI Sna Request Enabled property
        /// </summary>
        public bool SnaRequestEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_SnaReqEna); }
            // SnaRequestEnabled is one of the few writable flags. Its attribute name is
            // "SnaReqEna".
            set { SetAttributeBool(ATTRIBUTE_SnaReqEna, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the StrctLogEna property
        /// </summary>
        public static readonly string ATTRIBUTE_StrctLogEna = "StrctLogEna";
        /// <summary>
        /// iSCSI StructLogEnabled property
        /// </summary>
        public bool StrctLogEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_StrctLogEna); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the SubnetMask property
        /// </summary>
        public static readonly string ATTRIBUTE_SubnetMask = "SubnetMask";
        /// <summary>
        /// The iSCSI SubnetMask property
        /// </summary>
        public string SubnetMask
        {
            get { return GetAttributeString(ATTRIBUTE_SubnetMask); }
            // The subnet mask is stored as a string, not as a prefix length.
            set { SetAttributeString(ATTRIBUTE_SubnetMask, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the TcpTimeScal property
        /// </summary>
        public static readonly string ATTRIBUTE_TcpTimeScal = "TcpTimeScal";
        /// <summary>
        /// iSCSI TCP TimeScale property
        /// </summary>
        public uint TCPTimeScale
        {
            get { return GetAttributeUInt(ATTRIBUTE_TcpTimeScal); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the TcpWinScale property
        /// </summary>
        public static readonly string ATTRIBUTE_TcpWinScale = "TcpWinScale";
        /// <summary>
        /// iSCSI TCP Window Scale property
        /// </summary>
        public uint TCPWindowScale
        {
            get { return GetAttributeUInt(ATTRIBUTE_TcpWinScale); }
        }
        /// <summary>
        /// The  attribute name in Galnoren for the TgtADEna  property
        /// </summary>
        public static readonly string ATTRIBUTE_TgtADEna = "TgtADEna";
        /// <summary>
        /// iSCSI TargetAD Enable property
        /// </summary>
        public bool TargetADEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_TgtADEna); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the TgtAsEvEn property
        /// </summary>
        public static readonly string ATTRIBUTE_TgtAsEvEn = "TgtAsEvEn";
        /// <summary>
        /// iSCSI Target as Event Enabled property
        /// </summary>
        public bool TargetAsEventEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_TgtAsEvEn); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the TgtIPAddr1 property
        /// </summary>
        public static readonly string ATTRIBUTE_TgtIPAddr1 = "TgtIPAddr1";
        /// <summary>
        /// TargetIPAddress1
        /// </summary>
        public string TargetIPAddress1
        {
            get { return GetAttributeString(ATTRIBUTE_TgtIPAddr1); }
            // There are four target address slots, TgtIPAddr1 to TgtIPAddr4, each read and written
            // on its own. Nothing here orders them or requires them to be filled in turn.
            set { SetAttributeString(ATTRIBUTE_TgtIPAddr1, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the TgtIPAddr2 property
        /// </summary>
        public static readonly string ATTRIBUTE_TgtIPAddr2 = "TgtIPAddr2";
        /// <summary>
        /// TargetIPAddress2
        /// </summary>
        public string TargetIPAddress2
        {
            get { return GetAttributeString(ATTRIBUTE_TgtIPAddr2); }
            set { SetAttributeString(ATTRIBUTE_TgtIPAddr2, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the TgtIPAddr3 property
        /// </summary>
        public static readonly string ATTRIBUTE_TgtIPAddr3 = "TgtIPAddr3";
        /// <summary>
        /// TargetIPAddress3
        /// </summary>
        public string TargetIPAddress3
        {
            get { return GetAttributeString(ATTRIBUTE_TgtIPAddr3); }
            set { SetAttributeString(ATTRIBUTE_TgtIPAddr3, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the TgtIPAddr4 property
        /// </summary>
        public static readonly string ATTRIBUTE_TgtIPAddr4 = "TgtIPAddr4";
        /// <summary>
        /// TargetIPAddress4
        /// </summary>
        public string TargetIPAddress4
        {
            get { return GetAttributeString(ATTRIBUTE_TgtIPAddr4); }
            set { SetAttributeString(ATTRIBUTE_TgtIPAddr4, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the TgtModeEn property
        /// </summary>
        public static readonly string ATTRIBUTE_TgtModeEn = "TgtModeEn";
        /// <summary>
        /// iSCSI Target Mode Enabled property
        /// </summary>
        public bool TargetModeEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_TgtModeEn); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the TgtPrtlGrp property
        /// </summary>
        public static readonly string ATTRIBUTE_TgtPrtlGrp = "TgtPrtlGrp";
        /// <summary>
        /// iSCSI TargetPortalGroup property
        /// </summary>
        public uint TargetPortalGroup
        {
            get { return GetAttributeUInt(ATTRIBUTE_TgtPrtlGrp); }
            // TargetPortalGroup is the only writable uint here. It uses SetAttributeUInt, so
            // negative values cannot be expressed.
            set { SetAttributeUInt(ATTRIBUTE_TgtPrtlGrp, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the TimStmpEna property
        /// </summary>
        public static readonly string ATTRIBUTE_TimStmpEna = "TimStmpEna";
        /// <summary>
        /// iSCSI Timestamp enable (highly recommended be enabled) property
        /// </summary>
        public bool TimestampEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_TimStmpEna); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the iSCSI Alias property
        /// </summary>
        public static readonly string ATTRIBUTE_iSCSIAlias = "iSCSIAlias";
        /// <summary>
        /// iSCSI alias for the card
        /// </summary>
        public string iSCSIAlias
        {
            // The alias and the iSCSI name are read-only through this class.
            get { return GetAttributeString(ATTRIBUTE_iSCSIAlias); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the iSCSIName property
        /// </summary>
        public static readonly string ATTRIBUTE_iSCSIName = "iSCSIName";
        /// <summary>
        /// The iSCSIName property
        /// </summary>
        public string iSCSIName
        {
            get { return GetAttributeString(ATTRIBUTE_iSCSIName); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the iSNSEna property
        /// </summary>
        public static readonly string ATTRIBUTE_iSNSEna = "iSNSEna";
        /// <summary>
        /// iSCSI iSNS Enabled property
        /// </summary>
        public bool iSNSEnabled
        {
            get { return GetAttributeBool(ATTRIBUTE_iSNSEna); }
            // Turning on iSNS and setting its primary address and port number are separate writes.
            // This code does not require them to be set together.
            set { SetAttributeBool(ATTRIBUTE_iSNSEna, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the iSNSPrAddr property
        /// </summary>
        public static readonly string ATTRIBUTE_iSNSPrAddr = "iSNSPrAddr";
        /// <summary>
        /// iSCSI iSNS Primary Address property
        /// </summary>
        public string iSNSPrimaryAddress
        {
            get { return GetAttributeString(ATTRIBUTE_iSNSPrAddr); }
            set { SetAttributeString(ATTRIBUTE_iSNSPrAddr, value); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the iSNSPrtNum property
        /// </summary>
        public static readonly string ATTRIBUTE_iSNSPrtNum = "iSNSPrtNum";
        /// <summary>
        /// iSCSI iSNS Port Number property
        /// </summary>
        public int iSNSPortNumber
        {
            get { return GetAttributeInt(ATTRIBUTE_iSNSPrtNum); }
            // The iSNS port number is a signed int, matching PortNumber, not uint.
            set { SetAttributeInt(ATTRIBUTE_iSNSPrtNum, value); }
        }
        #endregion
    }
}

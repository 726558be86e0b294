/*
 * Represents a local SCSI port record of type SCSII under the LocalPorts XML key, adding traffic
 * counters and a port type to the fields inherited from SCSIPortObject. A record is identified by
 * three keys, Instance, MibDevice and LPort, which GetKeyAttributes reports and Get sends as its
 * specifier. GetBulk hands this class's type, subtype and key to the inherited GetBulkInternal and
 * wraps each returned XmlNodeList in one object. toRMLocalPort links the port to resource manager
 * local port objects by querying them with this port's WWN as a name filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.Ports;

namespace StorageCenterAPI.SCSI
{
    /// <summary>
    /// Shares OBJECT_TYPE SCSII with SCSIRPortObject; the two differ in subtype (null here), in XML
    /// key and in key attributes.
    /// </summary>
    public class SCSILPortObject : SCSIPortObject
    {
        #region Static Definitions

        /// <summary>
        /// Static definition: OBJECT_TYPE = SCSII
        /// </summary>
        protected static readonly string OBJECT_TYPE = "SCSII";
        /// <summary>
        /// Static definition: OBJECT_SUBTYPE (not set)
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        /// <summary>
        /// Static definition: OBJECT_XML_KEY = LocalPorts
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "LocalPorts";

        #region Attributes
        /// <summary>
        /// Static definition: ATTRIBUTE_BusyStats = BusyStats
        /// </summary>
        public static readonly string ATTRIBUTE_BusyStats = "BusyStats";
        /// <summary>
        /// Static definition: ATTRIBUTE_IntrReadIOs = IntrReadIOs
        /// </summary>
        public static readonly string ATTRIBUTE_IntrReadIOs = "IntrReadIOs";
        /// <summary>
        /// Static definition: ATTRIBUTE_IntrReadMB = IntrReadMB
        /// </summary>
        public static readonly string ATTRIBUTE_IntrReadMB = "IntrReadMB";
        /// <summary>
        /// Static definition: ATTRIBUTE_IntrSentCmds = IntrSentCmds
        /// </summary>
        public static readonly string ATTRIBUTE_IntrSentCmds = "IntrSentCmds";
        /// <summary>
        /// Static definition: ATTRIBUTE_IntrSentHSCmds = IntrSentHSCmds
        /// </summary>
        public static readonly string ATTRIBUTE_IntrSentHSCmds = "IntrSentHSCmds";
        /// <summary>
        /// Static definition: ATTRIBUTE_IntrWriteIOs = IntrWriteIOs
        /// </summary>
        public static readonly string ATTRIBUTE_IntrWriteIOs = "IntrWriteIOs";
        /// <summary>
        /// Static definition: ATTRIBUTE_IntrWriteMB = IntrWriteMB
        /// </summary>
        public static readonly string ATTRIBUTE_IntrWriteMB = "IntrWriteMB";
        /// <summary>
        /// Static definition: ATTRIBUTE_LLPort = LLPort
        /// </summary>
        public static readonly string ATTRIBUTE_LLPort = "LLPort";
        /// <summary>
        /// Static definition: ATTRIBUTE_TgtRcvdCmds = TgtRcvdCmds
        /// </summary>
        public static readonly string ATTRIBUTE_TgtRcvdCmds = "TgtRcvdCmds";
        /// <summary>
        /// Static definition: ATTRIBUTE_TgtRcvdHSCmds = TgtRcvdHSCmds
        /// </summary>
        public static readonly string ATTRIBUTE_TgtRcvdHSCmds = "TgtRcvdHSCmds";
        /// <summary>
        /// Static definition: ATTRIBUTE_TgtReadMB = TgtReadMB
        /// </summary>
        public static readonly string ATTRIBUTE_TgtReadMB = "TgtReadMB";
        /// <summary>
        /// Static definition: ATTRIBUTE_TgtWriteMB = TgtWriteMB
        /// </summary>
        public static readonly string ATTRIBUTE_TgtWriteMB = "TgtWriteMB";
        /// <summary>
        /// Static definition: ATTRIBUTE_Type = Type
        /// </summary>
        public static readonly string ATTRIBUTE_Type = "Type";

        #endregion

        #endregion

        #region Implementation

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            // OBJECT_SUBTYPE is never assigned, so the subtype reported here is null.
            return OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            // The three key names are inherited from SCSIPortObject and are the same three that
            // Get adds to its specifier; keep both lists in step.
            return new List<string>(3){ATTRIBUTE_Instance, ATTRIBUTE_MibDevice, ATTRIBUTE_LPort};
        }

        #endregion

        /// <summary>
        /// Private, so outside code cannot construct one directly; GetBulk passes it the nodes of
        /// one record.
        /// </summary>
        private SCSILPortObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        public static SCSILPortObject Get(StorageCenter iSystemCom, uint iInstance, uint iMIBDevice, uint iLPort, params string[] attributes)
        {
            // Capacity 3 matches the three keys added below. Dictionary.Add throws on a repeated
            // key, which these three distinct names avoid.
            Dictionary<string, string> tSpecifier = new Dictionary<string, string>(3);
            tSpecifier.Add(ATTRIBUTE_Instance, iInstance.ToString());
            tSpecifier.Add(ATTRIBUTE_MibDevice, iMIBDevice.ToString());
            // For Get(sc, 1, 2, 5) the specifier is Instance = "1", MibDevice = "2", LPort = "5",
            // each value written as decimal text.
            tSpecifier.Add(ATTRIBUTE_LPort, iLPort.ToString());
            return GetInternal<SCSILPortObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, tSpecifier, attributes);
        }

        public static List<SCSILPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            List<SCSILPortObject> tResult = new List<SCSILPortObject>();
            List<XmlNodeList> tResultXmlNodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // One object per returned XmlNodeList, kept in the order given; an empty result gives
            // an empty list.
            foreach (XmlNodeList tNodeList in tResultXmlNodeLists)
            {
                tResult.Add(new SCSILPortObject(tNodeList));
            }
            return tResult;
        }

        /// <summary>
        /// The shorter overloads fill unused arguments with null and iDoSync with false, except
        /// this one, which passes the caller's flag. A bare null second argument matches both the
        /// filter and the attribute overloads, so it must be cast.
        /// </summary>
        public static List<SCSILPortObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        public static List<SCSILPortObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<SCSILPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<SCSILPortObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Collects the resource manager local ports whose NameStr matches this port's WWN. Both
        /// return paths hand back resultingPorts, so the caller always gets a list, never null.
        /// </summary>
        public List<RMLocalPortObject> toRMLocalPort(StorageCenter iSystemCom)
        {
            List<RMLocalPortObject> resultingPorts = new List<RMLocalPortObject>();

            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            // The filter value is this record's WWN upper-cased by String.ToUpper under the
            // current culture, e.g. "ab12" is sent as "AB12".
            filter.Add(RMLocalPortObject.ATTRIBUTE_NameStr, WWN.ToUpper());

            List<RMLocalPortObject> result = RMLocalPortObject.GetBulk(iSystemCom, filter);
            // A null result is logged as a warning and turned into an empty list rather than
            // passed on.
            if (result == null)
            {
                Logger.WriteWarning("Error getting resource manager local port object from system");
                return resultingPorts; //we still return so the following functions have a non-null list to process
            }

            // Copies each match into the list created above, so the caller gets a list separate
            // from the one GetBulk returned; zero matches leave it empty.
            foreach (var port in result)
            {
                resultingPorts.Add(port);
            }

            return resultingPorts;
        }

        public uint BusyStats
        {
            get { return GetAttributeUInt(ATTRIBUTE_BusyStats);}
        }

        /// <summary>
        /// Some counters are read with GetAttributeULong and others with GetAttributeUInt; a
        /// property's return type must match the getter it uses.
        /// </summary>
        public ulong IntrReadIOs
        {
            get { return GetAttributeULong(ATTRIBUTE_IntrReadIOs);}
        }

        public ulong IntrReadMB
        {
            get { return GetAttributeULong(ATTRIBUTE_IntrReadMB);}
        }

        public uint IntrSentCmds
        {
            get { return GetAttributeUInt(ATTRIBUTE_IntrSentCmds);}
        }

        public ulong IntrSentHSCmds
        {
            get { return GetAttributeULong(ATTRIBUTE_IntrSentHSCmds);}
        }

        public ulong IntrWriteIOs
        {
            get { return GetAttributeULong(ATTRIBUTE_IntrWriteIOs);}
        }

        public ulong IntrWriteMB
        {
            get { return GetAttributeULong(ATTRIBUTE_IntrWriteMB);}
        }

        public uint LLPort
        {
            get { return GetAttributeUInt(ATTRIBUTE_LLPort);}
        }

        public uint TgtRcvdCmds
        {
            get { return GetAttributeUInt(ATTRIBUTE_TgtRcvdCmds);}
        }

        public ulong TgtRcvdHSCmds
        {
            get { return GetAttributeULong(ATTRIBUTE_TgtRcvdHSCmds);}
        }

        public ulong TgtReadMB
        {
            get { return GetAttributeULong(ATTRIBUTE_TgtReadMB);}
        }

        public ulong TgtWriteMB
        {
            get { return GetAttributeULong(ATTRIBUTE_TgtWriteMB);}
        }

        public JBOD.LPortType Type
        {
            // The cast to JBOD.LPortType does not check the value, so a number with no named
            // member still comes back as an enum value.
            get { return (JBOD.LPortType)GetAttributeUInt(ATTRIBUTE_Type);}
        }
        
    }
}

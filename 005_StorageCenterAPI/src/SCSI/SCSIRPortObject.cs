/*
 * Represents a remote SCSI port record, type SCSII with subtype SCSII_DTPORT under the RemotePorts
 * XML key, adding command, I/O and row status fields to those inherited from SCSIPortObject. It is
 * keyed by four attributes, Instance, MibDevice, LPort and RPort, the first three shared with the
 * local port record; GetKeyAttributes and the specifier built in Get list the same four. Get
 * fetches one record through the inherited GetInternal, and GetBulk wraps each XmlNodeList from
 * GetBulkInternal in one object. The properties then read that record's attributes by name.
 */
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Virtualization;

namespace StorageCenterAPI.SCSI
{
    /// <summary>
    /// Uses the same OBJECT_TYPE as SCSILPortObject; only the subtype SCSII_DTPORT and the
    /// RemotePorts key set the two apart in requests.
    /// </summary>
    public class SCSIRPortObject : SCSIPortObject
    {
        #region Static Definitions

        /// <summary>
        /// Static definition: OBJECT_TYPE = SCSII
        /// </summary>
        protected static readonly string OBJECT_TYPE = "SCSII";
        /// <summary>
        /// Static definition: OBJECT_SUBTYPE = SCSII_DTPORT
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = "SCSII_DTPORT";
        /// <summary>
        /// Static definition: OBJECT_XML_KEY = RemotePorts
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "RemotePorts";

        #region Attributes
        /// <summary>
        /// Static definition: ATTRIBUTE_Cmds = Cmds
        /// </summary>
        public static readonly string ATTRIBUTE_Cmds = "Cmds";
        /// <summary>
        /// Static definition: ATTRIBUTE_CreatedTime = CreatedTime
        /// </summary>
        public static readonly string ATTRIBUTE_CreatedTime = "CreatedTime";
        /// <summary>
        /// Static definition: ATTRIBUTE_Discovered = Discovered
        /// </summary>
        public static readonly string ATTRIBUTE_Discovered = "Discovered";
        /// <summary>
        /// Static definition: ATTRIBUTE_HSCmds = HSCmds
        /// </summary>
        public static readonly string ATTRIBUTE_HSCmds = "HSCmds";
        /// <summary>
        /// Static definition: ATTRIBUTE_RPort = RPort
        /// </summary>
        public static readonly string ATTRIBUTE_RPort = "RPort";
        /// <summary>
        /// Static definition: ATTRIBUTE_ReadIOs = ReadIOs
        /// </summary>
        public static readonly string ATTRIBUTE_ReadIOs = "ReadIOs";
        /// <summary>
        /// Static definition: ATTRIBUTE_ReadMB = ReadMB
        /// </summary>
        public static readonly string ATTRIBUTE_ReadMB = "ReadMB";
        /// <summary>
        /// Static definition: ATTRIBUTE_RowStatus = RowStatus
        /// </summary>
        public static readonly string ATTRIBUTE_RowStatus = "RowStatus";
        /// <summary>
        /// Static definition: ATTRIBUTE_WriteIOs = WriteIOs
        /// </summary>
        public static readonly string ATTRIBUTE_WriteIOs = "WriteIOs";
        /// <summary>
        /// Static definition: ATTRIBUTE_WriteMB = WriteMB
        /// </summary>
        public static readonly string ATTRIBUTE_WriteMB = "WriteMB";
        #endregion

        #endregion

        #region Implementation

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            // Unlike the local port class, this subtype is set, so requests carry SCSII_DTPORT
            // rather than null.
            return OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            // RPort is the fourth key and the only one defined in this class; the order and set
            // match the specifier built in Get.
            return new List<string>(4){ATTRIBUTE_Instance, ATTRIBUTE_MibDevice, ATTRIBUTE_LPort, ATTRIBUTE_RPort};
        }

        #endregion

        /// <summary>
        /// Private, so outside code cannot construct one directly; GetBulk passes it the nodes of
        /// one record.
        /// </summary>
        private SCSIRPortObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        public static SCSIRPortObject Get(StorageCenter iSystemCom, uint iInstance, uint iMIBDevice, uint iLPort, uint iRPort, params string[] attributes)
        {
            Dictionary<string, string> tSpecifier = new Dictionary<string, string>(4);
            tSpecifier.Add(ATTRIBUTE_Instance, iInstance.ToString());
            tSpecifier.Add(ATTRIBUTE_MibDevice, iMIBDevice.ToString());
            tSpecifier.Add(ATTRIBUTE_LPort, iLPort.ToString());
            // Get(sc, 1, 2, 5, 7) sends Instance = "1", MibDevice = "2", LPort = "5", RPort = "7",
            // matching the capacity of 4 given above.
            tSpecifier.Add(ATTRIBUTE_RPort, iRPort.ToString());
            return GetInternal<SCSIRPortObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, tSpecifier, attributes);
        }

        public static List<SCSIRPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            List<SCSIRPortObject> tResult = new List<SCSIRPortObject>();
            List<XmlNodeList> tResultXmlNodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // Each XmlNodeList becomes one object, in order; an empty result yields an empty list.
            foreach (XmlNodeList tNodeList in tResultXmlNodeLists)
            {
                tResult.Add(new SCSIRPortObject(tNodeList));
            }
            return tResult;
        }

        /// <summary>
        /// The shorter overloads pass null for the attributes and filter and false for iDoSync,
        /// except this one, which forwards the caller's flag. A bare null second argument fits both
        /// the filter and the attribute overloads, so it must be cast.
        /// </summary>
        public static List<SCSIRPortObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        public static List<SCSIRPortObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<SCSIRPortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<SCSIRPortObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        public uint Commands
        {
            get { return GetAttributeUInt(ATTRIBUTE_Cmds);}
        }

        /// <summary>
        /// Returned as the raw attribute text; no date parsing happens here.
        /// </summary>
        public string CreatedTime
        {
            get { return GetAttributeString(ATTRIBUTE_CreatedTime);}
        }

        /// <summary>
        /// Read through GetAttributeBool, unlike the numeric counters around it.
        /// </summary>
        public bool Discovered
        {
            get { return GetAttributeBool(ATTRIBUTE_Discovered);}
        }

        public ulong HSCommands
        {
            get { return GetAttributeULong(ATTRIBUTE_HSCmds);}
        }

        public uint RPort
        {
            get { return GetAttributeUInt(ATTRIBUTE_RPort);}
        }

        public ulong ReadIOs
        {
            get { return GetAttributeULong(ATTRIBUTE_ReadIOs);}
        }

        public ulong ReadMB
        {
            get { return GetAttributeULong(ATTRIBUTE_ReadMB);}
        }

        public RowStatus RowStatus
        {
            // The cast to RowStatus does not check the value, so an unnamed number still comes
            // back as an enum value.
            get { return (RowStatus)GetAttributeUInt(ATTRIBUTE_RowStatus);}
        }

        public ulong WriteIOs
        {
            get { return GetAttributeULong(ATTRIBUTE_WriteIOs);}
        }

        public ulong WriteMB
        {
            get { return GetAttributeULong(ATTRIBUTE_WriteMB);}
        }

    }
}

using System;
using System.Collections.Generic;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.SCSI
{
    /// <summary>
    /// Provides an interface for the SCSIVolume class part of the Storage Center API
    /// </summary>
    /// <remarks>
    /// Historically logical units were named volumes. That is why this class
    /// is named SCSIVolumeObject
    /// </remarks>
    public class SCSIVolumeObject : GalnorenObject
    {
        /// <summary>
        /// Object type and subtype name this class in every request sent to the array. Changing
        /// either points all queries, method calls and deletes at a different object class.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "SCSIT";
        protected static readonly string OBJECT_SUBTYPE = "SCSIT_VOL";
        /// <summary>
        /// The element name under which each returned logical unit appears in the XML result.
        /// Results are split into one node list per object by this key.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "LogicalUnits";


        // Attribute Defintions

        public static readonly string ATTRIBUTE_AvgIOLatency             = "AvgIOLatency";
        public static readonly string ATTRIBUTE_AvgLatency                = "AvgLatency";
        public static readonly string ATTRIBUTE_AvgReadLatency            = "AvgReadLatency";
        public static readonly string ATTRIBUTE_AvgWriteLatency           = "AvgWriteLatency";
        public static readonly string ATTRIBUTE_AvgXferRdyLatency         = "AvgXferRdyLatency";
        public static readonly string ATTRIBUTE_BoundDevice               = "BoundDevice";
        public static readonly string ATTRIBUTE_Cylinders                 = "Cylinders";
        public static readonly string ATTRIBUTE_DeviceID                  = "DeviceID";
        public static readonly string ATTRIBUTE_Heads                     = "Heads";
        public static readonly string ATTRIBUTE_Instance                  = "Instance";
        public static readonly string ATTRIBUTE_LLDeviceID                = "LLDeviceID";
        public static readonly string ATTRIBUTE_LLSubsystem               = "LLSubsystem";
        public static readonly string ATTRIBUTE_LLSubsystemID             = "LLSubsystemID";
        public static readonly string ATTRIBUTE_LU                        = "LU";
        public static readonly string ATTRIBUTE_MaintDevID                = "MaintDevID";
        public static readonly string ATTRIBUTE_MaintID                   = "MaintID";
        public static readonly string ATTRIBUTE_MaxIOLatency              = "MaxIOLatency";
        public static readonly string ATTRIBUTE_MaxLatency                = "MaxLatency";
        public static readonly string ATTRIBUTE_MaxReadLatency             = "MaxReadLatency";
        public static readonly string ATTRIBUTE_MaxWriteLatency            = "MaxWriteLatency";
        public static readonly string ATTRIBUTE_MaxXferRdyLatency          = "MaxXferRdyLatency";
        public static readonly string ATTRIBUTE_MibDevice                 = "MibDevice";
        public static readonly string ATTRIBUTE_MinIOLatency              = "MinIOLatency";
        public static readonly string ATTRIBUTE_MinLatency                = "MinLatency";
        public static readonly string ATTRIBUTE_MinReadLatency             = "MinReadLatency";
        public static readonly string ATTRIBUTE_MinWriteLatency            = "MinWriteLatency";
        public static readonly string ATTRIBUTE_MinXferRdyLatency          = "MinXferRdyLatency";
        public static readonly string ATTRIBUTE_ModePage                  = "ModePage";
        public static readonly string ATTRIBUTE_OperatingDefinition       = "OperatingDefinition";
        public static readonly string ATTRIBUTE_PendingIO                  = "PendingIO";
        public static readonly string ATTRIBUTE_ProductRev                = "ProductRev";
        public static readonly string ATTRIBUTE_ReadIOPS                   = "ReadIOPS";
        public static readonly string ATTRIBUTE_ReadKBPS                   = "ReadKBPS";
        public static readonly string ATTRIBUTE_ReservationWWN             = "ReservationWWN";
        public static readonly string ATTRIBUTE_RestrictCap               = "RestrictCap";
        public static readonly string ATTRIBUTE_SectorsPerTrack            = "SectorsPerTrack";
        public static readonly string ATTRIBUTE_SerialNumber               = "SerialNumber";
        public static readonly string ATTRIBUTE_VPDID                      = "VPDID";
        public static readonly string ATTRIBUTE_VPDSystemID               = "VPDSystemID";
        public static readonly string ATTRIBUTE_WriteIOPS                 = "WriteIOPS";
        public static readonly string ATTRIBUTE_WriteKBPS                 = "WriteKBPS";


        // Methods  

        public static readonly string METHOD_modepage = "modepage";
        /// <summary>
        /// Method name passed to RunMethod by SetVPD. The casing must match what the array expects,
        /// so keep it as written.
        /// </summary>
        public static readonly string METHOD_SetVPD   = "setVPD";



        // GalnorenObject class functions --- 

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Instance, MibDevice and LU together identify one logical unit. Get filters on exactly
        /// these three, so changing this list means changing Get as well.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<String>() 
            { 
                ATTRIBUTE_Instance,
                ATTRIBUTE_MibDevice,
                ATTRIBUTE_LU,
            };
        }

        /// <summary>
        /// Constructor is private. Use static Get and GetBulk functions provided in the class
        /// </summary>
        private SCSIVolumeObject(System.Xml.XmlNodeList iNodes)
            : base(iNodes)
        {

        }



        // Class-Specific Factory Functions ---

        /// <summary>
        /// Provides individual access to a single object
        /// </summary>
        /// <param name="iSystemCom">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iInstance">The Instance attribute of the desired instance</param>
        /// <param name="iMIBDevice">The MibDevice attribute of the desired instance</param>
        /// <param name="iLogicalUnit">The LogicalUnit attribute of the desired instance</param>
        /// <returns></returns>
        public static SCSIVolumeObject Get(StorageCenter iSystemCom, UInt32 iInstance, UInt32 iMIBDevice, UInt32 iLogicalUnit)
        {
            // See what key-attributes are required. Craft a query to get this one instance
            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(3);

            // All three key attributes are sent as decimal strings, so the filter pins down a
            // single unit. For example, instance 2, device 5 and unit 0 become "2", "5" and "0".
            attributeFilter.Add(ATTRIBUTE_Instance, System.Convert.ToString(iInstance));
            attributeFilter.Add(ATTRIBUTE_MibDevice, System.Convert.ToString(iMIBDevice));
            attributeFilter.Add(ATTRIBUTE_LU, System.Convert.ToString(iLogicalUnit));

            // Send to the more generic Bulk function, which returns a list
            List<SCSIVolumeObject> outList = GetBulk(iSystemCom, null, attributeFilter, false);

            // Select the first entry from the list and return it
            SCSIVolumeObject returnObject = null;
            // An empty list means no unit matched the three keys. In that case the method returns
            // null rather than throwing, so callers must check for null.
            if (outList != null && outList.Count > 0)
                returnObject = outList[0];

            return returnObject;
        }


        /// <summary>
        /// Gets a list of objects from Storage Center using default request parameters
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <returns></returns>
        public static List<SCSIVolumeObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }


        /// <summary>
        /// Gets a list of objects from Storage Center using default request parameters
        /// </summary>
        /// <param name="iSystemCom">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iDoAsync"></param>
        /// <returns></returns>
        public static List<SCSIVolumeObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }


        /// <summary>
        /// Gets a list of objects from Storage Center using the supplied attribute filter
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iFilter">The filter against which Storage Center is requested to filter return values, based on a C# Dictionary<string, string></param>
        /// <returns></returns>
        public static List<SCSIVolumeObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets a list of objects from Storage Center using the supplied attribute list
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iAttributes">The list of attributes which API users want Storage Center to return for each object</param>
        /// <returns></returns>
        public static List<SCSIVolumeObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }


        /// <summary>
        /// Gets a list of objects from Storage Center using the supplied parameters
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iAttributes">The list of attributes which API users want Storage Center to return for each object</param>
        /// <param name="iFilter">The filter against which Storage Center is requested to filter return values, based on a C# Dictionary<string, string></param>
        /// <returns></returns>
        public static List<SCSIVolumeObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // The list starts empty, so a query that matches nothing yields an empty list, never
            // null.
            List<SCSIVolumeObject> outList = new List<SCSIVolumeObject>();

            // Return all results in their simplest form
            List<System.Xml.XmlNodeList> xmlNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // Convert all results to the desired format and return
            foreach (System.Xml.XmlNodeList iNodes in xmlNodes)
                outList.Add(new SCSIVolumeObject(iNodes));

            return outList;
        }

        /// <summary>
        /// Regex variant of GetBulk. Each XMLFilter carries its own match mode instead of the exact
        /// match that the dictionary filter uses.
        /// </summary>
        public static List<SCSIVolumeObject> GetBulkRegEx(StorageCenter iSystemObj, List<XMLFilter> iFilter)
        {
            return GetBulkRegEx(iSystemObj, null, iFilter);
        }

        /// <summary>
        /// Always runs synchronously; this overload has no async option. A null attribute list
        /// requests all attributes.
        /// </summary>
        public static List<SCSIVolumeObject> GetBulkRegEx(StorageCenter iSystemObj, string[] iAttributes, List<XMLFilter> iFilter)
        {
            List<SCSIVolumeObject> outList = new List<SCSIVolumeObject>();

            // Return all results in their simplest form
            List<System.Xml.XmlNodeList> xmlNodes = GetBulkInternalRegEx(iSystemObj, iAttributes, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // Convert all results to the desired format and return
            foreach (System.Xml.XmlNodeList iNodes in xmlNodes)
                outList.Add(new SCSIVolumeObject(iNodes));

            return outList;
        }

        /// <summary>
        /// Gets Logical Units that are non-system and represented to a HyperV system.
        /// <para>This function ensures that the returned Physical Disks are created via our virtualization software.</para>
        /// </summary>
        /// <param name="iSystemObj"></param>
        /// <returns></returns>
        public static List<SCSIVolumeObject> GetBulkForHyperVirtualizationOnly(StorageCenter iSystemObj)
        {
            // Lists the units whose LLSubsystemID matches one of two fixed values, using a single
            // regex filter.
            List<XMLFilter> iFilter = new List<XMLFilter>();

            // Filter on the low-level subsystem ID
            iFilter.Add(new XMLFilter(SCSIVolumeObject.ATTRIBUTE_LLSubsystemID, string.Format("{0:}|{1}", 79, 15), RegExEnum.RegexMatch));

            return SCSIVolumeObject.GetBulkRegEx(iSystemObj, iFilter);

        }


        // Attributes ---

        public UInt32 AverageReadLatency                            { get { return GetAttributeUInt  (ATTRIBUTE_AvgReadLatency); } }
        public UInt32 AverageWriteLatency                           { get { return GetAttributeUInt  (ATTRIBUTE_AvgWriteLatency); } }
        public UInt32 AverageXferReadyLatency                       { get { return GetAttributeUInt  (ATTRIBUTE_AvgXferRdyLatency); } }
        public UInt32 BoundDevice                                   { get { return GetAttributeUInt  (ATTRIBUTE_BoundDevice); } }
        public UInt32 Cylinders                                     { get { return GetAttributeUInt  (ATTRIBUTE_Cylinders); } }
        public string DeviceID                                      { get { return GetAttributeString(ATTRIBUTE_DeviceID); } }
        public UInt32 Heads                                         { get { return GetAttributeUInt  (ATTRIBUTE_Heads); } }
        public UInt32 Instance                                      { get { return GetAttributeUInt  (ATTRIBUTE_Instance); } }
        public UInt32 LLDeviceID                                    { get { return GetAttributeUInt  (ATTRIBUTE_LLDeviceID); } }
        public string LLSubsystem                                   { get { return GetAttributeString(ATTRIBUTE_LLSubsystem); } }
        public UInt32 LLSubsystemID                                 { get { return GetAttributeUInt  (ATTRIBUTE_LLSubsystemID); } }
        public UInt32 LU                                            { get { return GetAttributeUInt  (ATTRIBUTE_LU); } }
        /// <summary>
        /// Setting MaintID only changes the locally held attribute. Nothing in this property sends
        /// the change to the array.
        /// </summary>
        public UInt32 MaintID
        {
            get { return GetAttributeUInt(ATTRIBUTE_MaintID); }
            set { SetAttributeUInt(ATTRIBUTE_MaintID, value); }
        }
        /// <summary>
        /// Maximum read latency in Microseconds since last read operation
        /// </summary>
        public UInt32 MaxReadLatency                                { get { return GetAttributeUInt  (ATTRIBUTE_MaxReadLatency); } }
        /// <summary>
        /// Maximum write latency in Microseconds since last write operation
        /// </summary>
        public UInt32 MaxWriteLatency                               { get { return GetAttributeUInt  (ATTRIBUTE_MaxWriteLatency); } }
        public UInt32 MaxXferReadyLatency                           { get { return GetAttributeUInt  (ATTRIBUTE_MaxXferRdyLatency); } }
        public UInt32 MIBDevice                                     { get { return GetAttributeUInt  (ATTRIBUTE_MibDevice); } }        
        /// <summary>
        /// Minimum read latency in Microseconds since last read operation
        /// </summary>
        public UInt32 MinReadLatency                                { get { return GetAttributeUInt  (ATTRIBUTE_MinReadLatency); } }
        /// <summary>
        /// Minimum write latency in Microseconds since last write operation
        /// </summary>
        public UInt32 MinWriteLatency                               { get { return GetAttributeUInt  (ATTRIBUTE_MinWriteLatency); } }
        public UInt32 MinXferReadyLatency                           { get { return GetAttributeUInt  (ATTRIBUTE_MinXferRdyLatency); } }
        public UInt32 ModePage                                      { get { return GetAttributeUInt  (ATTRIBUTE_ModePage); } }
        public string OperatingDefinition                           { get { return GetAttributeString(ATTRIBUTE_OperatingDefinition); } }
        public UInt32 PendingIO                                     { get { return GetAttributeUInt  (ATTRIBUTE_PendingIO); } }
        public string ProductRev                                    { get { return GetAttributeString(ATTRIBUTE_ProductRev); } }
        public UInt32 ReadIOPS                                      { get { return GetAttributeUInt  (ATTRIBUTE_ReadIOPS); } }
        public UInt32 ReadKBPS                                      { get { return GetAttributeUInt  (ATTRIBUTE_ReadKBPS); } }
        public string ReservationWWN                                { get { return GetAttributeString(ATTRIBUTE_ReservationWWN); } }
        /// <summary>
        /// The array stores this flag as 1 or 0. A missing value reads as false.
        /// </summary>
        public bool RestrictCap
        {
            get { return GetAttributeBool(ATTRIBUTE_RestrictCap, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_RestrictCap, value, 1, 0); }
        }
        public UInt32 SectorsPerTrack                               { get { return GetAttributeUInt  (ATTRIBUTE_SectorsPerTrack); } }
        public string SerialNumber                                  { get { return GetAttributeString(ATTRIBUTE_SerialNumber); } }
        /// <summary>
        /// Read-only here. To change it, call SetVPD, which updates VPDID and VPDSystemID together
        /// in one method call.
        /// </summary>
        public UInt32 VitalProductDataID                            { get { return GetAttributeUInt  (ATTRIBUTE_VPDID); } }
        public UInt32 VPDSystemID                                   { get { return GetAttributeUInt  (ATTRIBUTE_VPDSystemID); } }
        public UInt32 WriteIOPS                                     { get { return GetAttributeUInt  (ATTRIBUTE_WriteIOPS); } }
        public UInt32 WriteKBPS                                     { get { return GetAttributeUInt  (ATTRIBUTE_WriteKBPS); } }


        /// <summary>
        /// Sends both product data IDs to the array in a single setVPD call on this unit. For
        /// example, vpdId 10 and vpdSysId 3 go as VPDID="10" and VPDSystemID="3". The return value
        /// is RunMethod's result; this object's cached VPD attributes are not refreshed here.
        /// </summary>
        public bool SetVPD(StorageCenter iSystemCom, UInt32 vpdId, UInt32 vpdSysId)
        {
            Dictionary<string, string> iAttributes = new Dictionary<string, string>();
            // Both attributes are always sent together, so one cannot be set without also
            // supplying the other.
            iAttributes.Add(ATTRIBUTE_VPDID, vpdId.ToString());
            iAttributes.Add(ATTRIBUTE_VPDSystemID, vpdSysId.ToString());

            return RunMethod(iSystemCom, METHOD_SetVPD, iAttributes);
        }
    }
}

namespace StorageCenterAPI.StorageSystem
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using StorageCenterAPI.XML;

    /// <summary>
    /// Wraps one controller of the array. It is keyed by Index alone, and it exposes network
    /// settings, version fields and the reboot, reset and shutdown counters.
    /// </summary>
    public class ControllerObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "CONTROLLER";
        /// <summary>
        /// No value is assigned, so the subtype sent with requests is null. Requests for this type
        /// are therefore made by type only.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "Controller";

        public static readonly string ATTRIBUTE_BuildDescr = "BuildDescr";
        public static readonly string ATTRIBUTE_BuildHost = "BuildHost";
        public static readonly string ATTRIBUTE_BuildTime = "BuildTime";
        public static readonly string ATTRIBUTE_CapabilityIndex = "CapabilityIndex";
        public static readonly string ATTRIBUTE_CapabilitySubsystemID = "CapabilitySubsystemID";
        public static readonly string ATTRIBUTE_Contact = "Contact";
        public static readonly string ATTRIBUTE_ControllerIndex = "ControllerIndex";
        public static readonly string ATTRIBUTE_DNSServer = "DNSServer";
        public static readonly string ATTRIBUTE_DNS2Server = "DNS2Server";
        public static readonly string ATTRIBUTE_DomainName = "DomainName";
        public static readonly string ATTRIBUTE_Eth0Gateway = "Eth0Gateway";
        public static readonly string ATTRIBUTE_Eth0LinkSpeedDuplex = "Eth0LinkSpeedDuplex";
        public static readonly string ATTRIBUTE_Eth0NetMask = "Eth0NetMask";
        public static readonly string ATTRIBUTE_Eth1 = "Eth1";
        public static readonly string ATTRIBUTE_Eth1Gateway = "Eth1Gateway";
        public static readonly string ATTRIBUTE_Eth1LinkSpeedDuplex = "Eth1LinkSpeedDuplex";
        public static readonly string ATTRIBUTE_Eth1NetMask = "Eth1NetMask";
        public static readonly string ATTRIBUTE_Failed = "Failed";
        public static readonly string ATTRIBUTE_HardwareSN = "HardwareSN";
        /// <summary>
        /// The wire name "IP" backs the Eth0IP property, and "Eth1" backs Eth1IP. Both are
        /// asymmetric with the other Eth0 and Eth1 keys.
        /// </summary>
        public static readonly string ATTRIBUTE_IP = "IP";
        public static readonly string ATTRIBUTE_IPCPort = "IPCPort";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LastBootTime = "LastBootTime";
        public static readonly string ATTRIBUTE_LastPHDumpTime = "LastPHDumpTime";
        public static readonly string ATTRIBUTE_Leader = "Leader";
        public static readonly string ATTRIBUTE_Location = "Location";
        public static readonly string ATTRIBUTE_LogFileID = "LogFileID";
        public static readonly string ATTRIBUTE_Name = "Name";
        public static readonly string ATTRIBUTE_Notes = "Notes";
        public static readonly string ATTRIBUTE_Reboot = "Reboot";
        public static readonly string ATTRIBUTE_Rebooted = "Rebooted";
        public static readonly string ATTRIBUTE_Reset = "Reset";
        public static readonly string ATTRIBUTE_Shutdown = "Shutdown";
        public static readonly string ATTRIBUTE_SystemSN = "SystemSN";
        public static readonly string ATTRIBUTE_VersionBuild = "VersionBuild";
        public static readonly string ATTRIBUTE_VersionMajor = "VersionMajor";
        public static readonly string ATTRIBUTE_VersionMinor = "VersionMinor";
        public static readonly string ATTRIBUTE_VersionPatch = "VersionPatch";

        /// <summary>
        /// METHOD_Capability is declared but not invoked anywhere in this class. Only METHOD_Kill
        /// is used, by kill.
        /// </summary>
        public static readonly string METHOD_Capability = "capability";
        public static readonly string METHOD_Kill = "Kill";

        /// <summary>
        /// This must be implemented by the subclass to specify its Galnoren type.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// This must be implemented by the subclass to specify its Galnoren subtype.
        /// </summary>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        //This is a list of attributes that make up the key. 
        protected override List<string> GetKeyAttributes()
        {
            // Index is the key attribute, not ControllerIndex. Get also looks up by Index.
            return new List<string>() { ATTRIBUTE_Index };
        }

        /// <summary>
        /// This constructor is private, to force object construction through the Get method.  The Get method allows errors to be
        /// passed back in the returned object.
        /// </summary>
        private ControllerObject(XmlNodeList iNodes) : base(iNodes) { }

        /// <summary>
        /// Gets a ControllerObject object from the Galnoren system looking up the object based on the value of its key attributes.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iIndex">The instance number of the object to get.</param>
        /// <param name="attributes">A list of 0 or more attributes to return</param>
        /// <returns>The GalnorenObject created from the retrieved data. If there is an error, the ErrorCode and ErrorMessage  
        /// properties of the returned GalnorenObject are set.  
        /// </returns>
        public static ControllerObject Get(StorageCenter iSystemCom,
                                        uint iIndex,
                                        params string[] attributes)
        {
            Dictionary<string, string> lookup = new Dictionary<string, string>(1);
            lookup.Add(ATTRIBUTE_Index, iIndex.ToString());

            return GetInternal<ControllerObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lookup, attributes);
        }

        /// <summary>
        /// Gets a group of ControllerObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iAttributes">Specify the list of attributes to get. Set to null for the default set.</param>
        /// <param name="iFilter">A dictionary with key value pairs that specify the attribute and value to use to filter the objects returned</param>
        /// <returns>A List of ControllerObject objects.</returns>
        public static List<ControllerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<ControllerObject> objectList = new List<ControllerObject>();
            List<XmlNodeList> nodeList = GetBulkInternal(iSystemCom,
                                                     iAttributes,
                                                     iFilter,
                                                     iDoAsync,
                                                     OBJECT_TYPE,
                                                     OBJECT_SUBTYPE,
                                                     OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in nodeList)
            {
                objectList.Add(new ControllerObject(nodes));
            }
            return objectList;
        }
        #region overloaded bulk methods

        /// <summary>
        /// Gets a group of ControllerObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iDoAsync">Specifies whether to use an async or sync method to retrieve the XML data.</param>
        /// <returns>A List of ControllerObject objects.</returns>
        public static List<ControllerObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Gets a group of ControllerObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iFilter">A dictionary with key value pairs that specify the attribute and value to use to filter the objects returned</param>
        /// <returns>A List of ControllerObject objects.</returns>
        public static List<ControllerObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets a group of ControllerObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iAttributes">Specify the list of attributes to get. Set to null for the default set.</param>
        /// <returns>A List of ControllerObject objects.</returns>
        public static List<ControllerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Gets a group of ControllerObject objects from this storge center.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <returns>A List of ControllerObject objects.</returns>
        public static List<ControllerObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion

        /// <summary>
        /// Delete this system object.
        /// </summary>
        /// <returns>True when the response is successful, otherwise False.</returns>
        public bool DeleteObject(StorageCenter iSystemCom)
        {
            // The deletion targets the record identified by this object's key attributes.
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// Delete all controller objects.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <returns>True on success, otherwise False</returns>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            //get all the objects and delete them.
            List<ControllerObject> ocList = GetBulk(iSystemCom);

            // This check stops at the first failed delete, so controllers earlier in the list stay
            // deleted. There is no rollback.
            if (ocList == null) { return false; }

            foreach (ControllerObject oc in ocList)
            {
                if (!oc.DeleteObject(iSystemCom))
                {
                    // The error is reported through the shared StorageCenter object rather than
                    // the return value alone.
                    iSystemCom.ErrorString = "Error deleting all controller objects";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Create a new controller object
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iAttributes">A list of attribute/value pairs for the object to create.</param>
        /// <returns>The ControllerObject created. If there is an error, the returned object is Null.</returns>
        public static ControllerObject Create(StorageCenter iSystemCom, Dictionary<string, string> iAttributes)
        {
            // Creation goes through the type only, with no subtype, which matches the null
            // OBJECT_SUBTYPE.
            XMLResult xr = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, iAttributes);
            ControllerObject context = null;
            // A null result or a nonzero ErrorCode both yield a null return. Unlike Get, no error
            // object comes back.
            if ((xr != null) && (xr.ErrorCode == 0))
            {
                foreach (XmlNode node in xr.GetNodes())
                {
                    // This uses a case-insensitive match on the element name. Only the first
                    // matching node is used, and any others are ignored.
                    if (String.Compare(node.Name, OBJECT_XML_KEY, true) == 0)
                    {
                        context = new ControllerObject(node.ChildNodes);
                        break;
                    }
                }
            }
            return context;
        }

        /// <summary>
        /// Create a new controller object.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <param name="iController">A controller object.</param>
        /// <returns>The ControllerObject created. If there is an error, the returned object is Null.</returns>
        public static ControllerObject Create(StorageCenter iSystemCom, ControllerObject iController)
        {
            // This copies every attribute of iController into the create request, including its
            // key attributes.
            return Create(iSystemCom, iController.GetAllAttributesDirect());
        }

        /// <summary>
        /// Implements the method kill on this controller.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter object that specifies the target Galnoren system.</param>
        /// <returns>True on success, otherwise False</returns>
        public bool kill(StorageCenter iSystemCom)
        {
            // This invokes the method on the server against this controller's key.
            return RunMethod(iSystemCom, METHOD_Kill);
        }

        #region attribute properties

        /// <summary>
        /// Gets the BuildDescr attribute.
        /// 
        /// </summary>
        public string BuildDescription
        {
            get { return GetAttributeString(ATTRIBUTE_BuildDescr); }
        }
        /// <summary>
        /// Gets the BuildHost attribute.
        /// 
        /// </summary>
        public string BuildHost
        {
            get { return GetAttributeString(ATTRIBUTE_BuildHost); }
        }
        /// <summary>
        /// Gets the BuildTime attribute.
        /// 
        /// </summary>
        public string BuildTime
        {
            get { return GetAttributeString(ATTRIBUTE_BuildTime); }
        }
        /// <summary>
        /// Gets/sets the CapabilityIndex attribute.
        /// Supported on Client: Create, Update
        /// 
        /// </summary>
        public int CapabilityIndex
        {
            get { return GetAttributeInt(ATTRIBUTE_CapabilityIndex); }
            set { SetAttributeInt(ATTRIBUTE_CapabilityIndex, value); }
        }
        /// <summary>
        /// Gets/sets the CapabilitySubsystemID attribute.
        /// Supported on Client: Create, Update
        /// 
        /// </summary>
        public int CapabilitySubsystemID
        {
            get { return GetAttributeInt(ATTRIBUTE_CapabilitySubsystemID); }
            set { SetAttributeInt(ATTRIBUTE_CapabilitySubsystemID, value); }
        }
        /// <summary>
        /// Gets/sets the Contact attribute.
        /// 
        /// </summary>
        public string Contact
        {
            get { return GetAttributeString(ATTRIBUTE_Contact); }
            set { SetAttributeString(ATTRIBUTE_Contact, value); }
        }
        /// <summary>
        /// Gets the ControllerIndex attribute.
        /// 
        /// </summary>
        public uint ControllerIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_ControllerIndex); }
        }
        /// <summary>
        /// Gets/sets the DNSServer attribute.
        /// 
        /// </summary>
        public string DNSServer
        {
            get { return GetAttributeString(ATTRIBUTE_DNSServer); }
            set { SetAttributeString(ATTRIBUTE_DNSServer, value); }
        }
        /// <summary>
        /// Gets/sets the DNS2Server attribute.
        /// 
        /// </summary>
        public string DNS2Server
        {
            get { return GetAttributeString(ATTRIBUTE_DNS2Server); }
            set { SetAttributeString(ATTRIBUTE_DNS2Server, value); }
        }
        /// <summary>
        /// Gets/sets the DomainName attribute.
        /// 
        /// </summary>
        public string DomainName
        {
            get { return GetAttributeString(ATTRIBUTE_DomainName); }
            set { SetAttributeString(ATTRIBUTE_DomainName, value); }
        }
        /// <summary>
        /// Gets/sets the Eth0IP attribute.
        /// 
        /// </summary>
        public string Eth0IP
        {
            get { return GetAttributeString(ATTRIBUTE_IP); }
            set { SetAttributeString(ATTRIBUTE_IP, value); }
        }
        /// <summary>
        /// Gets/sets the Eth0Gateway attribute.
        /// 
        /// </summary>
        public string Eth0Gateway
        {
            get { return GetAttributeString(ATTRIBUTE_Eth0Gateway); }
            set { SetAttributeString(ATTRIBUTE_Eth0Gateway, value); }
        }
        /// <summary>
        /// Gets/sets the Eth0SpeedDuplex attribute.
        /// 
        /// </summary>
        public int Eth0LinkSpeedDuplex
        {
            get { return GetAttributeInt(ATTRIBUTE_Eth0LinkSpeedDuplex); }
            set { SetAttributeInt(ATTRIBUTE_Eth0LinkSpeedDuplex, value); }
        }
        /// <summary>
        /// Gets/sets the Eth0NetMask attribute.
        /// 
        /// </summary>
        public string Eth0NetMask
        {
            get { return GetAttributeString(ATTRIBUTE_Eth0NetMask); }
            set { SetAttributeString(ATTRIBUTE_Eth0NetMask, value); }
        }
        /// <summary>
        /// Gets/sets the Eth1IP attribute.
        /// 
        /// </summary>
        public string Eth1IP
        {
            get { return GetAttributeString(ATTRIBUTE_Eth1); }
            set { SetAttributeString(ATTRIBUTE_Eth1, value); }
        }
        /// <summary>
        /// Gets/sets the Eth1NetMask attribute.
        /// 
        /// </summary>
        public string Eth1NetMask
        {
            get { return GetAttributeString(ATTRIBUTE_Eth1NetMask); }
            set { SetAttributeString(ATTRIBUTE_Eth1NetMask, value); }
        }
        /// <summary>
        /// Gets/sets the Eth1Gateway attribute.
        /// 
        /// </summary>
        public string Eth1Gateway
        {
            get { return GetAttributeString(ATTRIBUTE_Eth1Gateway); }
            set { SetAttributeString(ATTRIBUTE_Eth1Gateway, value); }
        }
        /// <summary>
        /// Gets/sets the Eth1SpeedDuplex attribute.
        /// 
        /// </summary>
        public int Eth1LinkSpeedDuplex
        {
            get { return GetAttributeInt(ATTRIBUTE_Eth1LinkSpeedDuplex); }
            set { SetAttributeInt(ATTRIBUTE_Eth1LinkSpeedDuplex, value); }
        }
        /// <summary>
        /// Gets the Failed attribute.
        /// 
        /// </summary>
        public bool IsFailed
        {
            // The bool getters map 1 to true and 0 to false, and fall back to false for any other
            // or missing value.
            get { return GetAttributeBool(ATTRIBUTE_Failed, 1, 0, false); }
        }
        /// <summary>
        /// Gets the HardwareSN attribute.
        /// 
        /// </summary>
        public uint HardwareSN
        {
            get { return GetAttributeUInt(ATTRIBUTE_HardwareSN); }
        }
        /// <summary>
        /// Gets/sets the IPCPort attribute.
        /// The port that the storage center is using for IPC Communication. Change only with instruction.
        /// </summary>
        public int IPCPort
        {
            get { return GetAttributeInt(ATTRIBUTE_IPCPort); }
            set 
            {
                //see that the port number is in the allowable range.
                if(value > 0 && value < 65535) SetAttributeInt(ATTRIBUTE_IPCPort, value); 
            }
        }
        /// <summary>
        /// Gets the Index attribute.
        /// 
        /// </summary>
        public uint Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }
        /// <summary>
        /// Gets the LastBootTime attribute.
        /// 
        /// </summary>
        public string LastBootTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastBootTime); }
        }
        /// <summary>
        /// Gets the LastBootTime attribute.
        /// 
        /// </summary>
        public DateTime LastBootTimeDate
        {
            // This parses the same raw string as LastBootTime. The parsing rules belong to
            // TimestampToDate.
            get { return TimestampToDate(GetAttributeString(ATTRIBUTE_LastBootTime)); }
        }
        /// <summary>
        /// Gets the LastPHDumpTime attribute.
        /// 
        /// </summary>
        public string LastPhoneHomeDumpTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastPHDumpTime); }
        }
        /// <summary>
        /// Gets the LastPHDumpTime attribute.
        /// 
        /// </summary>
        public DateTime LastPhoneHomeDumpTimeDate
        {
            get { return TimestampToDate(GetAttributeString(ATTRIBUTE_LastPHDumpTime)); }
        }
        /// <summary>
        /// Gets the Leader attribute.
        /// 
        /// </summary>
        public bool isLeader
        {
            get { return GetAttributeBool(ATTRIBUTE_Leader, 1, 0, false); }
        }
        /// <summary>
        /// Gets/sets the Location attribute.
        /// Supported on Client: Create, Update
        /// 
        /// </summary>
        public string Location
        {
            get { return GetAttributeString(ATTRIBUTE_Location); }
            set { SetAttributeString(ATTRIBUTE_Location, value); }
        }
        /// <summary>
        /// Gets/sets the LogFileID attribute.
        /// 
        /// </summary>
        public int LogFileID
        {
            get { return GetAttributeInt(ATTRIBUTE_LogFileID); }
            set { SetAttributeInt(ATTRIBUTE_LogFileID, value); }
        }
        /// <summary>
        /// Gets/sets the Name attribute.
        /// 
        /// </summary>
        public string Name
        {
            get { return GetAttributeString(ATTRIBUTE_Name); }
            set { SetAttributeString(ATTRIBUTE_Name, value); }
        }
        /// <summary>
        /// Gets/sets the Notes attribute.
        /// Supported on Client: Create, Update
        /// 
        /// </summary>
        public string Notes
        {
            get { return GetAttributeString(ATTRIBUTE_Notes); }
            set { SetAttributeString(ATTRIBUTE_Notes, value); }
        }
        /// <summary>
        /// Gets/sets the Reboot attribute.
        /// Set to 0..max to initiate a reboot. max = 2^32-1
        /// </summary>
        public int Reboot
        {
            get { return GetAttributeInt(ATTRIBUTE_Reboot); }
            set { SetAttributeInt(ATTRIBUTE_Reboot, value); }
        }
        /// <summary>
        /// Gets/sets the Rebooted attribute.
        /// 
        /// </summary>
        public bool Rebooted
        {
            get { return GetAttributeBool(ATTRIBUTE_Rebooted, 1, 0, false); }
            // This writes 1 for true and 0 for false, the same mapping the getter reads.
            set { SetAttributeBool(ATTRIBUTE_Rebooted, value, 1, 0); }
        }
        /// <summary>
        /// Gets/sets the Reset attribute.
        /// Set to 0..max to initiate a reset. max = 2^32-1
        /// </summary>
        public int Reset
        {
            get { return GetAttributeInt(ATTRIBUTE_Reset); }
            set { SetAttributeInt(ATTRIBUTE_Reset, value); }
        }
        /// <summary>
        /// Gets/sets the Shutdown attribute.
        /// Increment this to initiate a distributed shutdown
        /// </summary>
        public int Shutdown
        {
            get { return GetAttributeInt(ATTRIBUTE_Shutdown); }
            set { SetAttributeInt(ATTRIBUTE_Shutdown, value); }
        }
        /// <summary>
        /// Gets the SystemSN attribute.
        /// 
        /// </summary>
        public uint SystemSN
        {
            get { return GetAttributeUInt(ATTRIBUTE_SystemSN); }
        }
        /// <summary>
        /// Return a formated verstion string SOFTWARE.SOFTWARE_PROJECT.PATCH
        /// </summary>
        public string VersionString
        {
            // Each part is the raw attribute string. For major 6, minor 3, patch 10 the result is
            // "6.3.10".
            get { return String.Format("{0}.{1}.{2}", VersionMajor, VersionMinor, VersionPatch); }
        }
        /// <summary>
        /// Return a formated verstion string SOFTWARE.SOFTWARE_PROJECT.PATCH.BUILD
        /// </summary>
        public string VersionStringLong
        {
            get { return String.Format("{0}.{1}.{2}.{3}", VersionMajor, VersionMinor, VersionPatch, VersionBuild); }
        }
        /// <summary>
        /// Gets a Version object representing the version of the storage center
        /// </summary>
        public Version Version
        {
            // The Version constructor throws if any part is empty or not numeric, for example when
            // the version attributes were not fetched.
            get { return new Version(this.VersionStringLong); }
        }
        /// <summary>
        /// Gets the VersionBuild attribute.
        /// 
        /// </summary>
        public string VersionBuild
        {
            get { return GetAttributeString(ATTRIBUTE_VersionBuild); }
        }
        /// <summary>
        /// Gets the VersionMajor attribute.
        /// 
        /// </summary>
        public string VersionMajor
        {
            get { return GetAttributeString(ATTRIBUTE_VersionMajor); }
        }
        /// <summary>
        /// Gets the VersionMinor attribute.
        /// 
        /// </summary>
        public string VersionMinor
        {
            get { return GetAttributeString(ATTRIBUTE_VersionMinor); }
        }
        /// <summary>
        /// Gets the VersionPatch attribute.
        /// 
        /// </summary>
        public string VersionPatch
        {
            get { return GetAttributeString(ATTRIBUTE_VersionPatch); }
        }
        /// <summary>
        /// Gets the VersionBuild attribute.
        /// 
        /// </summary>
        public int VersionBuildInt
        {
            get {
                int v;
                // TryParse leaves v at 0 on failure. A missing or non-numeric build therefore
                // reads as 0, with no error.
                int.TryParse(GetAttributeString(ATTRIBUTE_VersionBuild),out v);
                return v; 
            }
        }
        /// <summary>
        /// Gets the VersionMajor attribute.
        /// 
        /// </summary>
        public int VersionMajorInt
        {
            get {
                int v;
                // A missing or unparsable major version reads as 0.
                int.TryParse(GetAttributeString(ATTRIBUTE_VersionMajor), out v);
                return v; 
            }
        }
        /// <summary>
        /// Gets the VersionMinor attribute.
        /// 
        /// </summary>
        public int VersionMinorInt
        {
            get
            {
                int v;
                // A missing or unparsable minor version reads as 0.
                int.TryParse(GetAttributeString(ATTRIBUTE_VersionMinor), out v);
                return v; 
            }
        }
        /// <summary>
        /// Gets the VersionPatch attribute.
        /// 
        /// </summary>
        public int VersionPatchInt
        {
            get
            {
                int v;
                // A missing or unparsable patch version reads as 0.
                int.TryParse(GetAttributeString(ATTRIBUTE_VersionPatch), out v);
                return v; 
            }
        }
        /// <summary>
        /// Return a formated build version string VersionMajor.VersionMinor.VersionPatch.VersionBuild
        /// </summary>
        public string ReleaseVersion
        {
            // This produces the same string as VersionStringLong.
            get { return String.Format("{0}.{1}.{2}.{3}", VersionMajor, VersionMinor, VersionPatch, VersionBuild); }
        }
        #endregion
    }
}

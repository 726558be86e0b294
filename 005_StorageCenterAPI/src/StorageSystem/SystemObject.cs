using System;
using System.Xml;
using System.Collections.Generic;

namespace StorageCenterAPI.StorageSystem
{
    /// <summary>
    /// A system object representing the storage system.
    /// </summary>
    public class SystemObject : GalnorenObject
    {
        /// <summary>
        /// The type string sent to the array to address this object; it comes from OBJECT_TYPE, so
        /// change that constant rather than this method.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// OBJECT_SUBTYPE is null here, so requests for the system object carry no subtype, unlike
        /// the disk class and disk pool objects.
        /// </summary>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// The serial number is the only key attribute, so it is what identifies this object when
        /// it is read back or updated.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_SystemSN };
        }

        #region Internal Data
        /// <summary>
        /// The type of the Storage Center object.
        /// </summary>
        protected static readonly String OBJECT_TYPE = "SYSTEM";

        /// <summary>
        /// The subtype of the Storage Center object.
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE = null;

        /// <summary>
        /// The key for the subtype in the XML data.
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = "System";

        /// <summary>
        /// The Name attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_Name = "Name";

        /// <summary>
        /// The Contact attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_Contact = "Contact";

        /// <summary>
        /// The Location attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_Location = "Location";

        /// <summary>
        /// The MailServer attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_MailServer = "MailServer";
        
        /// <summary>
        /// The Notes attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_Notes = "Notes";
        
        /// <summary>
        /// The SystemSN attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_SystemSN = "SystemSN";
        
        /// <summary>
        /// The ManagementIP attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_ManagementIP = "ManagementIP";
        
        /// <summary>
        /// The PhoneHome attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_PhoneHome = "PhoneHome";
        
        /// <summary>
        /// The AddEnabled attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_AddEnabled = "AddEnabled";
        
        /// <summary>
        /// The ControllerIDParam attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_ControllerIDParam = "ControllerIDParam";
        
        /// <summary>
        /// The IPParam attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_IPParam = "IPParam";
        
        /// <summary>
        /// The PortParam attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_PortParam = "PortParam";
        
        /// <summary>
        /// The XEth0Addr attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_XEth0Addr = "XEth0Addr";
        
        /// <summary>
        /// The XIPPort attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_XIPPort = "XIPPort";
        
        /// <summary>
        /// The XEth1Addr attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_XEth1Addr = "XEth1Addr";
        
        /// <summary>
        /// The XEth0NetMask attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_XEth0NetMask = "XEth0NetMask";
        
        /// <summary>
        /// The XEth1NetMask attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_XEth1NetMask = "XEth1NetMask";
        
        /// <summary>
        /// The XEth0Gateway attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_XEth0Gateway = "XEth0Gateway";
        
        /// <summary>
        /// The XEth1Gateway attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_XEth1Gateway = "XEth1Gateway";
        
        /// <summary>
        /// The XDomainName attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_XDomainName = "XDomainName";
        
        /// <summary>
        /// The XDNSServer attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_XDNSServer = "XDNSServer";
        
        /// <summary>
        /// The ManagementIP2 attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_ManagementIP2 = "ManagementIP2";
        
        /// <summary>
        /// The NodeScope attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_NodeScope = "NodeScope";
        
        /// <summary>
        /// The IOGeneratorDisableMask attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_IOGeneratorDisableMask = "IOGeneratorDisableMask";
        
        /// <summary>
        /// The ConfigStoreOriginatorHsn attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_ConfigStoreOriginatorHsn = "ConfigStoreOriginatorHsn";
        
        /// <summary>
        /// The IOGeneratorDisableMaskTracks attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_IOGeneratorDisableMaskTracks = "IOGeneratorDisableMaskTracks";
        
        /// <summary>
        /// The OperationMode attribute name.
        /// </summary>
        public static readonly String ATTRIBUTE_OperationMode = "OperationMode";

        #region Methods
        /// <summary>
        /// The Unprepare method name.
        /// </summary>
        public static readonly String METHOD_Unprepare = "Unprepare";
        
        /// <summary>
        /// The Prepare method name.
        /// </summary>
        public static readonly String METHOD_Prepare = "Prepare";
        
        /// <summary>
        /// The Join method name.
        /// </summary>
        public static readonly String METHOD_Join = "Join";
        
        /// <summary>
        /// The Disjoin method name.
        /// </summary>
        public static readonly String METHOD_Disjoin = "Disjoin";
        
        /// <summary>
        /// The Shutdown method name.
        /// </summary>
        public static readonly String METHOD_Shutdown = "Shutdown";
        
        /// <summary>
        /// The ShutdownReset method name.
        /// </summary>
        public static readonly String METHOD_ShutdownReset = "ShutdownReset";
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Private, so instances are built only from XML node lists returned by the Get calls,
        /// never by callers directly.
        /// </summary>
        private SystemObject(XmlNodeList iNodes)
        : base(iNodes)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Prepares a controller to join the system.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iController">The controller to prepare.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool Prepare(StorageCenter iSystemCom, ControllerObject iController)
        {
            // Capacity 3 matches the three parameters added below; Dictionary.Add throws on a
            // duplicate key, so each name may appear only once.
            Dictionary<string, string> tParams = new Dictionary<string, string>(3);
            // Index and IPC port are turned into text with Convert.ToString, because every method
            // parameter is sent as a string.
            tParams.Add(ATTRIBUTE_ControllerIDParam, Convert.ToString(iController.Index));
            tParams.Add(ATTRIBUTE_IPParam, iController.Eth0IP);
            tParams.Add(ATTRIBUTE_PortParam, Convert.ToString(iController.IPCPort));

            // Prepare takes only the id, Eth0 address and port; the full network settings go with
            // Join, which is called after Prepare.
            return RunMethod(iSystemCom, METHOD_Prepare, tParams);
        }

        /// <summary>
        /// Notifies a prepared controller to join the system.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="iController">The controller to join.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool Join(StorageCenter iSystemCom, ControllerObject iController)
        {
            // Capacity 10 matches the ten X-prefixed parameters that carry the joining
            // controller's network settings.
            Dictionary<string, string> tParams = new Dictionary<string, string>(10);
            tParams.Add(ATTRIBUTE_ControllerIDParam, Convert.ToString(iController.Index));
            tParams.Add(ATTRIBUTE_XIPPort, Convert.ToString(iController.IPCPort));
            // Values are passed unchanged, so a null property on the controller goes into the
            // request as a null value.
            tParams.Add(ATTRIBUTE_XEth0Addr, iController.Eth0IP);
            tParams.Add(ATTRIBUTE_XEth0NetMask, iController.Eth0NetMask);
            tParams.Add(ATTRIBUTE_XEth0Gateway, iController.Eth0Gateway);
            tParams.Add(ATTRIBUTE_XEth1Addr, iController.Eth1IP);
            tParams.Add(ATTRIBUTE_XEth1NetMask, iController.Eth1NetMask);
            tParams.Add(ATTRIBUTE_XEth1Gateway, iController.Eth1Gateway);
            tParams.Add(ATTRIBUTE_XDomainName, iController.DomainName);
            tParams.Add(ATTRIBUTE_XDNSServer, iController.DNSServer);

            // This sends the full Eth0 and Eth1 addresses, masks, gateways, domain and DNS server
            // of the controller being joined.
            return RunMethod(iSystemCom, METHOD_Join, tParams);
        }

        /// <summary>
        /// Shuts down this system.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool Shutdown(StorageCenter iSystemCom)
        {
            // Starts false so that a normal call returning false from RunMethod is still reported
            // as a failure.
            bool tResult = false;

            try
            {
                // The trailing true is passed to RunMethod for shutdown and reset only; no other
                // call in this class passes it.
                tResult = RunMethod(iSystemCom, METHOD_Shutdown, null, true);
            }
            catch
            {
                // Any exception counts as success here, because the array may drop the connection
                // while it shuts down. As a result a real error also returns true.
                tResult = true;
            }

            return tResult;
        }

        /// <summary>
        /// Resets the Storage Center on next startup.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool Reset(StorageCenter iSystemCom)
        {
            // Same pattern as Shutdown: false from RunMethod is a failure, but an exception is
            // reported as success.
            bool tResult = false;

            try
            {
                tResult = RunMethod(iSystemCom, METHOD_ShutdownReset, null, true);
            }
            catch
            {
                // An exception becomes true, since the array may stop answering while it resets;
                // any error thrown here is also hidden.
                tResult = true;
            }

            return tResult;
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Returns the SystemObject that matches the given attributes, and will return the given attributes loaded.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <param name="attributes">The attributes to get.</param>
        /// <returns>The SystemObject that matches the given attributes.</returns>
        public static SystemObject Get(StorageCenter iSystemCom, params string[] attributes)
        {
            // Passes a null key, as there is one system object; the serial number key is only used
            // for later updates.
            return GetInternal<SystemObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
                null, attributes);
        }
        #endregion
        #region Additional Methods
        /// <summary>
        /// Gets the leader controller for this system.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <returns>The leader controller for this system.</returns>
        public ControllerObject GetLeaderController(StorageCenter iSystemCom)
        {
            // The filter asks for controllers flagged as leader and not failed; both values are
            // sent as the strings "1" and "0".
            Dictionary<string, string> tFilter = new Dictionary<string, string>(2);
            tFilter.Add(ControllerObject.ATTRIBUTE_Leader, "1");
            tFilter.Add(ControllerObject.ATTRIBUTE_Failed, "0");

            List<ControllerObject> tControllers = ControllerObject.GetBulk(iSystemCom, tFilter);
            // A null or empty result means there is no healthy leader, and null is returned
            // instead of throwing.
            if (tControllers == null || tControllers.Count <= 0)
            {
                return null;
            }

            // If more than one controller matches the filter, only the first is returned.
            return tControllers[0];
        }

        /// <summary>
        /// Gets the peer controllers for this system.
        /// </summary>
        /// <param name="iSystemCom">The StorageCenter communication object.</param>
        /// <returns>The peer controllers for this system.</returns>
        public List<ControllerObject> GetPeerControllers(StorageCenter iSystemCom)
        {
            // Non-leader controllers that have not failed; a failed peer never appears in this
            // list.
            Dictionary<string, string> tFilter = new Dictionary<string, string>(2);
            tFilter.Add(ControllerObject.ATTRIBUTE_Leader, "0");
            tFilter.Add(ControllerObject.ATTRIBUTE_Failed, "0");

            // Never returns null: a null result from GetBulk becomes an empty list, so callers can
            // iterate without a check.
            return ControllerObject.GetBulk(iSystemCom, tFilter) ?? new List<ControllerObject>(0);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets and sets the Name.
        /// <para>Name</para>
        /// </summary>
        public String Name
        {
            get { return GetAttributeString(ATTRIBUTE_Name); }
            set { SetAttributeString(ATTRIBUTE_Name, value); }
        }

        /// <summary>
        /// Gets and sets the Contact.
        /// </summary>
        public String Contact
        {
            get { return GetAttributeString(ATTRIBUTE_Contact); }
            set { SetAttributeString(ATTRIBUTE_Contact, value); }
        }
        
        /// <summary>
        /// Gets and sets the Location.
        /// </summary>
        public String Location
        {
            get { return GetAttributeString(ATTRIBUTE_Location); }
            set { SetAttributeString(ATTRIBUTE_Location, value); }
        }
        
        /// <summary>
        /// Gets and sets the MailServer.
        /// </summary>
        public String MailServer
        {
            get { return GetAttributeString(ATTRIBUTE_MailServer); }
            set { SetAttributeString(ATTRIBUTE_MailServer, value); }
        }
        
        /// <summary>
        /// Gets and sets the Notes.
        /// </summary>
        public String Notes
        {
            get { return GetAttributeString(ATTRIBUTE_Notes); }
            set { SetAttributeString(ATTRIBUTE_Notes, value); }
        }
        
        /// <summary>
        /// Gets the SystemSN.
        /// </summary>
        public uint SerialNumber
        {
            // Read-only because the serial number is the key attribute; there is no setter for it.
            get { return GetAttributeUInt(ATTRIBUTE_SystemSN); }
        }
        
        /// <summary>
        /// Gets and sets the ManagementIP.
        /// </summary>
        public String ManagementIP
        {
            get { return GetAttributeString(ATTRIBUTE_ManagementIP); }
            set { SetAttributeString(ATTRIBUTE_ManagementIP, value); }
        }
        
        /// <summary>
        /// Gets and sets whether to phone home for critical issues.
        /// </summary>
        public AdminStatus PhoneHomeAdminStatus
        {
            // The stored int is cast straight to AdminStatus with no range check, so an unknown
            // value comes back as an undefined enum member.
            get { return (AdminStatus)GetAttributeInt(ATTRIBUTE_PhoneHome); }
            set { SetAttributeInt(ATTRIBUTE_PhoneHome, (int)value); }
        }
        
        /// <summary>
        /// Gets and sets whether or not this MCU is enabled for adding.
        /// </summary>
        public bool AddEnabled
        {
            // Stored as 1 for true and 0 for false; the final false is the value passed to
            // GetAttributeBool alongside them.
            get { return GetAttributeBool(ATTRIBUTE_AddEnabled, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_AddEnabled, value, 1, 0); }
        }
        
        /// <summary>
        /// The ID of the controller to join the system (meaningful to prepare method only).
        /// </summary>
        public String ControllerIDParam
        {
            get { return GetAttributeString(ATTRIBUTE_ControllerIDParam); }
            set { SetAttributeString(ATTRIBUTE_ControllerIDParam, value); }
        }
        
        /// <summary>
        /// The IP address of the controller to join the system (meaningful to prepare method only).
        /// </summary>
        public String IPParam
        {
            get { return GetAttributeString(ATTRIBUTE_IPParam); }
            set { SetAttributeString(ATTRIBUTE_IPParam, value); }
        }
        
        /// <summary>
        /// The ssh port of the controller to join the system (meaningful to prepare method only).
        /// </summary>
        public Int32 SSHPort
        {
            get { return GetAttributeInt(ATTRIBUTE_PortParam); }
            set
            {
                // Only 1 through 65534 are stored; 0, negative values and 65535 are dropped
                // without an error, and the old value stays.
                if (value > 0 && value < 65535)
                {
                    SetAttributeInt(ATTRIBUTE_PortParam, value);
                }
            }
        }
        
        /// <summary>
        /// What nodes, if any, this system uses for scope of accessible data.
        /// </summary>
        public Int32 NodeScope
        {
            get { return GetAttributeInt(ATTRIBUTE_NodeScope); }
            set { SetAttributeInt(ATTRIBUTE_NodeScope, value); }
        }
        
        /// <summary>
        /// The serial number of the node with the latest primary config store update.
        /// </summary>
        public uint ConfigStoreOriginatorHsn
        {
            get { return GetAttributeUInt(ATTRIBUTE_ConfigStoreOriginatorHsn); }
            set { SetAttributeUInt(ATTRIBUTE_ConfigStoreOriginatorHsn, value); }
        }

        /// <summary>
        /// What type of Storage Center this system is. Should not be changed by anything but a getter.
        /// </summary>
        public OperationMode OperationMode
        {
            // The int is cast to OperationMode without validation; per the summary, only the
            // getter is meant to be used.
            get { return (OperationMode)GetAttributeInt(ATTRIBUTE_OperationMode); }
            set { SetAttributeInt(ATTRIBUTE_OperationMode, (int)value); }
        }
        #endregion
    }
}

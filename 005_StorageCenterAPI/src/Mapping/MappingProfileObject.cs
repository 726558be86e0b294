using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Mapping
{
    public class MappingProfileObject : GalnorenObject
    {
        #region Base Members

        /// <summary>
        /// Object type sent to the array when fetching, creating, deleting or running methods on
        /// these records; the bulk and create calls pass it along with the subtype and XML key.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "MAPPINGPROFILE";
        protected static readonly string OBJECT_SUBTYPE = null;
        /// <summary>
        /// Element name looked up in replies; Create takes its first child node of this name as the
        /// new mapping.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "MappingProfile";

        /// <summary>
        /// Attribute names must match the array's spelling exactly; they are used both as request
        /// keys and as lookup keys when reading values back.
        /// </summary>
        public static readonly string ATTRIBUTE_ActivateEnd = "ActivateEnd";
        public static readonly string ATTRIBUTE_ActivateStart = "ActivateStart";
        public static readonly string ATTRIBUTE_ActivateState = "ActivateState";
        public static readonly string ATTRIBUTE_ActivePathCount = "ActivePathCount";
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly string ATTRIBUTE_BadPathCount = "BadPathCount";
        public static readonly string ATTRIBUTE_BootVolume = "BootVolume";
        public static readonly string ATTRIBUTE_ChangeAlert = "ChangeAlert";
        public static readonly string ATTRIBUTE_ConnectivityAlert = "ConnectivityAlert";
        public static readonly string ATTRIBUTE_ConnectivityAlertAdminStatus = "ConnectivityAlertAdminStatus";
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_DeactivateEnd = "DeactivateEnd";
        public static readonly string ATTRIBUTE_DeactivateStart = "DeactivateStart";
        public static readonly string ATTRIBUTE_DisabledPathCount = "DisabledPathCount";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LUNActual = "LUNActual";
        public static readonly string ATTRIBUTE_LUNAssignment = "LUNAssignment";
        public static readonly string ATTRIBUTE_LUNOnlyOne = "LUNOnlyOne";
        public static readonly string ATTRIBUTE_LUNPathManagement = "LUNPathManagement";
        public static readonly string ATTRIBUTE_LUNPreferred = "LUNPreferred";
        public static readonly string ATTRIBUTE_Management = "Management";
        public static readonly string ATTRIBUTE_MultiPathMax = "MultiPathMax";
        public static readonly string ATTRIBUTE_MZSubsystemId = "MZSubsystemId";
        public static readonly string ATTRIBUTE_MZVolumeId = "MZVolumeId";
        public static readonly string ATTRIBUTE_NoPathCreateAdminStatus = "NoPathCreateAdminStatus";
        public static readonly string ATTRIBUTE_OSProduct = "OSProduct";
        public static readonly string ATTRIBUTE_OSVersion = "OSVersion";
        public static readonly string ATTRIBUTE_PathDownCount = "PathDownCount";
        public static readonly string ATTRIBUTE_PersonalityGroupActual = "PersonalityGroupActual";
        public static readonly string ATTRIBUTE_PersonalityGroupAssignment = "PersonalityGroupAssignment";
        public static readonly string ATTRIBUTE_PersonalityGroupPreferred = "PersonalityGroupPreferred";
        public static readonly string ATTRIBUTE_PersonalityGroupTracer = "PersonalityGroupTracer";
        public static readonly string ATTRIBUTE_RemotePersonalityLimitation = "RemotePersonalityLimitation";
        public static readonly string ATTRIBUTE_Server = "Server";
        public static readonly string ATTRIBUTE_ServerName = "ServerName";
        public static readonly string ATTRIBUTE_TransportPreferred = "TransportPreferred";
        public static readonly string ATTRIBUTE_VMConnect = "VMConnect";
        public static readonly string ATTRIBUTE_Volume = "Volume";
        public static readonly string ATTRIBUTE_WriteProtect = "WriteProtect";

        /// <summary>
        /// Method names passed to RunMethod; each action method below sends only the key
        /// attributes, and DemoteFromCluster also sends a server index.
        /// </summary>
        public static readonly string METHOD_Change = "Change";
        public static readonly string METHOD_CompleteRemap = "CompleteRemap";
        public static readonly string METHOD_ForceChange = "ForceChange";
        public static readonly string METHOD_Reset = "Reset";
        public static readonly string METHOD_UpgradeDistributeToServer = "UpgradeDistributeToServer";
        public static readonly string METHOD_UpgradePromoteToCluster = "UpgradePromoteToCluster";
        public static readonly string METHOD_DemoteFromCluster = "DemoteFromCluster";

        #region From GalnorenObject

        // <inheritdoc>
        protected override string GetObjectType() { return OBJECT_TYPE; }

        // <inheritdoc>
        protected override string GetObjectSubtype() { return OBJECT_SUBTYPE; }

        // <inheritdoc>
        protected override List<string> GetKeyAttributes() { return new List<string>() { MappingProfileObject.ATTRIBUTE_Index }; }

        #endregion

        /// <summary>
        /// Private so instances only come from parsed reply nodes through Get, GetBulk,
        /// GetBulkRegEx or Create.
        /// </summary>
        private MappingProfileObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }


        /// <summary>
        /// Get a MappingProfileObject object from the xml defined filter.  These are the objects that will be used
        /// in MultiPathing and MZ to constuct the connections.
        /// </summary>
        /// <param name="storageCenter">If not using Multi Storage Center, this will be for the specific storage center.  Must be not null</param>
        /// <param name="iIndex">The Native ID of the desired object.  Must be not null</param>
        /// <returns>The requested object; null if not found</returns>
        public static MappingProfileObject Get(StorageCenter storageCenter, uint iIndex, params string[] attributes)
        {
            // Lookup is by Index alone, since Index is the only key attribute this class reports.
            var vKeyParts = new Dictionary<string, string>(1);
            vKeyParts.Add(ATTRIBUTE_Index, System.Convert.ToString(iIndex));
            MappingProfileObject vNewObj = null;
            // GetInternal fills in the result; the method returns its value as it stands, which
            // the doc comment says is null when nothing matches.
            vNewObj = GetInternal<MappingProfileObject>(storageCenter, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, vKeyParts, attributes);

            return vNewObj;
        }

        /// <summary>
        /// Get a group of MappingProfileObject objects.  These are the objects that will be used
        /// in MultiPathing and MZ to constuct the connections.
        /// </summary>
        /// <param name="storageCenter"></param>
        /// <param name="iAttributes"></param>
        /// <param name="iFilter"></param>
        /// <param name="iDoAsync"></param>
        /// <returns>A list of MappingProfileObject objects</returns>
        public static List<MappingProfileObject> GetBulk(StorageCenter storageCenter, string[] iAttributes,
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<MappingProfileObject> vList = new List<MappingProfileObject>();

            // A null reply is logged and gives an empty list, so callers never get null from this
            // overload.
            List<XmlNodeList> vNodes = GetBulkInternal(storageCenter, iAttributes, iFilter, iDoAsync,
                OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            if (vNodes == null)
            {
                StorageCenterAPI.Logging.Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                // Each node list in the reply becomes one mapping, in reply order.
                foreach (XmlNodeList vChildNodes in vNodes)
                {
                    vList.Add(new MappingProfileObject(vChildNodes));
                }
            }
            return vList;
        }

        /// <summary>
        /// Get a list of MappingProfileObject objects.  These are the objects that will be used
        /// in MultiPathing and MZ to constuct the connections.
        /// </summary>
        /// <param name="storageCenter">If not using Multi Storage Center, this will be for the specific storage center</param>
        /// <param name="iDoAsync"></param>
        /// <returns>A list of MappingProfileObject objects</returns>
        public static List<MappingProfileObject> GetBulk(StorageCenter storageCenter, bool iDoAsync)
        {
            // Null attributes and null filter ask for every record with default attributes.
            return GetBulk(storageCenter, (string[])null, (Dictionary<string, string>)null, iDoAsync);
        }

        /// <summary>
        /// Get a list of MappingProfileObject objects from the xml defined filter.  These are the objects that will be used
        /// in MultiPathing and MZ to constuct the connections.
        /// </summary>
        /// <param name="storageCenter">If not using Multi Storage Center, this will be for the specific storage center</param>
        /// <param name="iFilter">A queryable string used to filter the desired results.</param>
        /// <returns>A list of MappingProfileObject objects</returns>
        public static List<MappingProfileObject> GetBulk(StorageCenter storageCenter, Dictionary<string, string> iFilter)
        {
            return GetBulk(storageCenter, (string[])null, iFilter, false);
        }

        /// <summary>
        /// Get a list of MappingProfileObject objects.  These are the objects that will be used
        /// in MultiPathing and MZ to constuct the connections.
        /// </summary>
        /// <param name="storageCenter">If not using Multi Storage Center, this will be for the specific storage center</param>
        /// <param name="iAttributes"></param>
        /// <returns>A list of MappingProfileObject objects</returns>
        public static List<MappingProfileObject> GetBulk(StorageCenter storageCenter, string[] iAttributes)
        {
            return GetBulk(storageCenter, iAttributes, (Dictionary<string, string>)null, false);
        }

        /// <summary>
        /// Get a list of MappingProfileObject objects.  These are the objects that will be used
        /// in MultiPathing and MZ to constuct the connections.
        /// </summary>
        /// <param name="storageCenter">If not using Multi Storage Center, this will be for the specific storage center</param>
        /// <returns>A list of MappingProfileObject objects</returns>
        public static List<MappingProfileObject> GetBulk(StorageCenter storageCenter)
        {
            return GetBulk(storageCenter, (string[])null, (Dictionary<string, string>)null, false);
        }

        /// <summary>
        /// Filters with XMLFilter entries instead of plain key/value pairs, and always runs
        /// synchronously with default attributes.
        /// </summary>
        public static List<MappingProfileObject> GetBulkRegEx(StorageCenter storageCenter, List<StorageCenterAPI.XML.XMLFilter> iFilter) {
            List<MappingProfileObject> vList = new List<MappingProfileObject>();

            List<XmlNodeList> vNodes = GetBulkInternalRegEx(storageCenter, null, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // As in GetBulk, a null reply gives an empty list.
            if (vNodes != null) {
                foreach (XmlNodeList child in vNodes) {
                    vList.Add(new MappingProfileObject(child));
                }
            }
            return vList;
        }

        public bool DeleteObject(StorageCenter iSystemObj) {
            return DeleteObjectGeneric(iSystemObj);
        }

        /// <summary>
        /// Create a MappingProfile object, this will map a volume to a server.  Options to lock it down to specific targets/mz are available
        /// with the last 3 parameters
        /// </summary>
        /// <param name="storageCenter">Storage Center object to create the mapping profile under</param>
        /// <param name="volume">Volume to map</param>
        /// <param name="server">Server to map it to, can be null</param>
        /// <param name="portGroup">Port group to map to, can be null unless the server is being mapped to is a cluster</param>
        /// <returns></returns>
        /// <remarks>LUNAssignment is always set to the desired lun, if no lun is provided the SC will assign on.  The only way to get
        /// "next available" into the lun assignment would be to add new attributes and Create/Update methods</remarks>
        public static MappingProfileObject Create(StorageCenter storageCenter, uint volume, uint server,
            uint portGroup, int lun) {
                // A negative lun both leaves LUNPreferred unset and turns on next-available, so
                // the array picks the lun; for example lun -1 sends LUNAssignment Any.
                return Create(storageCenter, volume, server, portGroup, lun, null, false, false, 0, ProtocolTransportType.Invalid, VMConnectType.Invalid, LunPathManagementType.Invalid, lun < 0);
        }

        /// <summary>
        /// Create a MappingProfile object, this will map a volume to a server.  Options to lock it down to specific targets/mz are available
        /// with the last 3 parameters
        /// </summary>
        /// <param name="storageCenter">Storage Center object to create the mapping profile under</param>
        /// <param name="volume">Volume to map</param>
        /// <param name="server">Server to map it to, can be null</param>
        /// <param name="portGroup">Port group to map to, can be null unless the server is being mapped to is a cluster</param>
        /// <returns></returns>
        /// <remarks>LUNAssignment is always set to the desired lun, if no lun is provided the SC will assign on.  The only way to get
        /// "next available" into the lun assignment would be to add new attributes and Create/Update methods</remarks>
        public static MappingProfileObject Create(StorageCenter storageCenter, uint volume, uint server,
            uint portGroup, int lun, int maxPaths) {
                // Same defaults as the overload above, except that maxPaths is passed through; 0
                // or less sends no MultiPathMax.
                return Create(storageCenter, volume, server, portGroup, lun, null, false, false, maxPaths, ProtocolTransportType.Invalid, VMConnectType.Invalid, LunPathManagementType.Invalid, lun < 0, false);
        }

        /// <summary>
        /// Create a MappingProfile object, this will map a volume to a server.  Options to lock it down to specific targets/mz are available
        /// with the last 3 parameters
        /// </summary>
        /// <param name="iSystemObj">Storage Center object to create the mapping profile under</param>
        /// <param name="volume">Volume to map</param>
        /// <param name="server">Server to map it to, can be null</param>
        /// <param name="portGroup">Port group to map to, can be null unless the server is being mapped to is a cluster</param>
        /// <param name="lun">Lun to map to, <0 if no specific lun is needed - lowest available lun will be assigned</param>
        /// <param name="rpersons">List of remote port people ids, a value of 0 means nothing needed there.  This will be a restriction to only 
        /// map to certain targets, if null/empty their is no restrictions.</param>
        /// <param name="readOnly">True if we need read only</param>
        /// <param name="bootVolume">Is the volume were mapping a boot volume?</param>
        /// <param name="maxPaths">Max number of paths to allow with multipathing</param>
        /// <param name="transport">iSCSI or Fiber channel</param>
        /// <param name="vmConnect">Type of VM connection for VM volumes</param>
        /// <param name="lunPathManagementType">Determines how many paths a protocol endpoint mapped activues</param>
        /// <param name="nextAvailable">If were going with Next Available (lun effect)</param>
        /// <returns>
        ///     If successful, a copy of the recently created MappingProfile.
        ///     If null, something went wrong.
        /// </returns>
        public static MappingProfileObject Create(StorageCenter iSystemObj, uint volume, uint server,
            uint portGroup, int lun, uint[] rpersons, bool readOnly, bool bootVolume, int maxPaths,
            ProtocolTransportType transport, VMConnectType vmConnect, LunPathManagementType lunPathManagementType, bool nextAvailable) {
                // Keeps mapToDownPorts false, so NoPathCreateAdminStatus is not sent.
                return Create(iSystemObj, volume, server, portGroup, lun, rpersons, readOnly, bootVolume, maxPaths, transport, vmConnect, lunPathManagementType, nextAvailable, false);
        }

        /// <summary>
        /// Builds the attribute set for a new mapping. Optional attributes are added only when
        /// given a real value, so the array keeps its own defaults for the rest.
        /// </summary>
        public static MappingProfileObject Create(StorageCenter iSystemObj, uint volume, uint server,
            uint portGroup, int lun, uint[] rpersons, bool readOnly, bool bootVolume, int maxPaths,
            ProtocolTransportType transport, VMConnectType vmConnect, LunPathManagementType lunPathManagementType, bool nextAvailable, bool mapToDownPorts)
        {
            // Dictionary.Add throws on a duplicate key, so each attribute must be added at most
            // once on every path below.
            var vKeyParts = new Dictionary<string, string>();
            vKeyParts.Add(ATTRIBUTE_Volume, System.Convert.ToString(volume));
            vKeyParts.Add(ATTRIBUTE_Server, System.Convert.ToString(server));
            // Booleans go over the wire as "1" or "0", matching the 1/0 pair that the BootVolume
            // and WriteProtect getters decode.
            vKeyParts.Add(ATTRIBUTE_WriteProtect, (readOnly ? "1" : "0"));
            vKeyParts.Add(ATTRIBUTE_BootVolume, (bootVolume ? "1" : "0"));

            // A null or empty rpersons array sends no limitation, which leaves the mapping free to
            // use any target.
            if (rpersons != null && rpersons.Length > 0) {
                vKeyParts.Add(ATTRIBUTE_RemotePersonalityLimitation, IntArrayToString(rpersons));
            }
            if (maxPaths > 0) {
                vKeyParts.Add(ATTRIBUTE_MultiPathMax, System.Convert.ToString(maxPaths));
            }
            // Lun 0 counts as a real preference; only negative values mean no lun. nextAvailable
            // chooses between FirstPreferred and OnlyPreferred for the given lun.
            if (lun >= 0) {
                vKeyParts.Add(ATTRIBUTE_LUNPreferred, System.Convert.ToString(lun));
                // ToString("d") sends the enum's numeric value instead of its name.
                vKeyParts.Add(ATTRIBUTE_LUNAssignment, (nextAvailable ? AssignmentPreference.FirstPreferred.ToString("d") : AssignmentPreference.OnlyPreferred.ToString("d")));
            } else {
                //without this, Luns stayed the same from mapping to mapping if they are in different clusters
                vKeyParts.Add(ATTRIBUTE_LUNAssignment, AssignmentPreference.Any.ToString("d"));
            }

            // Zero port group means none was chosen, so the array may choose any group.
            if (portGroup > 0)
            {
                vKeyParts.Add(ATTRIBUTE_PersonalityGroupPreferred, System.Convert.ToString(portGroup));
                vKeyParts.Add(ATTRIBUTE_PersonalityGroupAssignment, AssignmentPreference.FirstPreferred.ToString("d"));
            }
            else
            {
                //try this when were not specifying, its slower, has to search entire port/port cluster list
                vKeyParts.Add(ATTRIBUTE_PersonalityGroupAssignment, AssignmentPreference.Any.ToString("d"));
            }
            // Each Invalid value means not specified, and that attribute is left out.
            if (transport != ProtocolTransportType.Invalid) {
                vKeyParts.Add(ATTRIBUTE_TransportPreferred, transport.ToString("d"));
            }
            if (vmConnect != VMConnectType.Invalid) {
                vKeyParts.Add(ATTRIBUTE_VMConnect, vmConnect.ToString("d"));
            }
            if (lunPathManagementType != LunPathManagementType.Invalid) {
                vKeyParts.Add(ATTRIBUTE_LUNPathManagement, lunPathManagementType.ToString("d"));
            }
            // Only Enable is ever sent here; when false the attribute is omitted, not sent as
            // disabled.
            if (mapToDownPorts)
            {
                vKeyParts.Add(ATTRIBUTE_NoPathCreateAdminStatus, AdminStatus.Enable.ToString("d"));
            }

            XML.XMLResult vResult = NorvaNorFactory.CreateObject(iSystemObj, OBJECT_TYPE, OBJECT_SUBTYPE, vKeyParts);
            MappingProfileObject vMap = null;
            // Any error code or missing reply gives null rather than an exception.
            if (vResult != null && vResult.ErrorCode == XML.ErrorCode.NoError) {
                List<XmlNodeList> newMappings = vResult.GetChildNodes(OBJECT_XML_KEY);
                // If the reply holds several mappings, only the first is returned.
                if (newMappings != null && newMappings.Count > 0) {
                    vMap = new MappingProfileObject(newMappings[0]);
                }
            }
            return vMap;
        }

        /// <summary>
        /// Each action sends only this object's key attributes, so the object must have been read
        /// with its Index; the returned bool comes straight from RunMethod.
        /// </summary>
        public bool Change(StorageCenter storageCenter) {
            var pList = new Dictionary<string, string>(1);
            this.FormatKeyAttributes(pList);
            return RunMethod(storageCenter, METHOD_Change, pList);
        }

        public bool CompleteRemap(StorageCenter storageCenter) {
            var pList = new Dictionary<string, string>(1);
            this.FormatKeyAttributes(pList);
            return RunMethod(storageCenter, METHOD_CompleteRemap, pList);
        }

        public bool ForceChange(StorageCenter storageCenter) {
            var pList = new Dictionary<string, string>(1);
            this.FormatKeyAttributes(pList);
            return RunMethod(storageCenter, METHOD_ForceChange, pList);
        }

        public bool Reset(StorageCenter storageCenter) {
            var pList = new Dictionary<string, string>(1);
            this.FormatKeyAttributes(pList);
            return RunMethod(storageCenter, METHOD_Reset, pList);
        }

        public bool UpgradeDistributeToServer(StorageCenter storageCenter) {
            var pList = new Dictionary<string, string>(1);
            this.FormatKeyAttributes(pList);
            return RunMethod(storageCenter, METHOD_UpgradeDistributeToServer, pList);
        }

        public bool UpgradePromoteToCluster(StorageCenter storageCenter) {
            var pList = new Dictionary<string, string>(1);
            this.FormatKeyAttributes(pList);
            return RunMethod(storageCenter, METHOD_UpgradePromoteToCluster, pList);
        }

        public bool DemoteFromCluster(StorageCenter storageCenter, uint serverIndex) {
            var pList = new Dictionary<string, string>(2);
            this.FormatKeyAttributes(pList);
            // Server index is sent under the literal name "Server", the same string as
            // ATTRIBUTE_Server.
            pList.Add("Server", serverIndex.ToString());
            return RunMethod(storageCenter, METHOD_DemoteFromCluster, pList);
        }
        #endregion

        public string ActivateEnd {
            get {
                return GetAttributeString(ATTRIBUTE_ActivateEnd);
            }
        }
        public string ActivateStart {
            get {
                return GetAttributeString(ATTRIBUTE_ActivateStart);
            }
        }
        public uint ActivateState {
            get {
                return GetAttributeUInt(ATTRIBUTE_ActivateState);
            }
        }
        public uint ActivePathCount {
            get {
                return GetAttributeUInt(ATTRIBUTE_ActivePathCount);
            }
        }
        /// <summary>
        /// Stored as a signed int on the wire and cast to the enum without a range check, so
        /// unknown values pass through.
        /// </summary>
        public AdminStatus AdminStatus {
            get {
                return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus);
            }
            set {
                SetAttributeInt(ATTRIBUTE_AdminStatus, (int)value);
            }
        }
        public uint BadPathCount {
            get {
                return GetAttributeUInt(ATTRIBUTE_BadPathCount);
            }
        }
        /// <summary>
        /// Reads 1 as true and 0 as false, and falls back to false.
        /// </summary>
        public bool BootVolume {
            get {
                return GetAttributeBool(ATTRIBUTE_BootVolume, 1, 0, false);
            }
            set {
                SetAttributeBool(ATTRIBUTE_BootVolume, value, 1, 0);
            }
        }
        public string ChangeAlert {
            get {
                return GetAttributeString(ATTRIBUTE_ChangeAlert);
            }
        }
        public string ConnectivityAlert {
            get {
                return GetAttributeString(ATTRIBUTE_ConnectivityAlert);
            }
        }
        public AdminStatus ConnectivityAlertAdminStatus {
            get {
                return (AdminStatus)GetAttributeInt(ATTRIBUTE_ConnectivityAlertAdminStatus);
            }
            set {
                SetAttributeInt(ATTRIBUTE_ConnectivityAlertAdminStatus, (int)value);
            }
        }
        public uint CountValue {
            get {
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }
        public string DeactivateEnd {
            get {
                return GetAttributeString(ATTRIBUTE_DeactivateEnd);
            }
        }
        public string DeactivateStart {
            get {
                return GetAttributeString(ATTRIBUTE_DeactivateStart);
            }
        }
        public uint DisabledPathCount {
            get {
                return GetAttributeUInt(ATTRIBUTE_DisabledPathCount);
            }
        }
        public uint Index {
            get {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
        public uint LUNActual {
            get {
                return GetAttributeUInt(ATTRIBUTE_LUNActual);
            }
        }
        /// <summary>
        /// Stored unsigned, unlike AdminStatus, and cast to the enum without a range check.
        /// </summary>
        public AssignmentPreference LUNAssignment {
            get {
                return (AssignmentPreference)GetAttributeUInt(ATTRIBUTE_LUNAssignment);
            }
            set {
                SetAttributeUInt(ATTRIBUTE_LUNAssignment, (uint)value);
            }
        }
        public uint LUNOnlyOne {
            get {
                return GetAttributeUInt(ATTRIBUTE_LUNOnlyOne);
            }
        }
        public LunPathManagementType LUNPathManagement {
            get {
                return (LunPathManagementType)GetAttributeUInt(ATTRIBUTE_LUNPathManagement);
            }
        }
        /// <summary>
        /// Unsigned here, while Create takes a signed lun where negative means none; a negative lun
        /// can't be set through this property.
        /// </summary>
        public uint LUNPreferred {
            get {
                return GetAttributeUInt(ATTRIBUTE_LUNPreferred);
            }
            set {
                SetAttributeUInt(ATTRIBUTE_LUNPreferred, value);
            }
        }
        public uint Management {
            get {
                return GetAttributeUInt(ATTRIBUTE_Management);
            }
            set {
                SetAttributeUInt(ATTRIBUTE_Management, value);
            }
        }
        public uint MultiPathMax {
            get {
                return GetAttributeUInt(ATTRIBUTE_MultiPathMax);
            }
            set {
                SetAttributeUInt(ATTRIBUTE_MultiPathMax, value);
            }
        }
        public uint MZSubsystemId {
            get {
                return GetAttributeUInt(ATTRIBUTE_MZSubsystemId);
            }
            set {
                SetAttributeUInt(ATTRIBUTE_MZSubsystemId, value);
            }
        }
        public uint MZVolumeId {
            get {
                return GetAttributeUInt(ATTRIBUTE_MZVolumeId);
            }
        }
        public AdminStatus NoPathCreateAdminStatus {
            get
            {
                return (AdminStatus)GetAttributeInt(ATTRIBUTE_NoPathCreateAdminStatus);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_NoPathCreateAdminStatus, (int)value);
            }
        }
        public string OSProduct {
            get {
                return GetAttributeString(ATTRIBUTE_OSProduct);
            }
        }
        public string OSVersion {
            get {
                return GetAttributeString(ATTRIBUTE_OSVersion);
            }
        }
        public uint PathDownCount {
            get {
                return GetAttributeUInt(ATTRIBUTE_PathDownCount);
            }
        }
        public uint PersonalityGroupActual {
            get {
                return GetAttributeUInt(ATTRIBUTE_PersonalityGroupActual);
            }
        }
        public AssignmentPreference PersonalityGroupAssignment {
            get {
                return (AssignmentPreference)GetAttributeUInt(ATTRIBUTE_PersonalityGroupAssignment);
            }
            set {
                SetAttributeUInt(ATTRIBUTE_PersonalityGroupAssignment, (uint)value);
            }
        }
        public uint PersonalityGroupPreferred {
            get {
                return GetAttributeUInt(ATTRIBUTE_PersonalityGroupPreferred);
            }
            set {
                SetAttributeUInt(ATTRIBUTE_PersonalityGroupPreferred, value);
            }
        }
        public uint PersonalityGroupTracer {
            get {
                return GetAttributeUInt(ATTRIBUTE_PersonalityGroupTracer);
            }
        }
        public string RemotePersonalityLimitation {
            get {
                return GetAttributeString(ATTRIBUTE_RemotePersonalityLimitation);
            }
            set {
                SetAttributeString(ATTRIBUTE_RemotePersonalityLimitation, value);
            }
        }
        public uint Server {
            get {
                return GetAttributeUInt(ATTRIBUTE_Server);
            }
            set {
                SetAttributeUInt(ATTRIBUTE_Server, value);
            }
        }
        public string ServerName {
            get {
                return GetAttributeString(ATTRIBUTE_ServerName);
            }
        }
        public uint TransportPreferred {
            get {
                return GetAttributeUInt(ATTRIBUTE_TransportPreferred);
            }
            set {
                SetAttributeUInt(ATTRIBUTE_TransportPreferred, value);
            }
        }
        public VMConnectType VMConnect {
            get {
                return (VMConnectType)GetAttributeUInt(ATTRIBUTE_VMConnect);
            }
            set {
                SetAttributeUInt(ATTRIBUTE_VMConnect, (uint)value);
            }
        }
        public uint Volume {
            get {
                return GetAttributeUInt(ATTRIBUTE_Volume);
            }
            set {
                SetAttributeUInt(ATTRIBUTE_Volume, value);
            }
        }
        public bool WriteProtect {
            get {
                return GetAttributeBool(ATTRIBUTE_WriteProtect, 1, 0, false);
            }
            set {
                SetAttributeBool(ATTRIBUTE_WriteProtect, value, 1, 0);
            }
        }
    }
}

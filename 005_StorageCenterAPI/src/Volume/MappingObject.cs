/*
 * Reads, creates and deletes the storage system's mapping records, each of which ties a server ID,
 * a volume ID and a LUN to ports and a controller. The static readers build a dictionary of
 * attribute names and decimal-text values and pass it to the inherited GetInternal,
 * GetBulkInternal or GetBulkInternalRegEx, together with the type "MAPPING" and the XML key
 * "MapZones". The private constructor then wraps each returned XmlNodeList as one instance. Create
 * sends its arguments through NorvaNorFactory.CreateObject instead. The instance methods and the
 * property wrappers then work on one mapping, identified by its Instance, MibDevice and MZIndex
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Volume
{
    public class MappingObject : GalnorenObject
	{
		#region Constants
		/// <summary>
		/// Type name passed to every lookup and to CreateObject, and returned by GetObjectType, so
		/// the base class and the static readers name the same kind of object.
		/// </summary>
		protected static readonly string OBJECT_TYPE = "MAPPING";
		/// <summary>
		/// Never assigned, so it is null, and that null is what GetObjectSubtype returns and what
		/// Get and GetBulk pass as the subtype.
		/// </summary>
		protected static readonly string OBJECT_SUBTYPE;
		/// <summary>
		/// Element name used to pick the mapping nodes out of a reply, both in the bulk and single
		/// readers and in Create's GetChildNodes call.
		/// </summary>
		protected static readonly string OBJECT_XML_KEY = "MapZones";
		
		/// <summary>
		/// The spelling and case of these names are what the key dictionaries, the filters,
		/// CreateObject and the property wrappers send. Some start in lower case, such as
		/// activateAction, newSubSys, targetController and time, and they must stay that way.
		/// Changing one constant changes every request built from it.
		/// </summary>
		public static readonly string ATTRIBUTE_ActivateAction = "activateAction";
		public static readonly string ATTRIBUTE_ActivateEnd = "ActivateEnd";
		public static readonly string ATTRIBUTE_ActivateStart = "ActivateStart";
		public static readonly string ATTRIBUTE_ActivateState = "ActivateState";
		public static readonly string ATTRIBUTE_ActiveQ = "ActiveQ";
		public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
		public static readonly string ATTRIBUTE_CountValue = "CountValue";
		public static readonly string ATTRIBUTE_DeactivateEnd = "DeactivateEnd";
		public static readonly string ATTRIBUTE_DeactivateStart = "DeactivateStart";
		public static readonly string ATTRIBUTE_Debug = "Debug";
		public static readonly string ATTRIBUTE_HoldingIO = "HoldingIO";
		public static readonly string ATTRIBUTE_HoldQ = "HoldQ";
		public static readonly string ATTRIBUTE_Instance = "Instance";
		public static readonly string ATTRIBUTE_IsForRemoteHyperVol = "IsForRemoteHyperVol";
		public static readonly string ATTRIBUTE_LocalPort = "LocalPort";
		public static readonly string ATTRIBUTE_LUN = "LUN";
		public static readonly string ATTRIBUTE_LUNRaw = "LUNRaw";
		public static readonly string ATTRIBUTE_MaxActiveQ = "MaxActiveQ";
		public static readonly string ATTRIBUTE_MaxHoldQ = "MaxHoldQ";
		public static readonly string ATTRIBUTE_MaxPendDataQ = "MaxPendDataQ";
		public static readonly string ATTRIBUTE_MibDevice = "MibDevice";
		public static readonly string ATTRIBUTE_ModePage = "ModePage";
		public static readonly string ATTRIBUTE_MZIndex = "MZIndex";
		public static readonly string ATTRIBUTE_NewSubSys = "newSubSys";
		public static readonly string ATTRIBUTE_NewVol = "newVol";
		public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
		public static readonly string ATTRIBUTE_OperStatusReason = "OperStatusReason";
		public static readonly string ATTRIBUTE_PendDataQ = "PendDataQ";
		public static readonly string ATTRIBUTE_ProfileChangeInfo = "ProfileChangeInfo";
		public static readonly string ATTRIBUTE_ProfileChangeStatus = "ProfileChangeStatus";
		public static readonly string ATTRIBUTE_ProfileIndex = "ProfileIndex";
		public static readonly string ATTRIBUTE_ProfileLink = "ProfileLink";
		public static readonly string ATTRIBUTE_RemotePersonalityLink = "RemotePersonalityLink";
		public static readonly string ATTRIBUTE_RemotePort = "RemotePort";
		public static readonly string ATTRIBUTE_RemotePortWWNStr = "RemotePortWWNStr";
		public static readonly string ATTRIBUTE_ResetDepth = "ResetDepth";
		public static readonly string ATTRIBUTE_RowStatus = "RowStatus";
		public static readonly string ATTRIBUTE_ServerId = "ServerId";
		public static readonly string ATTRIBUTE_SubProfileLink = "SubProfileLink";
		public static readonly string ATTRIBUTE_SubsystemId = "SubsystemId";
		public static readonly string ATTRIBUTE_TargetController = "targetController";
		public static readonly string ATTRIBUTE_Time = "time";
		public static readonly string ATTRIBUTE_TMResets = "TMResets";
		public static readonly string ATTRIBUTE_TransportType = "TransportType";
		public static readonly string ATTRIBUTE_VolumeId = "VolumeId";
		public static readonly string ATTRIBUTE_WriteProtect = "WriteProtect";

		/// <summary>
		/// Method names handed to RunMethod by the wrappers further down; like the attribute names,
		/// they are sent exactly as written.
		/// </summary>
		public static readonly string METHOD_ActivateDeactivate = "activateDeactivate";
		public static readonly string METHOD_holdio = "holdio";
		public static readonly string METHOD_modepage = "modepage";
		public static readonly string METHOD_releaseio = "releaseio";
		public static readonly string METHOD_Remap = "remap";
		public static readonly string METHOD_showActive = "showActive";
		public static readonly string METHOD_showHeld = "showHeld";
		public static readonly string METHOD_showPend = "showPend";
		#endregion


		protected override string GetObjectType()
		{
			return OBJECT_TYPE; ;
		}

		protected override string GetObjectSubtype()
		{
			return OBJECT_SUBTYPE;
		}

		/// <summary>
		/// The three values that together pick out one mapping, in the same order Get fills its key
		/// dictionary. A new list is built on each call, so a caller may change it without
		/// affecting later calls.
		/// </summary>
		protected override List<string> GetKeyAttributes()
		{
			return new List<string>(3) { ATTRIBUTE_Instance, ATTRIBUTE_MibDevice, ATTRIBUTE_MZIndex };
		}

		/// <summary>
		/// Private, so instances come only from Get, the GetBulk family, GetBulkRegEx and Create,
		/// each wrapping one node list from a system reply.
		/// </summary>
		private MappingObject(XmlNodeList iNodes) : base (iNodes) 
		{
			/* Do a custom created GalnorenObject here if needed.
				 * When custom adding attributes to the class, remember to add it to the full list on top of the file with the other attributes!*/
		}


		#region Public Static Methods

		/// <summary>
		/// Each key is sent as decimal text. For example Instance 1, MibDevice 1 and MZIndex 42
		/// become "1", "1" and "42". Any names in attributes are passed through unchanged, and a
		/// call without them passes an empty array.
		/// </summary>
		public static MappingObject Get(StorageCenter iSystemCom, UInt32 iInstance, UInt32 iMIBDevice, UInt32 iMZIndex,
                                        params string[] attributes)
        {
			Dictionary<string, string> keyAttributes = new Dictionary<string, string>(3);
            keyAttributes.Add(ATTRIBUTE_Instance, iInstance.ToString());
            keyAttributes.Add(ATTRIBUTE_MibDevice, iMIBDevice.ToString());
            keyAttributes.Add(ATTRIBUTE_MZIndex, iMZIndex.ToString());

			return GetInternal<MappingObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyAttributes, attributes);
		}


		/// <summary>
		/// Nulls for iAttributes or iFilter are passed straight to GetBulkInternal. The result
		/// holds one MappingObject per node list, in the order the lists come back.
		/// </summary>
		public static List<MappingObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<MappingObject> tempCCOVectorBase = new List<MappingObject>();
			List<XmlNodeList> nodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
			foreach (XmlNodeList nodeList in nodeLists)
			{
				tempCCOVectorBase.Add(new MappingObject(nodeList));
			}

			return tempCCOVectorBase;

		}

		/// <summary>
		/// Shorthand overloads: only the first lets the caller choose iDoAsync, and the others pass
		/// false. Any attributes or filter a caller leaves out are sent as null.
		/// </summary>
		public static List<MappingObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
		public static List<MappingObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
		public static List<MappingObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
		public static List<MappingObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }

        public static List<MappingObject> GetBulkVirtualization(StorageCenter iSystemCom, string[] iAttributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            // Casting to int and formatting with "d" sends the enum's number as decimal digits.
            // Calling ToString() on the enum itself would send its name instead.
            filter.Add(ATTRIBUTE_SubsystemId, ((int)Subsystem.Virtualization).ToString("d"));
            return GetBulk(iSystemCom, iAttributes, filter, false);
        }

        public static List<MappingObject> GetBulkVirtualization(StorageCenter iSystemCom)
        {
            return GetBulkVirtualization(iSystemCom, null);
        }

        public static List<MappingObject> GetBulkHyperVolume(StorageCenter iSystemCom, string[] iAttributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTRIBUTE_SubsystemId, ((int)Subsystem.HyperVolume).ToString("d"));
            return GetBulk(iSystemCom, iAttributes, filter, false);
        }

        public static List<MappingObject> GetBulkHyperVolume(StorageCenter iSystemCom)
        {
            return GetBulkHyperVolume(iSystemCom, null);
        }

        /// <summary>
        /// The filter also holds SubsystemId set to Virtualization, so a server's mappings in other
        /// subsystems, such as HyperVolume, are left out of the result.
        /// </summary>
        public static List<MappingObject> GetBulkByServer(StorageCenter iSystemCom, uint iServerID)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(2);
            filter.Add(ATTRIBUTE_ServerId, Convert.ToString(iServerID));
            filter.Add(ATTRIBUTE_SubsystemId, ((int)Subsystem.Virtualization).ToString("d"));
            return GetBulk(iSystemCom, filter);
        }

        /// <summary>
        /// Same two-entry filter as GetBulkByServer, keyed on VolumeId, so only Virtualization
        /// mappings of that volume come back.
        /// </summary>
        public static List<MappingObject> GetBulkByVolume(StorageCenter iSystemCom, uint iVolumeID)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(2);
            filter.Add(ATTRIBUTE_VolumeId, Convert.ToString(iVolumeID));
            filter.Add(ATTRIBUTE_SubsystemId, ((int)Subsystem.Virtualization).ToString("d"));
            return GetBulk(iSystemCom, filter);
        }

        /// <summary>
        /// Gets the Volume Mappings matching the given filters, forms of RegEx can be used
        /// to determine what gets filtered. 
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iFilter">List of mapping attribute filters</param>
        /// <returns>List of Mapping objects matching the criteria given</returns>
        public static List<MappingObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            List<MappingObject> tempCCOVectorBase = new List<MappingObject>();
            // Null attributes and a synchronous call are fixed here, so the caller controls only
            // the filters.
            List<XmlNodeList> nodeLists = GetBulkInternalRegEx(iSystemCom, null, iFilter, false,
                                                        OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (XmlNodeList nodeList in nodeLists)
            {
                tempCCOVectorBase.Add(new MappingObject(nodeList));
            }
            return tempCCOVectorBase;
        }

        public static List<MappingObject> GetBulkForHyperVirtualizationOnly(StorageCenter iSystemObj)
        {
            List<XMLFilter> tempFilter = new List<XMLFilter>();
            // The format yields the pattern "79|15". With RegexMatch, a SubsystemId passes if it
            // matches either alternative.
            tempFilter.Add(new XMLFilter(ATTRIBUTE_SubsystemId, string.Format("{0}|{1}", 79, 15), RegExEnum.RegexMatch ));

            return GetBulkRegEx(iSystemObj, tempFilter);
        }        

		#endregion

		#region CreateWithArgs
		/// <summary>
		/// The dictionary gets exactly eight entries. The result is null if the reply is null, if
		/// its ErrorCode is not 0, or if it holds no MapZones nodes. Otherwise only the first node
		/// list is wrapped.
		/// </summary>
		public static MappingObject Create(StorageCenter iSystemCom, UInt32 iServerID, UInt32 iVolumeID, Byte iLUN, 
											String iRemotePort, String iLocalPort, UInt32 iControllerID, Boolean iReadOnly)
		{
			Dictionary<string, string> argDictionary = new Dictionary<string, string>(8);
			argDictionary.Add(ATTRIBUTE_ServerId, Convert.ToString(iServerID));
			argDictionary.Add(ATTRIBUTE_VolumeId, Convert.ToString(iVolumeID));
			// A Byte converts to decimal text, so the LUN sent is between "0" and "255".
			argDictionary.Add(ATTRIBUTE_LUN, Convert.ToString(iLUN));
			argDictionary.Add(ATTRIBUTE_LocalPort, iLocalPort);
			argDictionary.Add(ATTRIBUTE_RemotePort, iRemotePort);
			// Instance and MibDevice both take iControllerID, so the new mapping's first two key
			// values are sent equal.
			argDictionary.Add(ATTRIBUTE_Instance, Convert.ToString(iControllerID));
			argDictionary.Add(ATTRIBUTE_MibDevice, Convert.ToString(iControllerID));
			// Sent as 1 or 0, the same form the WriteProtect property uses.
			argDictionary.Add(ATTRIBUTE_WriteProtect, iReadOnly ? "1" : "0");
			
			XMLResult result = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, argDictionary);
			
			MappingObject tempCCO = null;
			// The null test comes first, and the && operator stops before ErrorCode is read on a
			// null reply.
			if ((result != null) && (result.ErrorCode == 0))
			{
				var nodes = result.GetChildNodes(OBJECT_XML_KEY);
                if (nodes != null && nodes.Count > 0)
                {
                    tempCCO = new MappingObject(nodes[0]);
                }
			}
			return tempCCO;
		}

		public static MappingObject Create(StorageCenter iSystemCom, UInt32 iServerID, UInt32 iVolumeID, Byte iLUN, 
											String iRemotePort, String iLocalPort, UInt32 iControllerID)
		{
			// Without iReadOnly, the mapping is created with WriteProtect sent as "0".
			return Create(iSystemCom, iServerID, iVolumeID, iLUN, iRemotePort, iLocalPort, iControllerID, false);
		}
		#endregion

		#region Public Instance Methods
		/// <summary>
		/// Only mappings whose SubsystemID is Virtualization reach DeleteObjectGeneric. Any other
		/// mapping fails at once without a request being sent.
		/// </summary>
		public bool DeleteObject(StorageCenter iSystemCom)
		{
            if (SubsystemID != Subsystem.Virtualization)
            {
                // The error is left on the StorageCenter object, so a caller that gets false reads
                // ErrorCode and ErrorString from there, just as after a failed request.
                iSystemCom.ErrorCode = 99;
                iSystemCom.ErrorString = "Deletion of non-virtualization mappings are not allowed.";
                return false;
            }
			return DeleteObjectGeneric(iSystemCom);
		}

        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            bool retValue = true;
            // Fetching only Virtualization mappings means each map passes the subsystem guard in
            // DeleteObject.
            List<MappingObject> maps = GetBulkVirtualization(iSystemCom);
            if (maps == null)
            {
                Logger.WriteError("Error getting mapping objects from system");
                return false;
            }

            foreach (MappingObject map in maps)
            {
                // The &= operator evaluates both sides, so every mapping is still tried after a
                // failure. For example, results true, false, true give false, with all three
                // deletes attempted. An empty list returns true.
                retValue &= map.DeleteObject(iSystemCom);
            }
            return retValue;
        }
		#endregion

		#region Method Wrappers
		/// <summary>
		/// Each wrapper sizes its dictionary for the three key attributes and hands it to
		/// FormatKeyAttributes before RunMethod sends it with the method name. The bool result is
		/// RunMethod's.
		/// </summary>
		public bool ActivateDeactivate(StorageCenter iSystemCom) 
		{
			Dictionary<string, string> methodArgs = new Dictionary<string, string>(3);
			FormatKeyAttributes(methodArgs);
			return RunMethod(iSystemCom, METHOD_ActivateDeactivate, methodArgs);
		}
		
		public bool HoldIO(StorageCenter iSystemCom) 
		{
			Dictionary<string, string> methodArgs = new Dictionary<string, string>(3);
			FormatKeyAttributes(methodArgs);
			return RunMethod(iSystemCom, METHOD_holdio, methodArgs);
		}
		
		public bool ModePageMethod(StorageCenter iSystemCom) 
		{
			Dictionary<string, string> methodArgs = new Dictionary<string, string>(3);
			FormatKeyAttributes(methodArgs);
			return RunMethod(iSystemCom, METHOD_modepage, methodArgs);
		}
		
		public bool ReleaseIO(StorageCenter iSystemCom) 
		{
			Dictionary<string, string> methodArgs = new Dictionary<string, string>(3);
			FormatKeyAttributes(methodArgs);
			return RunMethod(iSystemCom, METHOD_releaseio, methodArgs);
		}

		#endregion

		#region Property Wrappers

		/// <summary>
		/// Each getter reads the attribute by its constant name and converts it to the property's
		/// type. Only AdminStatus, Debug, IsForRemoteHyperVol, LocalPort, ProfileLink, RemotePort,
		/// ServerID, SubProfileLink, VolumeID and WriteProtect also have setters.
		/// </summary>
		public UInt32 activateAction
		{
			get {return GetAttributeUInt(ATTRIBUTE_ActivateAction); }
		}
		
		public String ActivateEnd 
		{
			get {return GetAttributeString(ATTRIBUTE_ActivateEnd); }
		}
		
		public String ActivateStart
		{
			get {return GetAttributeString(ATTRIBUTE_ActivateStart); }
		}
		
		public UInt32 ActivateState
		{
			get {return GetAttributeUInt(ATTRIBUTE_ActivateState); }
		}
		
		public UInt32 ActiveQueue
		{
			get {return GetAttributeUInt(ATTRIBUTE_ActiveQ); }
		}
		
		public AdminStatus AdminStatus
		{
			// The stored integer is cast straight to the enum, and the setter writes the enum's
			// integer back, so the text holds a number, not a name.
			get {return (AdminStatus) GetAttributeInt(ATTRIBUTE_AdminStatus); }
            set { SetAttributeInt(ATTRIBUTE_AdminStatus, (Int32)value); }
		}
				
		public UInt32 CountValue
		{
			get {return GetAttributeUInt(ATTRIBUTE_CountValue); }
		}
		
		public Virtualization.DebugMask Debug
		{
			get {return (Virtualization.DebugMask) GetAttributeInt(ATTRIBUTE_Debug); }
            set { SetAttributeInt(ATTRIBUTE_Debug, (Int32)value); }
		}
		
		public String DeactivateEnd
		{
			get {return GetAttributeString(ATTRIBUTE_DeactivateEnd); }
		}
		
		public String DeactivateStart
		{
			get {return GetAttributeString(ATTRIBUTE_DeactivateStart); }
		}
		
		public Boolean HoldingIO
		{
			// Read with 1 and 0 as its two stored values and false as the getter's last argument,
			// the same form used by IsForRemoteHyperVol and WriteProtect.
			get {return GetAttributeBool(ATTRIBUTE_HoldingIO, 1, 0, false); }
		}
		
		public UInt32 HoldQueue
		{
			get {return GetAttributeUInt(ATTRIBUTE_HoldQ); }
		}
		
		public UInt32 Instance 
		{
			get {return GetAttributeUInt(ATTRIBUTE_Instance); }
		}

		public Boolean IsForRemoteHyperVol
		{
			get {return GetAttributeBool(ATTRIBUTE_IsForRemoteHyperVol, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_IsForRemoteHyperVol, value, 1, 0); }
		}

		public UInt32 MZIndex 
		{
			get {return GetAttributeUInt(ATTRIBUTE_MZIndex); }
		}
		
		public String LocalPort
		{
			get {return GetAttributeString(ATTRIBUTE_LocalPort); }
            set { SetAttributeString(ATTRIBUTE_LocalPort, value); }
		}
		
		public Byte LUN
		{
			// The integer is narrowed to Byte, the same type Create takes for the LUN. LUNRaw
			// gives the attribute's text unchanged.
			get {return (Byte)GetAttributeInt(ATTRIBUTE_LUN); }
		}
		
		public String LUNRaw
		{
			get {return GetAttributeString(ATTRIBUTE_LUNRaw); }
		}
		
		public UInt32 MaxActiveQueue
		{
			get {return GetAttributeUInt(ATTRIBUTE_MaxActiveQ); }
		}
		
		public UInt32 MaxHoldQueue
		{
			get {return GetAttributeUInt(ATTRIBUTE_MaxHoldQ); }
		}
		
		public UInt32 MaxPendDataQueue
		{
			get {return GetAttributeUInt(ATTRIBUTE_MaxPendDataQ); }
		}

		public UInt32 MibDevice 
		{
			get {return GetAttributeUInt(ATTRIBUTE_MibDevice); }
		}
		
		public UInt32 ModePage
		{
			get {return GetAttributeUInt(ATTRIBUTE_ModePage); }
		}
		
		public UInt32 NewSubSys
		{
			get {return GetAttributeUInt(ATTRIBUTE_NewSubSys); }
		}
		
		public UInt32 NewVol
		{
			get {return GetAttributeUInt(ATTRIBUTE_NewVol); }
		}
		
		public OperStatus OperStatus
		{
			get {return (OperStatus) GetAttributeInt(ATTRIBUTE_OperStatus); }
		}
		
		public String OperStatusReason
		{
			get {return GetAttributeString(ATTRIBUTE_OperStatusReason); }
		}
		
		public UInt32 PendDataQueue
		{
			get {return GetAttributeUInt(ATTRIBUTE_PendDataQ); }
		}
		
		public String ProfileChangeInfo
		{
			get {return GetAttributeString(ATTRIBUTE_ProfileChangeInfo); }
		}
		
		public UInt32 ProfileChangeStatus
		{
			get {return GetAttributeUInt(ATTRIBUTE_ProfileChangeStatus); }
		}
		
		public UInt32 ProfileIndex
		{
			get {return GetAttributeUInt(ATTRIBUTE_ProfileIndex); }
		}
		
		public UInt32 ProfileLink
		{
			get {return GetAttributeUInt(ATTRIBUTE_ProfileLink); }
            set { SetAttributeUInt(ATTRIBUTE_ProfileLink, value); }
		}
		
		public UInt32 RemotePersonalityLink
		{
			get {return GetAttributeUInt(ATTRIBUTE_RemotePersonalityLink); }
		}
		
		public String RemotePort
		{
			get {return GetAttributeString(ATTRIBUTE_RemotePort); }
            set { SetAttributeString(ATTRIBUTE_RemotePort, value); }
		}

		public String RemotePortWWNStr
		{
			get {return GetAttributeString(ATTRIBUTE_RemotePortWWNStr); }
		}

		public UInt32 ResetDepth
		{
			get {return GetAttributeUInt(ATTRIBUTE_ResetDepth); }
		}
		
		public Virtualization.RowStatus RowStatus
		{
			get {return (Virtualization.RowStatus) GetAttributeInt(ATTRIBUTE_RowStatus); }
		}
		
		public UInt32 ServerID
		{
			get {return GetAttributeUInt(ATTRIBUTE_ServerId); }
            set { SetAttributeUInt(ATTRIBUTE_ServerId, value); }
		}
		
		public String SubProfileLink
		{
			get {return GetAttributeString(ATTRIBUTE_SubProfileLink); }
            set { SetAttributeString(ATTRIBUTE_SubProfileLink, value); }
		}
		
		public Subsystem SubsystemID
		{
			// DeleteObject compares this value with Subsystem.Virtualization to decide whether a
			// delete may be sent.
			get {return (Subsystem)GetAttributeInt(ATTRIBUTE_SubsystemId); }
		}
		
		public UInt32 TargetController
		{
			get {return GetAttributeUInt(ATTRIBUTE_TargetController); }
		}
		
		public UInt32 Time
		{
			get {return GetAttributeUInt(ATTRIBUTE_Time); }
		}
		
		public UInt32 TaskManagementResets
		{
			get {return GetAttributeUInt(ATTRIBUTE_TMResets); }
		}
		
		public UInt32 TransportType
		{
			get {return GetAttributeUInt(ATTRIBUTE_TransportType); }
		}
		
		public UInt32 VolumeID
		{
			get {return GetAttributeUInt(ATTRIBUTE_VolumeId); }
            set { SetAttributeUInt(ATTRIBUTE_VolumeId, value); }
		}
		
		public Boolean WriteProtect
		{
			get {return GetAttributeBool(ATTRIBUTE_WriteProtect, 1, 0, false); }
            // Writes the same 1 or 0 form that Create sends for iReadOnly.
            set { SetAttributeBool(ATTRIBUTE_WriteProtect, value, 1, 0); }
		}

        #endregion
    }
}

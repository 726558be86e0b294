/*
 * Represents one hyper volume record on a storage center as a typed object built from the XML node
 * list the server returns. The static Get, GetBulk, GetBulkRegEx, GetByVolumeId and Create methods
 * turn their arguments into string dictionaries or filters. They pass these to base-class helpers
 * together with the type constants, then wrap each returned XmlNodeList in a new instance.
 * Instance methods pass a method-name constant to the base RunMethod for this object. The
 * properties read and write attribute values by their name constants through base getters and
 * setters. MarkForDelete shows the required order for changes: set a property first, then call
 * ModifyObject.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;
using StorageCenterAPI.CMM;

namespace StorageCenterAPI.Volume
{
	/// <summary>
	/// Its only constructor is private, so callers get instances only from the static factories or
	/// Create, each wrapping an XmlNodeList the server returned.
	/// </summary>
	public class HyperVolumeObject : GalnorenObject
	{//volumeObject Begin
		/// <summary>
		/// Object type sent with every query, create and method call made by this class.
		/// </summary>
		protected static readonly string OBJECT_TYPE = "HYPERVOLUME";
		/// <summary>
		/// Has no initializer, so as a static readonly string it stays null and every call passes
		/// null as the subtype.
		/// </summary>
		protected static readonly string OBJECT_SUBTYPE ;
		/// <summary>
		/// Element name that Create uses to find the new object's nodes in the XML result, and that
		/// the queries pass to the base helpers.
		/// </summary>
		protected static readonly string OBJECT_XML_KEY = "HyperVolume"; 

		/// <summary>
		/// Wire names of this object's attributes. The property accessors and Create use them as
		/// keys, and callers can use them in GetBulk filters or attribute lists.
		/// </summary>
		public static readonly string 
			ATTRIBUTE_ActivateEnd                   	= "ActivateEnd", 
			ATTRIBUTE_ActivateStart                 	= "ActivateStart", 
			ATTRIBUTE_ActivateState                 	= "ActivateState", 
			ATTRIBUTE_AdminStatus                   	= "AdminStatus", 
			ATTRIBUTE_AutoSwaproleTimeAsPrimary     	= "AutoSwaproleTimeAsPrimary", 
			ATTRIBUTE_BecomePrimary                 	= "BecomePrimary", 
			ATTRIBUTE_CmdErrors                     	= "CmdErrors", 
			ATTRIBUTE_CMSPriority                   	= "CMSPriority", 
			ATTRIBUTE_CMSType                       	= "CMSType", 
			ATTRIBUTE_CopyHistory                   	= "CopyHistory", 
			ATTRIBUTE_CountValue                    	= "CountValue", 
			ATTRIBUTE_CreateSystem                  	= "CreateSystem", 
			ATTRIBUTE_CycleTime                     	= "CycleTime", 
			ATTRIBUTE_DeactivateEnd                 	= "DeactivateEnd", 
			ATTRIBUTE_DeactivateStart               	= "DeactivateStart", 
			ATTRIBUTE_ExtFolderId                   	= "ExtFolderId", 
			ATTRIBUTE_ExtFolderNam                  	= "ExtFolderNam", 
			ATTRIBUTE_ForcedSwap                    	= "ForcedSwap", 
			ATTRIBUTE_FractureAlert                 	= "FractureAlert", 
			ATTRIBUTE_HistCopyOptimize              	= "HistCopyOptimize", 
			ATTRIBUTE_Index                         	= "Index", 
			ATTRIBUTE_MaintainActivePitc            	= "MaintainActivePitc", 
			ATTRIBUTE_MapTransportPreferred         	= "MapTransportPreferred", 
			ATTRIBUTE_MaxDeDupInstances             	= "MaxDeDupInstances", 
			ATTRIBUTE_MinBlksForSwapRole            	= "MinBlksForSwapRole", 
			ATTRIBUTE_MiscCmds                      	= "MiscCmds", 
			ATTRIBUTE_Name                          	= "Name", 
			ATTRIBUTE_Notes                         	= "Notes", 
			ATTRIBUTE_OperStatus                    	= "OperStatus", 
			ATTRIBUTE_OutStIOs                      	= "OutStIOs", 
			ATTRIBUTE_PeerOperStatus                	= "PeerOperStatus", 
			ATTRIBUTE_PeerState                     	= "PeerState", 
			ATTRIBUTE_PeerSystemId                  	= "PeerSystemId", 
			ATTRIBUTE_PeerVersion                   	= "PeerVersion", 
			ATTRIBUTE_PeerVolumeId                  	= "PeerVolumeId", 
			ATTRIBUTE_PrimaryPruned                 	= "PrimaryPruned", 
			ATTRIBUTE_PrimarySystem                 	= "PrimarySystem",  
			ATTRIBUTE_PrimaryDiskId                 	= "PrimaryDiskId", 
			ATTRIBUTE_PrimQOS                       	= "PrimQOS", 
			ATTRIBUTE_PrimReplType                  	= "PrimReplType", 
			ATTRIBUTE_PrimSyncQOS                   	= "PrimSyncQOS", 
			ATTRIBUTE_RCacheEnable                  	= "RCacheEnable", 
			ATTRIBUTE_RCacRAEnable                  	= "RCacRAEnable", 
			ATTRIBUTE_ReadBlocks                    	= "ReadBlocks", 
			ATTRIBUTE_ReadIOs                       	= "ReadIOs", 
			ATTRIBUTE_RemoteDiskId                  	= "RemoteDiskId", 
			ATTRIBUTE_RemoteRdBlks                  	= "RemoteRdBlks", 
			ATTRIBUTE_RemoteReadIOs                 	= "RemoteReadIOs", 
			ATTRIBUTE_RemoteWrtBlks                 	= "RemoteWrtBlks", 
			ATTRIBUTE_RemoteWrtIOs                  	= "RemoteWrtIOs", 
			ATTRIBUTE_ReplDevType                   	= "ReplDevType", 
			ATTRIBUTE_SavedVPDDeviceId              	= "SavedVPDDeviceId", 
			ATTRIBUTE_SavedVPDSystemId              	= "SavedVPDSystemId", 
			ATTRIBUTE_SeconError                    	= "SeconError", 
			ATTRIBUTE_SeconQOS                      	= "SeconQOS", 
			ATTRIBUTE_SeconRdBlks                   	= "SeconRdBlks", 
			ATTRIBUTE_SeconReadIOs                  	= "SeconReadIOs", 
			ATTRIBUTE_SeconUsagePerc                	= "SeconUsagePerc", 
			ATTRIBUTE_SeconWrtBlks                  	= "SeconWrtBlks", 
			ATTRIBUTE_SeconWrtIOs                   	= "SeconWrtIOs", 
			ATTRIBUTE_SnapshotType                  	= "SnapshotType", 
			ATTRIBUTE_SubsystemId                   	= "SubsystemId", 
			ATTRIBUTE_SvVPDDeviceId                 	= "SvVPDDeviceId", 
			ATTRIBUTE_SvVPDSystemId                 	= "SvVPDSystemId", 
			ATTRIBUTE_SwapRoleAlert                 	= "SwapRoleAlert", 
			ATTRIBUTE_SwapRoleOperState             	= "SwapRoleOperState", 
			ATTRIBUTE_SwapRoleState                 	= "SwapRoleState", 
			ATTRIBUTE_ViewVolumeId                  	= "ViewVolumeId",
			ATTRIBUTE_VolumeId                      	= "VolumeId",
			ATTRIBUTE_VolumeUsage                   	= "VolumeUsage", 
			ATTRIBUTE_WCacheEnable                  	= "WCacheEnable", 
			ATTRIBUTE_WriteBlocks                   	= "WriteBlocks", 
			ATTRIBUTE_WriteIOs                      	= "WriteIOs";
		/// <summary>
		/// Server-side method names. Each one is passed unchanged to RunMethod by the instance
		/// method of the same name.
		/// </summary>
		public static readonly string
			METHOD_ForceSwap                            = "ForceSwap",
			METHOD_Plumb                                = "Plumb",
			METHOD_PrunePrimary                         = "PrunePrimary",
			METHOD_PruneSecondary                       = "PruneSecondary",
			METHOD_SwapRole                             = "SwapRole",
			METHOD_TermSwapRole                         = "TermSwapRole";


		/// <summary>
		/// Supplies the type constant to base-class code that works through this override rather
		/// than through the static field.
		/// </summary>
		protected override string GetObjectType()
		{
			return OBJECT_TYPE;
		}

		/// <summary>
		/// Returns the subtype field, which is null because it is never assigned.
		/// </summary>
		protected override string GetObjectSubtype()
		{
			return OBJECT_SUBTYPE;
		}

		/// <summary>
		/// Index alone is the key attribute, matching Get, which looks an object up by Index only.
		/// A new one-element list is built on every call, so callers may change it.
		/// </summary>
		protected override List<String> GetKeyAttributes()
		{
			return new List<String>(1) { ATTRIBUTE_Index };
		}

		/// <summary>
		/// Hands the node list to the base class, which keeps the attribute values the accessors
		/// read.
		/// </summary>
		private HyperVolumeObject(XmlNodeList iNodes) : base(iNodes) { }

		/* ---------------------------------------- */
		/* STATIC FUNCTIONS                         */
		/* ---------------------------------------- */
		public static HyperVolumeObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
		{
			// The key goes out as the index in decimal text, so an index of 7 becomes "7". The
			// params array is forwarded unchanged to pick which attributes come back.
			Dictionary<string, string> lKeyAttribute = new Dictionary<string, string>(1);
			lKeyAttribute.Add(ATTRIBUTE_Index, iIndex.ToString());

			// The generic helper builds the instance as HyperVolumeObject. Whether it returns null
			// when nothing matches depends on that helper.
			return GetInternal<HyperVolumeObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lKeyAttribute, attributes);
		}



		/// <summary>
		/// Every other GetBulk overload ends here. iFilter maps attribute names to exact text
		/// values, and iDoAsync is passed straight to the base helper.
		/// </summary>
		public static List<HyperVolumeObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<HyperVolumeObject> ret = new List<HyperVolumeObject>();

			// Each XmlNodeList in the result describes one hyper volume.
			List<XmlNodeList> lNodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

			// A null node list is logged and produces an empty list, so this method returns an
			// empty list rather than null when nothing comes back.
			if (lNodeList == null)
				Logger.WriteVerbose("XmlNodeList returned list value (null)");
			else
			{
				foreach (XmlNodeList lItem in lNodeList)
				{
					// Instances are added in the order the helper returned them.
					ret.Add(new HyperVolumeObject(lItem));
				}
			}//if xml value != null
			return ret;
		}

		/// <summary>
		/// Null attributes and a null filter are forwarded, and only the async flag is chosen by
		/// the caller.
		/// </summary>
		public static List<HyperVolumeObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
		{ return GetBulk(iSystemCom, null, null, iDoAsync); }

		/// <summary>
		/// Default Async (False)
		/// </summary>
		/// <param name="iSystemCom"></param>
		/// <param name="iFilter"></param>
		/// <returns></returns>
		public static List<HyperVolumeObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
		{ return GetBulk(iSystemCom, null, iFilter, false); }

		/// <summary>
		/// Default Async (False)
		/// </summary>
		/// <param name="iSystemCom"></param>
		/// <param name="iFilter"></param>
		/// <returns></returns>
		public static List<HyperVolumeObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter)
		{ return GetBulk(iSystemCom, iAttributes, iFilter, false); }


		/// <summary>
		/// Default Async (False) and no Filter (Filter = Null) 
		/// </summary>
		/// <param name="iSystemCom"></param>
		/// <returns></returns>
		public static List<HyperVolumeObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
		{ return GetBulk(iSystemCom, iAttributes, null, false); }

		/// <summary>
		/// Get all (Attributes == Null), sync, all elements of obj type 
		/// </summary>
		/// <param name="iSystemCom"></param>
		/// <returns></returns>
		public static List<HyperVolumeObject> GetBulk(StorageCenter iSystemCom)
		{
			// Synchronous, unfiltered and with null attributes, the same as GetBulk(iSystemCom,
			// false).
			return GetBulk(iSystemCom, null, null, false);
		}
		/// <summary>
		/// Takes a list of XMLFilter objects instead of an exact-match dictionary. The attribute
		/// list is null and the query is always synchronous.
		/// </summary>
		public static List<HyperVolumeObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
		{
			List<HyperVolumeObject> ret = new List<HyperVolumeObject>();

			List<XmlNodeList> lNodeList = GetBulkInternalRegEx(iSystemCom, null, iFilter,  false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

			// Each node list becomes one instance, in the order returned. Unlike GetBulk, there is
			// no null check and nothing is logged here.
			foreach (XmlNodeList lItem in lNodeList)
			{
				ret.Add(new HyperVolumeObject(lItem));
			}
			return ret;
		}


		/// <summary>
		/// Get HyperVolumeObject by the Volueme Id
		/// This should really only return a single instance - and it should be the Secondary/Master HV
		/// </summary>
		/// <param name="iSystemObj"></param>
		/// <param name="volumeId"></param>
		/// <returns></returns>
		public static HyperVolumeObject GetByVolumeId(StorageCenter iSystemObj, int volumeId) 
		{
			// The filter matches on VolumeId as decimal text, so a volume id of 42 becomes "42".
			Dictionary<String, String> lFilter = new Dictionary<string, string>();
			lFilter.Add(HyperVolumeObject.ATTRIBUTE_VolumeId, Convert.ToString(volumeId));

			// The three-argument overload sends null attributes and runs synchronously.
			List<HyperVolumeObject> lHVObjs = HyperVolumeObject.GetBulk(iSystemObj, null, lFilter);
			// GetBulk does not return null, so the Count test decides the result. With no match
			// this returns null. With several matches the first in returned order wins and the
			// rest are dropped.
			if (lHVObjs != null && lHVObjs.Count > 0)
			{
				return lHVObjs[0];
			}
			return null;
		}

		/* ---------------------------------------- */
		/* Object Level Functions                   */
		/* ---------------------------------------- */
		public bool DeleteObject(StorageCenter iSystemObj)
		{
			// Removal is handed entirely to the base DeleteObjectGeneric, and its boolean is
			// passed back.
			return DeleteObjectGeneric(iSystemObj);
		}
	
		public bool MarkForDelete(StorageCenter iSystemObj)
		{
			// The status is set on this object before ModifyObject is called, so the change is in
			// place when the object is modified. Calling ModifyObject first would not include it.
			// The boolean returned is ModifyObject's.
			this.AdminStatus = AdminStatus.MarkedForDelete;
			return this.ModifyObject(iSystemObj);
		}

		/// <summary>
		/// Sends a create request and returns the new object, or null on failure. srcQoS goes to
		/// both PrimSyncQOS and SeconQOS, while destQoS goes to PrimQOS. becomeLeaderRole fills
		/// BecomePrimary, minBlocks fills MinBlksForSwapRole and minPercent fills SeconUsagePerc.
		/// </summary>
		public static HyperVolumeObject Create(StorageCenter iSystemObj, string name, uint volumeId,
			uint peersystemId, uint srcQoS, uint destQoS, ProtocolTransportType transport, int becomeLeaderRole, int minBlocks, int minPercent)
		{
			// Every value is stored as text, since the factory takes a string-to-string
			// dictionary.
			Dictionary<string, string> lAttributes = new Dictionary<string,string>();

			lAttributes.Add(ATTRIBUTE_Name,              name);
			lAttributes.Add(ATTRIBUTE_VolumeId,          Convert.ToString(volumeId));
			lAttributes.Add(ATTRIBUTE_PeerSystemId,      Convert.ToString(peersystemId));
			// The destination QoS is written to the PrimQOS key.
			lAttributes.Add(ATTRIBUTE_PrimQOS,           Convert.ToString(destQoS));
			lAttributes.Add(ATTRIBUTE_PrimSyncQOS,       Convert.ToString(srcQoS));
			// The same srcQoS value is written a second time, here as the secondary QoS.
			lAttributes.Add(ATTRIBUTE_SeconQOS,           Convert.ToString(srcQoS));
			// Signed ints are converted as they are, so -1 is sent as "-1".
			lAttributes.Add(ATTRIBUTE_BecomePrimary,     Convert.ToString(becomeLeaderRole));
			lAttributes.Add(ATTRIBUTE_MinBlksForSwapRole,Convert.ToString(minBlocks));
			lAttributes.Add(ATTRIBUTE_SeconUsagePerc,    Convert.ToString(minPercent));
            // The transport attribute is sent only when its integer value is above zero. A value
            // of 0 or below leaves MapTransportPreferred out of the request.
            if ((int)transport > 0)
                lAttributes.Add(ATTRIBUTE_MapTransportPreferred,               Convert.ToString((int)transport));

			// The attributes dictionary is the whole request body. Type and subtype come from the
			// class constants.
			XMLResult lResult = NorvaNorFactory.CreateObject(iSystemObj,
				OBJECT_TYPE,
				OBJECT_SUBTYPE,
				lAttributes);
                
			HyperVolumeObject lValue = null;
			// A null result or any nonzero ErrorCode gives a null return; no exception is raised
			// here. A zero error code with no matching child nodes also returns null.
			if (lResult != null && lResult.ErrorCode == 0)
			{
				// Nodes are picked from the result by the HyperVolume element name.
				List<XmlNodeList> lObj = lResult.GetChildNodes(OBJECT_XML_KEY);

				// Create will alway return a single instance 
				if (lObj != null && lObj.Count > 0)
				{
					// Only the first node list is wrapped; any others are ignored.
					lValue = new HyperVolumeObject(lObj[0]);
				}

			}

			return lValue;
		}

        /* ---------------------------------------- */
		/* Method Level Functions                   */
		/* ---------------------------------------- */

		/// <summary>
		/// Force the Volumes to Swap 
		/// </summary>
		/// <param name="iSystemCom">The Primary-owning storage center</param>
		/// <returns></returns>
		public bool ForceSwap(StorageCenter iSystemCom) 
		{
			// Each of the six method wrappers passes one METHOD_ name for this object to the base
			// RunMethod and returns its boolean unchanged. Which storage center to pass is noted
			// on each one.
			return base.RunMethod(iSystemCom, METHOD_ForceSwap); 
		}
		/// <param name="iSystemCom">The Primary-owning storage center</param>
		public bool Plumb(StorageCenter iSystemCom) 
		{
			return base.RunMethod(iSystemCom, METHOD_Plumb); 
		}
		public bool PrunePrimary(StorageCenter iSystemCom)
		{
			// Like the other wrappers, it issues PrunePrimary for this object on whichever center
			// is passed in.
			return base.RunMethod(iSystemCom, METHOD_PrunePrimary); 
		}
		/// <param name="iSystemCom">The Primary-owning storage center</param>
		public bool PruneSecondary(StorageCenter iSystemCom)
		{
			return base.RunMethod(iSystemCom, METHOD_PruneSecondary); 
		}
		/// <param name="iSystemCom">The Primary-owning storage center</param>
		public bool SwapRole(StorageCenter iSystemCom)
		{
			// SwapRole and ForceSwap take the primary-owning center, and TermSwapRole takes the
			// secondary-owning one.
			return base.RunMethod(iSystemCom, METHOD_SwapRole); 
		}
		/// <param name="iSystemCom">The Secondary-owning storage center</param>
		public bool TermSwapRole(StorageCenter iSystemCom)
		{
			return base.RunMethod(iSystemCom, METHOD_TermSwapRole);
		}

		/// <summary>
		/// Text attributes such as this one are returned as stored strings with no date parsing.
		/// Properties without a setter can be read but not written through this class.
		/// </summary>
		public string ActivateEnd
		{
			get { return GetAttributeString(ATTRIBUTE_ActivateEnd); }
		}

		public string ActivateStart
		{
			get { return GetAttributeString(ATTRIBUTE_ActivateStart); }
		}
		public UInt32 ActivateState
		{
			get { return GetAttributeUInt(ATTRIBUTE_ActivateState); }
		}

		public AdminStatus AdminStatus
		{
			// The stored integer is cast to the enum without a range check, so a value outside
			// AdminStatus still comes back as that number.
			get { return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus); }
			// The enum is stored as its Int32 value. As MarkForDelete shows, ModifyObject must
			// then be called to send the change.
			set { SetAttributeInt(ATTRIBUTE_AdminStatus, (Int32)value); }
		}

		public UInt32 AutoSwaproleTimeAsPrimary
		{
			get { return GetAttributeUInt(ATTRIBUTE_AutoSwaproleTimeAsPrimary); }
			set { SetAttributeUInt(ATTRIBUTE_AutoSwaproleTimeAsPrimary, value); }
		}

		public UInt32 BecomePrimary
		{
			get { return GetAttributeUInt(ATTRIBUTE_BecomePrimary); }
			set { SetAttributeUInt(ATTRIBUTE_BecomePrimary, value); }
		}
		public UInt32 CmdErrors
		{
			get { return GetAttributeUInt(ATTRIBUTE_CmdErrors); }
		}

		public UInt32 CMSPriority
		{
			get { return GetAttributeUInt(ATTRIBUTE_CMSPriority); }
			set { SetAttributeUInt(ATTRIBUTE_CMSPriority, value); }
		}
		/// <summary>
		/// Reads and writes the CMSType attribute as CMMType through its Int32 value, like
		/// AdminStatus.
		/// </summary>
		public CMMType CMSType
		{
			get { return (CMMType)GetAttributeInt(ATTRIBUTE_CMSType); }
			set { SetAttributeInt( ATTRIBUTE_CMSType, (Int32)value); }
		}


		public UInt32 CopyHistory
		{
			get { return GetAttributeUInt(ATTRIBUTE_CopyHistory); }
			set { SetAttributeUInt(ATTRIBUTE_CopyHistory, value); }
		}

		public UInt32 CountValue
		{
			get { return GetAttributeUInt(ATTRIBUTE_CountValue); }
		}

		public UInt32 CreateSystem
		{
			get { return GetAttributeUInt(ATTRIBUTE_CreateSystem); }
			set { SetAttributeUInt(ATTRIBUTE_CreateSystem, value); }
		}
		public UInt32 CycleTime
		{
			get { return GetAttributeUInt(ATTRIBUTE_CycleTime); }
		}
		public string DeactivateEnd
		{
			get { return GetAttributeString(ATTRIBUTE_DeactivateEnd); }
		}
		public string DeactivateStart
		{
			get { return GetAttributeString(ATTRIBUTE_DeactivateStart); }
		}
       
		public UInt32 ExtFolderId
		{
			get { return GetAttributeUInt(ATTRIBUTE_ExtFolderId); }
			set { SetAttributeUInt(ATTRIBUTE_ExtFolderId, value); }
		}

		public String ExtFolderNam
		{
			get { return GetAttributeString(ATTRIBUTE_ExtFolderNam); }
			set { SetAttributeString(ATTRIBUTE_ExtFolderNam, value); }
		}

		/// <summary>
		/// Boolean attributes use the base bool accessors, so the text form stored in the XML is
		/// decided there.
		/// </summary>
		public bool ForcedSwap
		{
			get { return GetAttributeBool(ATTRIBUTE_ForcedSwap); } 
			set { SetAttributeBool(ATTRIBUTE_ForcedSwap, value);} 
	
		}
		public string FractureAlert
		{
			get { return GetAttributeString(ATTRIBUTE_FractureAlert); } 
			
		}


		public UInt32 HistCopyOptimize
		{
			get { return GetAttributeUInt(ATTRIBUTE_HistCopyOptimize); }
			set { SetAttributeUInt(ATTRIBUTE_HistCopyOptimize, value); }
		}
		/// <summary>
		/// Read-only because Index is the key attribute that Get and GetKeyAttributes rely on.
		/// </summary>
		public UInt32 Index
		{
			get { return GetAttributeUInt(ATTRIBUTE_Index); }
		}

		public UInt32 MaintainActivePitc
		{
			get { return GetAttributeUInt(ATTRIBUTE_MaintainActivePitc); }
			set { SetAttributeUInt(ATTRIBUTE_MaintainActivePitc, value); }
		}
		/// <summary>
		/// Read and written as UInt32 here, while Create sends the transport as text from its int
		/// value.
		/// </summary>
		public ProtocolTransportType MapTransportPreferred
		{
			get { return (ProtocolTransportType)GetAttributeUInt(ATTRIBUTE_MapTransportPreferred); }
			set { SetAttributeUInt(ATTRIBUTE_MapTransportPreferred, (uint)value); }
		}

		public UInt32 MaxDeDupInstances
		{
			get { return GetAttributeUInt(ATTRIBUTE_MaxDeDupInstances); }
			set { SetAttributeUInt(ATTRIBUTE_MaxDeDupInstances, value); }
		}

		public UInt32 MinBlksForSwapRole
		{
			get { return GetAttributeUInt(ATTRIBUTE_MinBlksForSwapRole); }
			set { SetAttributeUInt(ATTRIBUTE_MinBlksForSwapRole, value); }
		}
		/// <summary>
		/// This and the block and IO counters below are read as 64-bit unsigned values, and all are
		/// read-only.
		/// </summary>
		public UInt64 MiscCmds
		{
			get { return GetAttributeULong(ATTRIBUTE_MiscCmds); }
		}
		public String Name
		{
			get { return GetAttributeString(ATTRIBUTE_Name); }
			set { SetAttributeString(ATTRIBUTE_Name, value); }
		}

		public String Notes
		{
			get { return GetAttributeString(ATTRIBUTE_Notes); }
			set { SetAttributeString(ATTRIBUTE_Notes, value); }
		}
	 
		/// <summary>
		/// Read-only status, cast from the stored Int32 with no range check.
		/// </summary>
		public OperStatus OperStatus
		{
			get { return (OperStatus)GetAttributeInt(ATTRIBUTE_OperStatus); }
		}

		public UInt32 OutStIOs
		{
			get { return GetAttributeUInt(ATTRIBUTE_OutStIOs); }
			set { SetAttributeUInt(ATTRIBUTE_OutStIOs, value); }
		}

		public UInt32 PeerOperStatus
		{
			get { return GetAttributeUInt(ATTRIBUTE_PeerOperStatus); }
			set { SetAttributeUInt(ATTRIBUTE_PeerOperStatus, value); }
		}
		/// <summary>
		/// PeerState goes through UInt32, unlike the AdminStatus-based properties, which use Int32.
		/// </summary>
		public PeerState PeerState
		{
			get { return (PeerState)GetAttributeUInt(ATTRIBUTE_PeerState); }
			set { SetAttributeUInt(ATTRIBUTE_PeerState, (uint)value); }
		}

		public UInt32 PeerSystemId
		{
			get { return GetAttributeUInt(ATTRIBUTE_PeerSystemId); }
			set { SetAttributeUInt(ATTRIBUTE_PeerSystemId, value); }
		}
		public UInt32 PeerVersion
		{
			get { return GetAttributeUInt(ATTRIBUTE_PeerVersion); }
			set { SetAttributeUInt(ATTRIBUTE_PeerVersion, value); }
		}

		public UInt32 PeerVolumeId
		{
			get { return GetAttributeUInt(ATTRIBUTE_PeerVolumeId); }
			set { SetAttributeUInt(ATTRIBUTE_PeerVolumeId, value); }
		}

		public UInt32 PrimaryDiskId
		{
			get { return GetAttributeUInt(ATTRIBUTE_PrimaryDiskId); }
			set { SetAttributeUInt(ATTRIBUTE_PrimaryDiskId, value); }
		}
		public bool PrimaryPruned
		{
			get { return GetAttributeBool(ATTRIBUTE_PrimaryPruned); }
			set { SetAttributeBool(ATTRIBUTE_PrimaryPruned, value); }
		}



		public UInt32 PrimarySystem
		{
			get { return GetAttributeUInt(ATTRIBUTE_PrimarySystem); }
			set { SetAttributeUInt(ATTRIBUTE_PrimarySystem, value); }
		}

		public UInt32 PrimQOS
		{
			get { return GetAttributeUInt(ATTRIBUTE_PrimQOS); }
			set { SetAttributeUInt(ATTRIBUTE_PrimQOS, value); }
		}
		public UInt32 PrimReplType
		{
			get { return GetAttributeUInt(ATTRIBUTE_PrimReplType); }
			set { SetAttributeUInt(ATTRIBUTE_PrimReplType, value); }
		}
		public UInt32 PrimSyncQOS
		{
			get { return GetAttributeUInt(ATTRIBUTE_PrimSyncQOS); }
			set { SetAttributeUInt(ATTRIBUTE_PrimSyncQOS, value); }
		}

		/// <summary>
		/// Read-cache enable reuses the AdminStatus enum. RCacRAEnable and WCacheEnable do the
		/// same.
		/// </summary>
		public AdminStatus RCacheEnable
		{
			get { return (AdminStatus)GetAttributeInt(ATTRIBUTE_RCacheEnable); }
			set { SetAttributeInt(ATTRIBUTE_RCacheEnable, (Int32)value); }
		}

		public AdminStatus RCacRAEnable
		{
			get { return (AdminStatus)GetAttributeInt(ATTRIBUTE_RCacRAEnable); }
			set { SetAttributeInt(ATTRIBUTE_RCacRAEnable, (Int32)value); }
		}

		public UInt64 ReadBlocks
		{
			get { return GetAttributeULong(ATTRIBUTE_ReadBlocks); }
		}

		public UInt64 ReadIOs
		{
			get { return GetAttributeULong(ATTRIBUTE_ReadIOs); }
		}

		public UInt32 RemoteDiskId
		{
			get { return GetAttributeUInt(ATTRIBUTE_RemoteDiskId); }
			set { SetAttributeUInt(ATTRIBUTE_RemoteDiskId, value); }
		}

		public UInt64 RemoteRdBlks
		{
			get { return GetAttributeULong(ATTRIBUTE_RemoteRdBlks); }
		}
		public UInt64 RemoteReadIOs
		{
			get { return GetAttributeULong(ATTRIBUTE_RemoteReadIOs); }
		}
		public UInt64 RemoteWrtBlks
		{
			get { return GetAttributeULong(ATTRIBUTE_RemoteWrtBlks); }
		}
		public UInt64 RemoteWrtIOs
		{
			get { return GetAttributeULong(ATTRIBUTE_RemoteWrtIOs); }
		}
		public UInt32 ReplDevType
		{
			get { return GetAttributeUInt(ATTRIBUTE_ReplDevType); }
			set { SetAttributeUInt(ATTRIBUTE_ReplDevType, value); }
		}
		public UInt32 SavedVPDDeviceId
		{
			get { return GetAttributeUInt(ATTRIBUTE_SavedVPDDeviceId); }
			set { SetAttributeUInt(ATTRIBUTE_SavedVPDDeviceId, value); }
		}
		public UInt32 SavedVPDSystemId
		{
			get { return GetAttributeUInt(ATTRIBUTE_SavedVPDSystemId); }
			set { SetAttributeUInt(ATTRIBUTE_SavedVPDSystemId, value); }
		}
		/// <summary>
		/// Read-only error value from the secondary side.
		/// </summary>
		public UInt32 SeconError
		{
			get { return GetAttributeUInt(ATTRIBUTE_SeconError); }
		}
		public UInt32 SeconQOS
		{
			get { return GetAttributeUInt(ATTRIBUTE_SeconQOS); }
			set { SetAttributeUInt(ATTRIBUTE_SeconQOS, value); }
		}
		public UInt64 SeconReadIOs
		{
			get { return GetAttributeULong(ATTRIBUTE_SeconReadIOs); }
		}
		public UInt64 SeconRdBlks
		{
			get { return GetAttributeULong(ATTRIBUTE_SeconRdBlks); }
		}
		public UInt32 SeconUsagePerc
		{
			get { return GetAttributeUInt(ATTRIBUTE_SeconUsagePerc); }
			set { SetAttributeUInt(ATTRIBUTE_SeconUsagePerc, value); }
		}
		public UInt64 SeconWrtBlks
		{
			get { return GetAttributeULong(ATTRIBUTE_SeconWrtBlks); }
		}
		public UInt64 SeconWrtIOs
		{
			get { return GetAttributeULong(ATTRIBUTE_SeconWrtIOs); }
		}
		public UInt32 SnapshotType
		{
			get { return GetAttributeUInt(ATTRIBUTE_SnapshotType); }
			set { SetAttributeUInt(ATTRIBUTE_SnapshotType, value); }
		}
		public UInt32 SubsystemId
		{
			get { return GetAttributeUInt(ATTRIBUTE_SubsystemId); }
			set { SetAttributeUInt(ATTRIBUTE_SubsystemId, value); }
		}
		public UInt32 SvVPDDeviceId
		{
			get { return GetAttributeUInt(ATTRIBUTE_SvVPDDeviceId); }
			set { SetAttributeUInt(ATTRIBUTE_SvVPDDeviceId, value); }
		}
		public UInt32 SvVPDSystemId
		{
			get { return GetAttributeUInt(ATTRIBUTE_SvVPDSystemId); }
			set { SetAttributeUInt(ATTRIBUTE_SvVPDSystemId, value); }
		}
		public string SwapRoleAlert
		{
			get { return GetAttributeString(ATTRIBUTE_SwapRoleAlert); }
		}
		/// <summary>
		/// Cast through UInt32 to the HyperVolumeSwapRoleOperState enum; unknown numbers pass
		/// through unchanged.
		/// </summary>
		public HyperVolumeSwapRoleOperState SwapRoleOperState
		{
			get { return (HyperVolumeSwapRoleOperState)GetAttributeUInt(ATTRIBUTE_SwapRoleOperState); }
			set { SetAttributeUInt(ATTRIBUTE_SwapRoleOperState, (uint)value); }
		}
		public UInt32 SwapRoleState
		{
			get { return GetAttributeUInt(ATTRIBUTE_SwapRoleState); }
			set { SetAttributeUInt(ATTRIBUTE_SwapRoleState, value); }
		}
		public UInt32 ViewVolumeId
		{
			get { return GetAttributeUInt(ATTRIBUTE_ViewVolumeId); }
			set { SetAttributeUInt(ATTRIBUTE_ViewVolumeId, value); }
		}
		/// <summary>
		/// The same attribute that GetByVolumeId filters on and that Create fills from its volumeId
		/// argument.
		/// </summary>
		public UInt32 VolumeId
		{
			get { return GetAttributeUInt(ATTRIBUTE_VolumeId); }
			set { SetAttributeUInt(ATTRIBUTE_VolumeId, value); }
		}
		public UInt32 VolumeUsage
		{
			get { return GetAttributeUInt(ATTRIBUTE_VolumeUsage); }
			set { SetAttributeUInt(ATTRIBUTE_VolumeUsage, value); }
		}
		/// <summary>
		/// Write-cache enable stored as the AdminStatus Int32 value, like RCacheEnable.
		/// </summary>
		public AdminStatus WCacheEnable
		{
			get { return (AdminStatus)GetAttributeInt(ATTRIBUTE_WCacheEnable); }
			set { SetAttributeInt(ATTRIBUTE_WCacheEnable, (Int32)value); }
		}
		public UInt64 WriteBlocks
		{
			get { return GetAttributeULong(ATTRIBUTE_WriteBlocks); }
		}
		public UInt64 WriteIOs
		{
			get { return GetAttributeULong(ATTRIBUTE_WriteIOs); }
		}

    }//volumeObject End
}//name space stuff

/*
 * Represents one volume on a storage system as an attribute store inherited from GalnorenObject,
 * keyed by its Index attribute. Static methods fetch volumes by key, in bulk with name-to-value
 * filters, or with lists of XMLFilter comparisons. They also create volumes by packing named
 * attributes as strings into a dictionary sent with a create request. Each XML node list that
 * comes back becomes one instance. Instance methods either change held attributes and push them
 * with ModifyObject, or invoke a named system method through RunMethod; Expand and DeleteObject do
 * both, in a fixed order. Typed properties read and write the held attributes through the base
 * accessors, casting to enums where needed.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using StorageCenterAPI;
using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Volume
{
    /// <summary>
    /// An instance holds the attribute values returned for one volume. The ATTRIBUTE_ constants are
    /// the keys used both to read those values and to build request dictionaries, so each string
    /// must match the attribute name the system uses exactly.
    /// </summary>
    public class VolumeObject : GalnorenObject
    {
        //constants
        protected static readonly String OBJECT_TYPE = "VOLUME";
        /// <summary>
        /// Name of the XML child element that holds a volume in a reply. Create picks its result by
        /// this key, and the retrieval methods pass it on to the base helpers.
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = "Volume";
        /// <summary>
        /// No subtype is used; the null is handed unchanged to GetInternal, to the bulk helpers and
        /// to GetObjectSubtype.
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE = null;

        //attribute names
        public static readonly String ATTRIBUTE_ActivePitcIndex = "ActivePitcIndex";
        /// <summary>
        /// Every ATTRIBUTE_ value doubles as the attribute name read by the properties further down
        /// and as the key in option dictionaries sent to the system; only some of those properties
        /// have setters.
        /// </summary>
        public static readonly String ATTRIBUTE_AddSpaceBlockCount = "AddSpaceBlockCount";
        public static readonly String ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly String ATTRIBUTE_BlockCount = "BlockCount";
        public static readonly String ATTRIBUTE_CacheNodeID = "CacheNodeID";
        public static readonly String ATTRIBUTE_DiskFolderID = "DiskFolderID";
        public static readonly String ATTRIBUTE_DiskSize = "DiskSize";
        public static readonly String ATTRIBUTE_ExpandBlockCount = "ExpandBlockCount";
        public static readonly String ATTRIBUTE_ExpandDiskClassIndex = "ExpandDiskClassIndex";
        public static readonly String ATTRIBUTE_FreezePitcPriority = "FreezePitcPriority";
        public static readonly String ATTRIBUTE_FreezePitcSource = "FreezePitcSource";
        public static readonly String ATTRIBUTE_FreezePitcTimeToLive = "FreezePitcTimeToLive";
        public static readonly String ATTRIBUTE_FreezePitcUserId = "FreezePitcUserId";
        public static readonly String ATTRIBUTE_FreezePitcUserStr = "FreezePitcUserStr";
        public static readonly String ATTRIBUTE_Index = "Index";
        public static readonly String ATTRIBUTE_LowerLayerBlockCount = "LowerLayerBlockCount";
        public static readonly String ATTRIBUTE_Name = "Name";
        public static readonly String ATTRIBUTE_Notes = "Notes";
        public static readonly String ATTRIBUTE_OperStatus = "OperStatus";
        public static readonly String ATTRIBUTE_OperatingSystem = "OperatingSystem";
        public static readonly String ATTRIBUTE_PagePoolIndex = "PagePoolIndex";
        public static readonly String ATTRIBUTE_ParentFolder = "ParentFolder";
        public static readonly String ATTRIBUTE_PitcIndex = "PitcIndex";
        public static readonly String ATTRIBUTE_RCacheOperStatus = "RCacheOperStatus";
        public static readonly String ATTRIBUTE_RCacheRAStatus = "RCacheRAStatus";
        public static readonly String ATTRIBUTE_RCacheRStatus = "RCacheRStatus";
        public static readonly String ATTRIBUTE_RCacheStatus = "RCacheStatus";
        public static readonly String ATTRIBUTE_RCacheWStatus = "RCacheWStatus";
        public static readonly String ATTRIBUTE_RaidLevel = "RaidLevel";
        public static readonly String ATTRIBUTE_RaidSubType = "RaidSubType";
        public static readonly String ATTRIBUTE_ReplNodeId = "ReplNodeId";
        public static readonly String ATTRIBUTE_ReplicationType = "ReplicationType";
        public static readonly String ATTRIBUTE_SnapshotHistoryIndex = "SnapshotHistoryIndex";
        public static readonly String ATTRIBUTE_SnapshotType = "SnapshotType";
        public static readonly String ATTRIBUTE_StatsRead = "StatsRead";
        public static readonly String ATTRIBUTE_StatsReadBlocks = "StatsReadBlocks";
        public static readonly String ATTRIBUTE_StatsReadError = "StatsReadError";
        public static readonly String ATTRIBUTE_StatsWrite = "StatsWrite";
        public static readonly String ATTRIBUTE_StatsWriteBlocks = "StatsWriteBlocks";
        public static readonly String ATTRIBUTE_StatsWriteError = "StatsWriteError";
        public static readonly String ATTRIBUTE_StripeSize = "StripeSize";
        public static readonly String ATTRIBUTE_SubDeviceCount = "SubDeviceCount";
        public static readonly String ATTRIBUTE_UseCount = "UseCount";
        public static readonly String ATTRIBUTE_WCacheOperStatus = "WCacheOperStatus";
        public static readonly String ATTRIBUTE_WCacheStatus = "WCacheStatus";
        public static readonly String ATTRIBUTE_TotalOwnedBlockCount = "TotalOwnedBlockCount";
        public static readonly String ATTRIBUTE_SummaryOwnedBlockCount = "SummaryOwnedBlockCount";
        public static readonly String ATTRIBUTE_FreezePitcOriginalSystemId = "FreezePitcOriginalSystemId";
        public static readonly String ATTRIBUTE_FreezePitcOriginalHistoryIndex = "FreezePitcOriginalHistoryIndex";
        public static readonly String ATTRIBUTE_FreezePitcOriginalPitcIndex = "FreezePitcOriginalPitcIndex";
        public static readonly String ATTRIBUTE_FreezePitcOptions = "FreezePitcOptions";
        public static readonly String ATTRIBUTE_FreezePitcRuleGroup = "FreezePitcRuleGroup";
        public static readonly String ATTRIBUTE_FreezePitcForceFreezeTime = "FreezePitcForceFreezeTime";
        public static readonly String ATTRIBUTE_SourceSystemId = "SourceSystemId";
        public static readonly String ATTRIBUTE_ReplRequestorId = "ReplRequestorId";
        public static readonly String ATTRIBUTE_ReplRequestorArg = "ReplRequestorArg";
        public static readonly String ATTRIBUTE_ReplIsConserving = "ReplIsConserving";
        public static readonly String ATTRIBUTE_ExpandRaidRepeatFactor = "ExpandRaidRepeatFactor";
        public static readonly String ATTRIBUTE_FreezePitcAppIdStr = "FreezePitcAppIdStr";
        /// <summary>
        /// BeginLBA and NumBlocks are the option keys PageRecovery sends. The matching properties
        /// below are UInt32, while PageRecovery takes UInt64 arguments and writes them into its
        /// dictionary directly.
        /// </summary>
        public static readonly String ATTRIBUTE_BeginLBA = "BeginLBA";
        public static readonly String ATTRIBUTE_NumBlocks = "NumBlocks";
        public static readonly String ATTRIBUTE_PageRecoveryLBA = "PageRecoveryLBA";
        /// <summary>
        /// Read as a plain string; GetBulkStorageVolumes filters on it with a regular expression
        /// rather than an equality test.
        /// </summary>
        public static readonly String ATTRIBUTE_ModifyLock = "ModifyLock";
        /// <summary>
        /// The two SCSIVPD keys carry the arguments of SetSCSIVPD and are exposed read-only further
        /// down.
        /// </summary>
        public static readonly String ATTRIBUTE_SCSIVPDDeviceID = "SCSIVPDDeviceID";
        public static readonly String ATTRIBUTE_SCSIVPDSystemID = "SCSIVPDSystemID";
        public static readonly String ATTRIBUTE_LimitBlockCount = "LimitBlockCount";

        //methods
        public static readonly String METHOD_Expand = "Expand"; //done
        /// <summary>
        /// Method names handed to RunMethod. Each instance method below passes one of these, so the
        /// string must match the method name the system accepts.
        /// </summary>
        public static readonly String METHOD_Pitc = "Pitc"; //done
        public static readonly String METHOD_AttachPitc = "AttachPitc";  //done
        public static readonly String METHOD_Erase = "Erase"; //done
        public static readonly String METHOD_PreAllocate = "PreAllocate"; //done
        public static readonly String METHOD_PreparePitc = "PreparePitc";  //done
        public static readonly String METHOD_UnpreparePitc = "UnpreparePitc";  //done
        public static readonly String METHOD_PageRecoveryPrepare = "PageRecoveryPrepare";  //done
        public static readonly String METHOD_PageRecovery = "PageRecovery"; //done
        public static readonly String METHOD_PageRecoveryFinish = "PageRecoveryFinish"; //done
        public static readonly String METHOD_DetachPitc = "DetachPitc"; //done
        public static readonly String METHOD_SetSCSIVPD = "SetSCSIVPD"; //done

        //ovewrrides
        protected override String GetObjectType()
        {
            // Returns the same fixed type string that the static methods pass directly, since
            // those run without an instance to ask.
            return OBJECT_TYPE;
        }

        protected override String GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the only key attribute, which matches Get: it looks a volume up by filtering on
        /// Index alone.
        /// </summary>
        protected override List<String> GetKeyAttributes()
        {
            return new List<string>(1) { VolumeObject.ATTRIBUTE_Index };
        }        

        //constructor
        private VolumeObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        //retrieval by key, single volume
        public static VolumeObject Get(StorageCenter iSystemCom, UInt32 iIndex, params string[] attributes)
        {
            // Builds a one-entry filter mapping Index to its decimal text (42 becomes "42") and
            // lets GetInternal fetch and build the matching volume. The params array is forwarded
            // as is, so a call with no attribute names passes an empty array, not null. What comes
            // back for an unknown index is decided by GetInternal.
            Dictionary<String, String> filter = new Dictionary<string, string>(1);
            filter.Add(VolumeObject.ATTRIBUTE_Index, iIndex.ToString());
            return GalnorenObject.GetInternal<VolumeObject>(iSystemCom, VolumeObject.OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        //specific bulk retrieval
        //retrieve list of volume objects
        public static List<VolumeObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // The list is created before the request, so callers get an empty list rather than
            // null when the helper returns nothing.
            List<VolumeObject> ret = new List<VolumeObject>();

            // Each XmlNodeList in the reply describes one volume. Null attributes or filter are
            // passed straight through to GetBulkInternal, and iDoAsync is forwarded unchanged.
            List<XmlNodeList> nodes = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, VolumeObject.OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            if (nodes != null)
            {
                foreach (XmlNodeList node in nodes)
                {
                    // One instance per node list, added in the order the helper returned them.
                    ret.Add(new VolumeObject(node));
                }
            }
            else
            {
                // A null reply is only logged at verbose level, so to the caller a failed read
                // looks the same as a system with no matching volumes.
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }

            return ret;
        }

        public static List<VolumeObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // The shorthand overloads all forward to the full GetBulk and pass null for the parts
            // they omit. Only this overload lets the caller choose asynchronous retrieval; the
            // others pass false.
            return VolumeObject.GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<VolumeObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return VolumeObject.GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<VolumeObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return VolumeObject.GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<VolumeObject> GetBulk(StorageCenter iSystemCom)
        {
            // With no extra arguments, both the attribute list and the filter are null and the
            // call runs synchronously.
            return VolumeObject.GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Return a volume/collection of volumes that are replications
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <returns></returns>
        public static List<VolumeObject> GetBulkReplication(StorageCenter iSystemCom)
        {
            // ToString("d") renders the enum as its decimal integer value, so the filter compares
            // SnapshotType against a number string, not against the member name. The lookup goes
            // through the dictionary-filter GetBulk and therefore runs synchronously.
            Dictionary<String, String> filter = new Dictionary<string, string>(1);
            filter.Add(VolumeObject.ATTRIBUTE_SnapshotType, SnapshotType.Replication.ToString("d"));
            return VolumeObject.GetBulk(iSystemCom, filter);
        }

        public static List<VolumeObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            // Unlike GetBulk, this passes no attribute list and always runs synchronously, so each
            // returned instance holds whatever attributes the helper fetches by default.
            List<VolumeObject> ret = new List<VolumeObject>();

            // The XMLFilter list lets the base helper apply comparisons such as NotEqual and
            // RegexNotMatch, instead of the plain name-to-value pairs that GetBulk sends.
            List<XmlNodeList> nodes = GalnorenObject.GetBulkInternalRegEx(iSystemCom, null, iFilter, false, VolumeObject.OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (XmlNodeList node in nodes)
            {
                ret.Add(new VolumeObject(node));
            }

            return ret;
        }

        public static List<VolumeObject> GetBulkStorageVolumes(StorageCenter iSystemCom)
        {
            //MUST not be a lock, pitc or "temp" volume
            List<XMLFilter> iFilters = new List<XMLFilter>();
            // Each enum is cast to int before Convert.ToString, giving the same decimal text that
            // ToString("d") produces elsewhere. There is one NotEqual filter for Pitc and one for
            // PitcView, both on SnapshotType.
            iFilters.Add(new XMLFilter(ATTRIBUTE_SnapshotType, Convert.ToString((int)SnapshotType.Pitc), RegExEnum.NotEqual)); //pit lock
            iFilters.Add(new XMLFilter(ATTRIBUTE_SnapshotType, Convert.ToString((int)SnapshotType.PitcView), RegExEnum.NotEqual)); //pit lock view
            // RegexNotMatch treats RSPitcRestore as a pattern tested against the ModifyLock
            // string, so a lock value that merely contains that text also counts as a match.
            iFilters.Add(new XMLFilter(ATTRIBUTE_ModifyLock, "RSPitcRestore", RegExEnum.RegexNotMatch)); //active snapshot

            return GetBulkRegEx(iSystemCom, iFilters);
        }

        //creation with parameter dictionary
        private static VolumeObject Create(StorageCenter iSystemCom, Dictionary<String, String> opts)
        {
            // The create request goes through NorvaNorFactory.CreateObjectAsync under the
            // operation name CreateVolume. opts carries every attribute as a string keyed by its
            // ATTRIBUTE_ name.
            XMLResult result = NorvaNorFactory.CreateObjectAsync(iSystemCom, VolumeObject.OBJECT_TYPE, opts, "CreateVolume");

            VolumeObject obj = null;
            // A missing result, or any ErrorCode other than NoError, leaves obj null. Failures
            // reported in the result therefore reach callers as a null return, which they must
            // check.
            if (null != result && ErrorCode.NoError == result.ErrorCode)
            {
                List<XmlNodeList> nodes = result.GetChildNodes(OBJECT_XML_KEY);
                // An empty or missing node list also yields null. When nodes exist, only the first
                // Volume node becomes the returned object.
                if (null != nodes && nodes.Count > 0)
                {
                    obj = new VolumeObject(nodes[0]);
                }
            }
            return obj;
        }

        public static VolumeObject Create(StorageCenter iSystemCom, String iName, UInt64 iBlockCount, UInt32 iPagepool)
        {
            // The minimal create sends the name, a DynamicWrite snapshot type, the requested size
            // under ExpandBlockCount and the page pool index. For example, iBlockCount 2097152 is
            // sent as "2097152". The number given to the dictionary constructor is only an initial
            // capacity, not a limit.
            Dictionary<String, String> opts = new Dictionary<string, string>(4);
            opts.Add(ATTRIBUTE_Name, iName);
            // Every Create overload sends DynamicWrite in decimal form; CreateReplication sends
            // Replication instead.
            opts.Add(ATTRIBUTE_SnapshotType, SnapshotType.DynamicWrite.ToString("d"));
            opts.Add(ATTRIBUTE_ExpandBlockCount, Convert.ToString(iBlockCount));
            opts.Add(ATTRIBUTE_PagePoolIndex, Convert.ToString(iPagepool));

            return VolumeObject.Create(iSystemCom, opts);
        }

        public static VolumeObject Create(StorageCenter iSystemCom, String iName, UInt64 iBlockCount, UInt32 iPagepool,
            AdminStatus iWriteCache, AdminStatus iReadCache, AdminStatus iReadWriteCache, AdminStatus iReadAheadCache)
        {
            Dictionary<String, String> opts = new Dictionary<string, string>(8);
            opts.Add(ATTRIBUTE_Name, iName);
            opts.Add(ATTRIBUTE_SnapshotType, SnapshotType.DynamicWrite.ToString("d"));
            opts.Add(ATTRIBUTE_ExpandBlockCount, Convert.ToString(iBlockCount));
            opts.Add(ATTRIBUTE_PagePoolIndex, Convert.ToString(iPagepool));

            // Each cache setting is cast to int and formatted with "d", so the AdminStatus value
            // travels as its decimal number; an enum member whose value is 1 becomes "1".
            opts.Add(ATTRIBUTE_WCacheStatus, ((int)iWriteCache).ToString("d"));
            opts.Add(ATTRIBUTE_RCacheStatus, ((int)iReadCache).ToString("d"));
            // The cache keys are filled in this order: WCacheStatus from the write flag,
            // RCacheStatus from read, RCacheWStatus from read-write and RCacheRAStatus from
            // read-ahead. The other cache overloads use the same mapping.
            opts.Add(ATTRIBUTE_RCacheWStatus, ((int)iReadWriteCache).ToString("d"));
            opts.Add(ATTRIBUTE_RCacheRAStatus, ((int)iReadAheadCache).ToString("d"));

            return VolumeObject.Create(iSystemCom, opts);
        }

        public static VolumeObject Create(StorageCenter iSystemCom, String iName, UInt64 iBlockCount, UInt32 iPagepool,
            UInt32 iParentFolder)
        {
            Dictionary<String, String> opts = new Dictionary<string, string>(5);
            opts.Add(ATTRIBUTE_Name, iName);
            opts.Add(ATTRIBUTE_SnapshotType, SnapshotType.DynamicWrite.ToString("d"));
            opts.Add(ATTRIBUTE_ExpandBlockCount, Convert.ToString(iBlockCount));
            opts.Add(ATTRIBUTE_PagePoolIndex, Convert.ToString(iPagepool));
            // The parent folder is added as its numeric ID in decimal text; everything else
            // matches the minimal form.
            opts.Add(ATTRIBUTE_ParentFolder, Convert.ToString(iParentFolder));

            return VolumeObject.Create(iSystemCom, opts);
        }

        public static VolumeObject Create(StorageCenter iSystemCom, String iName, UInt64 iBlockCount, UInt32 iPagepool,
            UInt32 iParentFolder, AdminStatus iWriteCache, AdminStatus iReadCache, AdminStatus iReadWriteCache, AdminStatus iReadAheadCache)
        {
            // Combines the parent folder with the four AdminStatus cache settings, giving ten
            // entries in all.
            Dictionary<String, String> opts = new Dictionary<string, string>(10);
            opts.Add(ATTRIBUTE_Name, iName);
            opts.Add(ATTRIBUTE_SnapshotType, SnapshotType.DynamicWrite.ToString("d"));
            opts.Add(ATTRIBUTE_ExpandBlockCount, Convert.ToString(iBlockCount));
            opts.Add(ATTRIBUTE_PagePoolIndex, Convert.ToString(iPagepool));
            opts.Add(ATTRIBUTE_ParentFolder, Convert.ToString(iParentFolder));

            opts.Add(ATTRIBUTE_WCacheStatus, ((int)iWriteCache).ToString("d"));
            opts.Add(ATTRIBUTE_RCacheStatus, ((int)iReadCache).ToString("d"));
            opts.Add(ATTRIBUTE_RCacheWStatus, ((int)iReadWriteCache).ToString("d"));
            opts.Add(ATTRIBUTE_RCacheRAStatus, ((int)iReadAheadCache).ToString("d"));

            return VolumeObject.Create(iSystemCom, opts);
        }

        public static VolumeObject Create(StorageCenter iSystemCom, String iName, UInt64 iBlockCount, UInt32 iPagepool,
            UInt32 iParentFolder, Boolean iWriteCache, Boolean iReadCache, Boolean iReadWriteCache, Boolean iReadAheadCache)
        {
            Dictionary<String, String> opts = new Dictionary<string, string>(10);
            opts.Add(ATTRIBUTE_Name, iName);
            opts.Add(ATTRIBUTE_SnapshotType, SnapshotType.DynamicWrite.ToString("d"));
            opts.Add(ATTRIBUTE_ExpandBlockCount, Convert.ToString(iBlockCount));
            opts.Add(ATTRIBUTE_PagePoolIndex, Convert.ToString(iPagepool));
            opts.Add(ATTRIBUTE_ParentFolder, Convert.ToString(iParentFolder));

            // Boolean cache flags become fixed strings, "1" for true and "2" for false, rather
            // than an AdminStatus cast.
            opts.Add(ATTRIBUTE_WCacheStatus, iWriteCache ? "1" : "2");
            opts.Add(ATTRIBUTE_RCacheStatus, iReadCache ? "1" : "2");
            opts.Add(ATTRIBUTE_RCacheWStatus, iReadWriteCache ? "1" : "2");
            opts.Add(ATTRIBUTE_RCacheRAStatus, iReadAheadCache ? "1" : "2");

            return VolumeObject.Create(iSystemCom, opts);
        }

        /// <summary>
        /// No block count, page pool or cache settings are sent. The replication type goes out as
        /// its decimal enum value and the node as numeric ID text. A failure gives the same null
        /// result as the other Create paths.
        /// </summary>
        public static VolumeObject CreateReplication(StorageCenter iSystemCom, String iName, Replication.ReplicationType iReplType, UInt32 iReplNodeID)
        {
            Dictionary<String, String> opts = new Dictionary<string, string>(4);
            opts.Add(ATTRIBUTE_SnapshotType, SnapshotType.Replication.ToString("d"));
            opts.Add(ATTRIBUTE_ReplicationType, iReplType.ToString("d"));
            opts.Add(ATTRIBUTE_ReplNodeId, Convert.ToString(iReplNodeID));
            opts.Add(ATTRIBUTE_Name, iName);

            return VolumeObject.Create(iSystemCom, opts);
        }

        //The method for deleting the object this instance refers to
        public Boolean DeleteObject(StorageCenter iSystemCom)
        {
            // The volume is first marked for deletion and the change pushed with ModifyObject, and
            // DeleteObjectGeneric is called only afterwards. When the held AdminStatus already
            // reads MarkedForDelete, the modify step is skipped and the delete goes out directly.
            if (AdminStatus != AdminStatus.MarkedForDelete)
            {
                AdminStatus = AdminStatus.MarkedForDelete;
                // A failed modify returns false here, and no delete request is sent.
                if (!this.ModifyObject(iSystemCom))
                {
                    return false;
                }
            }

            return this.DeleteObjectGeneric(iSystemCom);
        }

        public Boolean PageRecoveryPrepare(StorageCenter iSystemCom)
        {
            // PageRecoveryPrepare, PageRecovery and PageRecoveryFinish each map to one RunMethod
            // call with no checks between them. Any order the system requires among them is left
            // to the caller.
            return this.RunMethod(iSystemCom, VolumeObject.METHOD_PageRecoveryPrepare);
        }

        public Boolean PageRecoveryFinish(StorageCenter iSystemCom)
        {
            return this.RunMethod(iSystemCom, VolumeObject.METHOD_PageRecoveryFinish);
        }

        public Boolean PageRecovery(StorageCenter iSystemCom, UInt64 iBeginLBA, UInt64 iNumBlocks)
        {
            // The range starts at iBeginLBA and spans iNumBlocks blocks, both sent as decimal
            // text: 0 and 2048 become "0" and "2048". Two entries are added although the capacity
            // is given as 1, which is fine because the dictionary grows as needed.
            Dictionary<String, String> opts = new Dictionary<string, string>(1);
            opts.Add(ATTRIBUTE_BeginLBA, Convert.ToString(iBeginLBA));
            opts.Add(ATTRIBUTE_NumBlocks, Convert.ToString(iNumBlocks));

            return this.RunMethod(iSystemCom, METHOD_PageRecovery, opts, true);
        }

        public Boolean AttachPITC(StorageCenter iSystemCom, UInt32 iPITCIndex)
        {
            Dictionary<String, String> opts = new Dictionary<string, string>(1);
            // The PITC to attach is named only by its index, sent under PitcIndex; DetachPitc uses
            // the same key.
            opts.Add(ATTRIBUTE_PitcIndex, Convert.ToString(iPITCIndex));

            return this.RunMethod(iSystemCom, METHOD_AttachPitc, opts, true);
        }

        //The method for erasing the object this instance refers to
        public Boolean Erase(StorageCenter iSystemCom)
        {
            // No options are sent. The flag is true, as in Expand, Preallocate, AttachPITC,
            // DetachPitc, PageRecovery and SetSCSIVPD, while the Pitc overloads pass false.
            return this.RunMethod(iSystemCom, METHOD_Erase, true);
        }

        public Boolean Expand(StorageCenter iSystemCom, UInt64 iExpandBlockCount)
        {
            // ExpandBlockCount holds the target total, not the increment. With BlockCount 2000 and
            // iExpandBlockCount 1000, the attribute becomes 3000. BlockCount comes from the values
            // this instance holds, so it must be current and present in the attributes the
            // instance was fetched with.
            this.ExpandBlockCount = this.BlockCount + iExpandBlockCount;
            // The new target has to be stored on the system before the Expand method runs. If
            // ModifyObject fails, the error is logged and Expand is never invoked.
            if (!this.ModifyObject(iSystemCom))
            {
                Logger.WriteError("Error setting expand block count on volume");
                return false;
            }

            return this.RunMethod(iSystemCom, METHOD_Expand, true);
        }

        public Boolean Pitc(StorageCenter iSystemCom, String iUserString)
        {
            Dictionary<String, String> opts = new Dictionary<string, string>(2);
            // FreezePitcSource is always sent as the fixed value "2" together with the caller's
            // string; this overload gives no time to live.
            opts.Add(ATTRIBUTE_FreezePitcSource, "2");
            opts.Add(ATTRIBUTE_FreezePitcUserStr, iUserString);

            return this.RunMethod(iSystemCom, METHOD_Pitc, opts, false);
        }

        //user supplied string HAS to exist
        public Boolean Pitc(StorageCenter iSystemCom, String iUserString, UInt32 iTimeToLiveMinutes)
        {
            Dictionary<String, String> opts = new Dictionary<string, string>(3);
            opts.Add(ATTRIBUTE_FreezePitcSource, "2");
            opts.Add(ATTRIBUTE_FreezePitcUserStr, iUserString);
            // Adds FreezePitcTimeToLive, sent unchanged as decimal text, so 60 becomes "60".
            opts.Add(ATTRIBUTE_FreezePitcTimeToLive, Convert.ToString(iTimeToLiveMinutes));

            return this.RunMethod(iSystemCom, METHOD_Pitc, opts, false);
        }

        public Boolean Pitc(StorageCenter iSystemCom, Dictionary<string, string> opts)
        {
            // Sends the caller's dictionary as is. FreezePitcSource and the user string are
            // included only if the caller put them in.
            return this.RunMethod(iSystemCom, METHOD_Pitc, opts, false);
        }

        /// <summary>
        /// Instantly allocates all volume pages to the volume. Does NOT ensure page contents
        /// are zeroed or well-defined. Must be followed up with either an Erase or PageRecovery call
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <returns></returns>
        public Boolean Preallocate(StorageCenter iSystemCom)
        {
            // Nothing here records whether the required Erase or PageRecovery follows; that
            // sequencing rests entirely with the caller.
            return this.RunMethod(iSystemCom, METHOD_PreAllocate, true);
        }

        /// <summary>
        /// prepares the LUN for a volume view
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <returns></returns>
        public Boolean PreparePitc(StorageCenter iSystemCom)
        {
            // Uses the two-argument RunMethod with no options, like the page recovery prepare and
            // finish steps.
            return this.RunMethod(iSystemCom, METHOD_PreparePitc);
        }

        /// <summary>
        /// unprepares the LUN for a volume view
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <returns></returns>
        public Boolean UnpreparePitc(StorageCenter iSystemCom)
        {
            // Counterpart of PreparePitc, called the same way with only the method name.
            return this.RunMethod(iSystemCom, METHOD_UnpreparePitc);
        }

        /// <summary>
        /// Detach (unmap) a volume view from the LUN
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iPITCIndex"></param>
        /// <returns></returns>
        public Boolean DetachPitc(StorageCenter iSystemCom, UInt32 iPITCIndex)
        {
            // Uses the same PitcIndex key and argument form as AttachPITC.
            Dictionary<String, String> opts = new Dictionary<string, string>(1);
            opts.Add(VolumeObject.ATTRIBUTE_PitcIndex, Convert.ToString(iPITCIndex));

            return this.RunMethod(iSystemCom, METHOD_DetachPitc, opts, true);
        }

        /// <summary>
        /// Perform a SCSIVPD on a volume, used to identify a replicated volume
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iVPDDeviceID">new device id</param>
        /// <param name="iVPDSystemID">source system id</param>
        /// <returns></returns>
        public Boolean SetSCSIVPD(StorageCenter iSystemCom, UInt32 iVPDDeviceID, UInt32 iVPDSystemID)
        {
            // Both IDs are sent as decimal text under the SCSIVPD keys. The properties of the same
            // names are read-only, so within this class this method is the only way these values
            // are set.
            Dictionary<String, String> opts = new Dictionary<string, string>(2);
            opts.Add(VolumeObject.ATTRIBUTE_SCSIVPDDeviceID, Convert.ToString(iVPDDeviceID));
            opts.Add(VolumeObject.ATTRIBUTE_SCSIVPDSystemID, Convert.ToString(iVPDSystemID));

            return this.RunMethod(iSystemCom, METHOD_SetSCSIVPD, opts, true);
        }


        //attribute accessors
        public UInt32 ActivePITCIndex
        {
            // Every property below reads or writes one attribute through the base accessors. Where
            // a change must reach the system, the methods above follow a setter with ModifyObject,
            // as DeleteObject and Expand do.
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_ActivePitcIndex);
            }
        }

        public UInt64 AddSpaceBlockCount
        {
            get
            {
                // UInt64, like the other block counts, read and written through the ULong
                // accessors.
                return this.GetAttributeULong(VolumeObject.ATTRIBUTE_AddSpaceBlockCount);
            }
            set
            {
                this.SetAttributeULong(VolumeObject.ATTRIBUTE_AddSpaceBlockCount, value);
            }
        }

        public AdminStatus AdminStatus
        {
            get
            {
                // The stored number is cast straight to the enum, so a value the enum does not
                // define still comes back as an AdminStatus holding that number.
                return (AdminStatus)this.GetAttributeUInt(VolumeObject.ATTRIBUTE_AdminStatus);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_AdminStatus, (UInt32)value);
            }
        }

        public UInt64 BlockCount
        {
            get
            {
                // Read-only; Expand reads it to compute the new target size.
                return this.GetAttributeULong(VolumeObject.ATTRIBUTE_BlockCount);
            }
        }

        public UInt32 CacheNodeID
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_CacheNodeID);
            }
        }

        public UInt64 DiskSize
        {
            get
            {
                // The raw figure that DiskSizeString scales into a readable unit.
                return this.GetAttributeULong(VolumeObject.ATTRIBUTE_DiskSize);
            }
        }

        public String DiskSizeString
        {
            get
            {
                // DiskSize is halved with integer division to get the KB figure, so an odd count
                // loses its last half unit. The larger units then divide by 1024 in floating
                // point.
                UInt64 kb = (this.GetAttributeULong(VolumeObject.ATTRIBUTE_DiskSize) / 2);
                double mb = kb / (double)1024;
                double gb = mb / (double)1024;
                double tb = gb / (double)1024;
                double pb = tb / (double)1024;

                // The largest unit whose value is at least 1 is chosen. For DiskSize 2097152, kb
                // is 1048576, mb is 1024 and gb is 1, so the result is "1.00 GB".
                if (pb >= 1)
                {
                    return String.Format("{0:0.00} PB", pb);
                }
                else if (tb >= 1)
                {
                    return String.Format("{0:0.00} TB", tb);
                }
                else if (gb >= 1)
                {
                    return String.Format("{0:0.00} GB", gb);
                }
                else if (mb >= 1)
                {
                    return String.Format("{0:0.00} MB", mb);
                }
                else
                {
                    // Below 1 MB, the integer kb value is printed with two decimals: DiskSize 1000
                    // gives "500.00 KB" and DiskSize 0 gives "0.00 KB". The decimal separator
                    // follows the current culture, since String.Format is called without a
                    // provider.
                    return String.Format("{0:0.00} KB", kb);
                }
            }
        }

        public UInt64 ExpandBlockCount
        {
            get
            {
                // Holds the target size that Expand writes before invoking the Expand method;
                // Create sends the initial size under the same key.
                return this.GetAttributeULong(VolumeObject.ATTRIBUTE_ExpandBlockCount);
            }
            set
            {
                this.SetAttributeULong(VolumeObject.ATTRIBUTE_ExpandBlockCount, value);
            }
        }

        public UInt32 ExpandDiskClassIndex
        {
            get
            {
                // Settable, but no method in this class sends it on its own; a change reaches the
                // system only through ModifyObject.
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_ExpandDiskClassIndex);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_ExpandDiskClassIndex, value);
            }
        }

        public UInt32 ExpandRAIDRepeatFactor
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_ExpandRaidRepeatFactor);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_ExpandRaidRepeatFactor, value);
            }
        }

        public UInt32 FreezePITCForceFreezeTime
        {
            get
            {
                // The FreezePITC properties are read-only views of the FreezePitc attributes. Only
                // Source, UserStr and TimeToLive appear among the options the Pitc overloads
                // build.
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_FreezePitcForceFreezeTime);
            }
        }

        public UInt32 FreezePITCOptions
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_FreezePitcOptions);
            }
        }

        public UInt32 FreezePITCOriginalHistoryIndex
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_FreezePitcOriginalHistoryIndex);
            }
        }

        public UInt32 FreezePITCOriginalPITCIndex
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_FreezePitcOriginalPitcIndex);
            }
        }

        public UInt32 FreezePITCOriginalSystemID
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_FreezePitcOriginalSystemId);
            }
        }

        public UInt32 FreezePITCPriority
        {
            get
            {
                return this.GetAttributeUInt(ATTRIBUTE_FreezePitcPriority);
            }
        }

        public UInt32 FreezePITCRuleGroup
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_FreezePitcRuleGroup);
            }
        }

        public UInt32 FreezePITCSource
        {
            get
            {
                return this.GetAttributeUInt(ATTRIBUTE_FreezePitcSource);
            }
        }

        public UInt32 FreezePITCTimeToLive
        {
            get
            {
                return this.GetAttributeUInt(ATTRIBUTE_FreezePitcTimeToLive);
            }
        }

        public UInt32 FreezePITCUserID
        {
            get
            {
                return this.GetAttributeUInt(ATTRIBUTE_FreezePitcUserId);
            }
        }

        public String FreezePITCUserString
        {
            get
            {
                return this.GetAttributeString(ATTRIBUTE_FreezePitcUserStr);
            }
        }

        public UInt32 Index
        {
            get
            {
                // The key attribute: Get looks volumes up by it, and GetKeyAttributes names it as
                // the only key.
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_Index);
            }
        }

        public UInt64 LowerLayerBlockCount
        {
            get
            {
                return this.GetAttributeULong(VolumeObject.ATTRIBUTE_LowerLayerBlockCount);
            }
        }

        public String Name
        {
            get
            {
                // Create sends the name under this same key when the volume is made.
                return this.GetAttributeString(ATTRIBUTE_Name);
            }
            set
            {
                this.SetAttributeString(ATTRIBUTE_Name, value);
            }
        }

        public String Notes
        {
            get
            {
                return this.GetAttributeString(VolumeObject.ATTRIBUTE_Notes);
            }
            set
            {
                this.SetAttributeString(ATTRIBUTE_Notes, value);
            }
        }

        public OperStatus OperStatus
        {
            get
            {
                // Read-only, cast from the stored number in the same way as the AdminStatus
                // properties.
                return (OperStatus)this.GetAttributeUInt(ATTRIBUTE_OperStatus);
            }
        }

        public String OperatingSystem
        {
            get
            {
                return this.GetAttributeString(VolumeObject.ATTRIBUTE_OperatingSystem);
            }
            set
            {
                this.SetAttributeString(VolumeObject.ATTRIBUTE_OperatingSystem, value);
            }
        }

        public UInt32 PagepoolIndex
        {
            get
            {
                // Create sends this attribute as the page pool index argument.
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_PagePoolIndex);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_PagePoolIndex, value);
            }
        }

        public UInt32 ParentFolder
        {
            get
            {
                // Filled by the Create overloads that take iParentFolder and left out by the
                // others.
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_ParentFolder);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_ParentFolder, value);
            }
        }

        public UInt32 PITCIndex
        {
            get
            {
                // Holds a PITC index on this instance. AttachPITC and DetachPitc send their own
                // index argument under the same key instead of reading this property.
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_PitcIndex);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_PitcIndex, value);
            }
        }

        public OperStatus ReadCacheOperStatus
        {
            get
            {
                return (OperStatus)this.GetAttributeUInt(ATTRIBUTE_RCacheOperStatus);
            }
        }

        public AdminStatus ReadCacheReadStatus
        {
            get
            {
                // ReadCacheReadStatus uses RCacheRStatus, which no Create overload sets. The other
                // cache properties map to the keys those overloads fill: ReadCacheStatus to
                // RCacheStatus, ReadWriteCacheStatus to RCacheWStatus, ReadAheadCacheStatus to
                // RCacheRAStatus and WriteCacheStatus to WCacheStatus.
                return (AdminStatus)this.GetAttributeUInt(ATTRIBUTE_RCacheRStatus);
            }
            set
            {
                this.SetAttributeUInt(ATTRIBUTE_RCacheRStatus, (UInt32)value);
            }
        }

        public AdminStatus ReadCacheStatus
        {
            get
            {
                return (AdminStatus)this.GetAttributeUInt(ATTRIBUTE_RCacheStatus);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_RCacheStatus, (UInt32)value);
            }
        }

        public AdminStatus ReadAheadCacheStatus
        {
            get
            {
                return (AdminStatus)this.GetAttributeUInt(ATTRIBUTE_RCacheRAStatus);
            }
            set
            {
                this.SetAttributeUInt(ATTRIBUTE_RCacheRAStatus, (UInt32)value);
            }
        }

        public AdminStatus ReadWriteCacheStatus
        {
            get
            {
                return (AdminStatus)this.GetAttributeUInt(ATTRIBUTE_RCacheWStatus);
            }
            set
            {
                this.SetAttributeUInt(ATTRIBUTE_RCacheWStatus, (UInt32)value);
            }
        }

        public Replication.ReplicationType ReplicationType
        {
            get
            {
                // Cast between UInt32 and Replication.ReplicationType in both directions;
                // CreateReplication sends the same attribute in decimal form.
                return (Replication.ReplicationType)this.GetAttributeUInt(VolumeObject.ATTRIBUTE_ReplicationType);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_ReplicationType, (UInt32)value);
            }
        }

        public Boolean ReplIsConserving
        {
            get
            {
                return this.GetAttributeBool(ATTRIBUTE_ReplIsConserving, 1, 0, false);
            }
        }

        public UInt32 ReplNodeID
        {
            get
            {
                // CreateReplication sends this attribute from its iReplNodeID argument.
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_ReplNodeId);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_ReplNodeId, value);
            }
        }

        public Boolean ReplRequestorArg
        {
            get
            {
                return this.GetAttributeBool(VolumeObject.ATTRIBUTE_ReplRequestorArg, 1, 0, false);
            }
        }

        public UInt32 ReplRequestorID
        {
            get
            {
                return this.GetAttributeUInt(ATTRIBUTE_ReplRequestorId);
            }
        }

        public UInt32 SnapshotHistoryIndex
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_SnapshotHistoryIndex);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_SnapshotHistoryIndex, value);
            }
        }

        public SnapshotType SnapshotType
        {
            get
            {
                // GetBulkReplication and GetBulkStorageVolumes filter on this attribute's decimal
                // value, and every Create overload sets it at creation.
                return (SnapshotType)this.GetAttributeUInt(ATTRIBUTE_SnapshotType);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_SnapshotType, (UInt32)value);
            }
        }

        public UInt32 SourceSystemID
        {
            get
            {
                // Settable here, though no Create or method call in this class sends it.
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_SourceSystemId);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_SourceSystemId, value);
            }
        }

        public UInt64 StatsRead
        {
            get
            {
                // The Stats counters are read-only. The read and write counts and block totals are
                // UInt64, while the error counts are UInt32.
                return this.GetAttributeULong(VolumeObject.ATTRIBUTE_StatsRead);
            }
        }

        public UInt64 StatsReadBlocks
        {
            get
            {
                return this.GetAttributeULong(VolumeObject.ATTRIBUTE_StatsReadBlocks);
            }
        }

        public UInt32 StatsReadError
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_StatsReadError);
            }
        }

        public UInt64 StatsWrite
        {
            get
            {
                return this.GetAttributeULong(VolumeObject.ATTRIBUTE_StatsWrite);
            }
        }

        public UInt64 StatsWriteBlocks
        {
            get
            {
                return this.GetAttributeULong(VolumeObject.ATTRIBUTE_StatsWriteBlocks);
            }
        }

        public UInt32 StatsWriteError
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_StatsWriteError);
            }
        }

        public UInt32 StripeSize
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_StripeSize);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_StripeSize, value);
            }
        }

        public UInt32 SubDeviceCount
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_SubDeviceCount);
            }
        }

        public UInt64 SummaryOwnedBlockCount
        {
            get
            {
                return this.GetAttributeULong(VolumeObject.ATTRIBUTE_SummaryOwnedBlockCount);
            }
        }

        public UInt64 TotalOwnedBlockCount
        {
            get
            {
                return this.GetAttributeULong(VolumeObject.ATTRIBUTE_TotalOwnedBlockCount);
            }
        }

        public UInt32 UseCount
        {
            get
            {
                return this.GetAttributeUInt(VolumeObject.ATTRIBUTE_UseCount);
            }
        }

        public OperStatus WriteCacheOperStatus
        {
            get
            {
                // Read-only companion to WriteCacheStatus, cast from the stored number like the
                // other OperStatus properties.
                return (OperStatus)this.GetAttributeUInt(VolumeObject.ATTRIBUTE_WCacheOperStatus);
            }
        }

        public AdminStatus WriteCacheStatus
        {
            get
            {
                return (AdminStatus)this.GetAttributeUInt(VolumeObject.ATTRIBUTE_WCacheStatus);
            }
            set
            {
                this.SetAttributeUInt(VolumeObject.ATTRIBUTE_WCacheStatus, (UInt32)value);
            }
        }

        public UInt32 BeginLBA
        {
            get
            {
                // PageRecovery does not use these three properties; it places its UInt64 arguments
                // in its own options dictionary.
                return GetAttributeUInt(ATTRIBUTE_BeginLBA);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_BeginLBA, value);
            }
        }

        public UInt32 NumBlocks
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_NumBlocks);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_NumBlocks, value);
            }
        }

        public UInt32 PageRecoveryLBA
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_PageRecoveryLBA);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PageRecoveryLBA, value);
            }
        }

        public UInt32 DiskFolderID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DiskFolderID);
            }
        }

        public String ModifyLock
        {
            get
            {
                // GetBulkStorageVolumes applies a RegexNotMatch filter on this attribute with the
                // pattern RSPitcRestore.
                return GetAttributeString(ATTRIBUTE_ModifyLock);
            }
        }

        public UInt32 SCSIVPDDeviceID
        {
            get
            {
                // Read back after SetSCSIVPD stores the value, provided the instance is fetched
                // again or otherwise refreshed.
                return GetAttributeUInt(ATTRIBUTE_SCSIVPDDeviceID);
            }
        }

        public UInt32 SCSIVPDSystemID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SCSIVPDSystemID);
            }
        }

        public UInt64 LimitBlockCount
        {
            get
            {
                // Read-only UInt64 like BlockCount; nothing in this class writes it.
                return GetAttributeULong(ATTRIBUTE_LimitBlockCount);
            }
        }
    }
}

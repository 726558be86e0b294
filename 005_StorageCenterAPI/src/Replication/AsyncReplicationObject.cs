/*
 * Represents one async replication task on a StorageCenter as a GalnorenObject and adds create,
 * delete, modify and method calls on top of the read paths. Get filters on Index, the GetBulk
 * overloads all lead to the four-argument GetBulk over GetBulkInternal, and GetBulkRegEx uses
 * GetBulkInternalRegEx with XMLFilter predicates. The three public create methods differ only in
 * which option pairs they put into a dictionary. The private Create then sends that dictionary
 * through NorvaNorFactory.CreateObject and wraps the first node list in the reply. Properties with
 * setters change attribute values on this instance, and MarkForDelete shows the order needed: set
 * the value first, then call ModifyObject with the system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Replication
{
    /// <summary>
    /// ASync Replication object
    /// </summary>
    public class AsyncReplicationObject : GalnorenObject
    {
        #region Constants

        /// <summary>
        /// The same type string is used for queries and is also the only type information the
        /// private Create passes to NorvaNorFactory.CreateObject.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "ASYNCREPLICATION";
        /// <summary>
        /// The subtype is null for this object kind. That null is passed to GetInternal,
        /// GetBulkInternal and GetBulkInternalRegEx, and it is what GetObjectSubtype returns.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = null;
        /// <summary>
        /// The XML key is used both in queries and in the private Create, which picks the new
        /// object's nodes out of the reply with GetChildNodes.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "AsyncReplication";

        #endregion 

        #region Public Attributes

        /// <summary>
        /// Index
        /// </summary>
        public static readonly string ATTRIBUTE_Index = "Index";

        // R/W Attribute
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        // R Attributes
        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        /// <summary>
        /// The value of HighWater is exposed as HighWaterMark, a signed long, through a getter
        /// only.
        /// </summary>
        public static readonly string ATTRIBUTE_HighWater = "HighWater";
        public static readonly string ATTRIBUTE_BWLimit = "BWLimit";
        /// <summary>
        /// SrcVolID is exposed as SourceVolumeID, and BulkToTarg and BulkFmTarg are exposed as
        /// unsigned 64-bit values.
        /// </summary>
        public static readonly string ATTRIBUTE_SrcVolID = "SrcVolID";
        public static readonly string ATTRIBUTE_BulkToTarg = "BulkToTarg";
        public static readonly string ATTRIBUTE_BulkFmTarg = "BulkFmTarg";
        public static readonly string ATTRIBUTE_LastConnect = "LastConnect";
        public static readonly string ATTRIBUTE_AttachedToSrc = "AttachedToSrc";
        // R/W Attribute
        public static readonly string ATTRIBUTE_DeviceID = "DeviceID";
        // R/W Attribute
        public static readonly string ATTRIBUTE_OperState = "OperState";
        //  R
        public static readonly string ATTRIBUTE_WriteIOsHeld = "WriteIOsHeld";
        /// <summary>
        /// WriteIOsHeld and WriteSectHeld are both read as uint through getter-only properties.
        /// </summary>
        public static readonly string ATTRIBUTE_WriteSectHeld = "WriteSectHeld";
        // R/W
        public static readonly string ATTRIBUTE_TargetSysID = "TargetSysID";
        /// <summary>
        /// TargetControllerID and TargetControllerIP are sent only by the five-argument Create. The
        /// other Create overload and CreateNull leave them out.
        /// </summary>
        public static readonly string ATTRIBUTE_TargetControllerID = "TargetControllerID";
        public static readonly string ATTRIBUTE_TargetControllerIP = "TargetControllerIP";
        public static readonly string ATTRIBUTE_CopySkewLevel = "CopySkewLevel";
        /// <summary>
        /// DeviceID and AsyncSkewLevel are the two options that every create method sends.
        /// </summary>
        public static readonly string ATTRIBUTE_AsyncSkewLevel = "AsyncSkewLevel";
        /// <summary>
        /// MinPITCInterval has no create parameter and can be set only through the
        /// MinimumPITCInterval property on an existing instance.
        /// </summary>
        public static readonly string ATTRIBUTE_MinPITCInterval = "MinPITCInterval";
        // R
        public static readonly string ATTRIBUTE_NumReqsOutstanding = "NumReqsOutstanding";
        // R/W
        public static readonly string ATTRIBUTE_DeleteAfterCmsFin = "DeleteAfterCmsFin";
        // R
        public static readonly string ATTRIBUTE_WriteJoins = "WriteJoins";
        /// <summary>
        /// WriteCancel is exposed through the plural property name WriteCancels.
        /// </summary>
        public static readonly string ATTRIBUTE_WriteCancel = "WriteCancel";
        public static readonly string ATTRIBUTE_BWLimitEnable = "BWLimitEnable";
        public static readonly string ATTRIBUTE_SectPending = "SectPending";
        public static readonly string ATTRIBUTE_BWLimitGroupID = "BWLimitGroupID";
        // R/W
        public static readonly string ATTRIBUTE_TargetControllerPort = "TargetControllerPort";
        /// <summary>
        /// The Create overload that takes historicalCopyOptimize writes HistCopyOptimize as "1" or
        /// "0". That is the same pair the property passes to GetAttributeBool and SetAttributeBool.
        /// </summary>
        public static readonly string ATTRIBUTE_HistCopyOptimize = "HistCopyOptimize";
        // R
        public static readonly string ATTRIBUTE_NumSectScanned = "NumSectScanned";
        /// <summary>
        /// NumSectScanned and NumSectWritten are read as unsigned 64-bit values.
        /// </summary>
        public static readonly string ATTRIBUTE_NumSectWritten = "NumSectWritten";
        // R/W
        public static readonly string ATTRIBUTE_SyncBacklogWeight = "SyncBacklogWeight";
        /// <summary>
        /// CMMId is read as uint, and its property has no setter.
        /// </summary>
        public static readonly string ATTRIBUTE_CMMId = "CMMId";
        
        #endregion

        #region Method Names

        /// <summary>
        /// These are the method names that Abort and RetryLocalSnapshot hand to RunMethod.
        /// </summary>
        public static readonly string METHOD_Abort = "Abort";
        public static readonly string METHOD_RetryLclSnap = "RetryLclSnap";

        #endregion

        #region Class Methods, GetObject
        /// <summary>
        /// Generic primitive to determine object type
        /// </summary>
        /// <returns></returns>
        protected override string GetObjectType()
        {
            // Returns the same type constant that the queries and the private Create use.
            return OBJECT_TYPE;
        }

        /// <summary>
        /// Generic primitive to determine object subtype
        /// </summary>
        /// <returns></returns>
        protected override string GetObjectSubtype()
        {
            // Returns null, because this object kind has no subtype.
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Gets a list of the valid key attributes for this object
        /// </summary>
        /// <returns></returns>
        protected override List<string> GetKeyAttributes()
        {
            // Index is the only key attribute, which matches the single filter entry that Get
            // builds.
            List<string> obj = new List<string>(1);
            obj.Add(ATTRIBUTE_Index);
            return obj;
        }

        /// <summary>
        /// Default internal constructor
        /// </summary>
        /// <param name="iNodes">List of nodes</param>
        private AsyncReplicationObject(XmlNodeList iNodes)
            : base(iNodes)
        {
            
        }

        /// <summary>
        /// Gets an async replication object from the system
        /// </summary>
        /// <param name="iSystemCom">System Communication</param>
        /// <param name="iIndex">Index</param>
        /// <param name="attributes">Options for the object request (attribute selections)</param>
        /// <returns></returns>
        public static AsyncReplicationObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            // iIndex.ToString() gives plain decimal text, so an index of 12 becomes the filter
            // pair Index = "12".
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());

            // When the caller passes no attribute names, params supplies an empty array, and that
            // array reaches GetInternal unchanged.
            return GetInternal<AsyncReplicationObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
                filter, attributes);
        }

        /// <summary>
        /// Gets all async replication tasks from the system
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iAttributes"></param>
        /// <param name="iFilter"></param>
        /// <param name="iDoAsync"></param>
        /// <returns></returns>
        public static List<AsyncReplicationObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<AsyncReplicationObject> lstObjects = new List<AsyncReplicationObject>();

            // Nulls passed in by the shorter overloads reach GetBulkInternal unchanged.
            List<XmlNodeList> lstNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // Each returned XmlNodeList becomes one object, in the order GetBulkInternal returns
            // them.
            foreach (XmlNodeList iNodes in lstNodes)
            {
                lstObjects.Add(new AsyncReplicationObject(iNodes));
            }

            return lstObjects;
        }

        /// <summary>
        /// Default method to get async replication tasks
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iDoAsync"></param>
        /// <returns></returns>
        public static List<AsyncReplicationObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Uses no attribute selection and no filter, and the async flag comes from the caller.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Overload to get async replication tasks
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iFilter"></param>
        /// <returns></returns>
        public static List<AsyncReplicationObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // Uses the caller's filter with no attribute selection and the async flag set to
            // false.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Overload to get async replication tasks
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iAttributes"></param>
        /// <returns></returns>
        public static List<AsyncReplicationObject> GetBulk(StorageCenter iSystemCom, params string[] iAttributes)
        {
            // Because iAttributes is params, a call like GetBulk(sc, "a", "b") binds here, and the
            // names arrive as an array. GetBulk(sc) with no further argument binds instead to the
            // one-parameter overload, because C# prefers a normal-form match over the expanded
            // params form. That call therefore passes null, not an empty array.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Overload to get async replication tasks
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <returns></returns>
        public static List<AsyncReplicationObject> GetBulk(StorageCenter iSystemCom)
        {
            // Uses all defaults: null attributes, null filter and the async flag set to false.
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Gets a list of async replication tasks given a list of predicates for the attributes in the XML.
        /// </summary>
        /// <param name="iSystemCom">System Communication</param>
        /// <param name="iFilter">Names => Filter/Value</param>
        /// <returns>List of async replication tasks that meet the predicates</returns>
        public static List<AsyncReplicationObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            List<AsyncReplicationObject> lstObjects  = new List<AsyncReplicationObject>();

            // No attribute selection is made and the async flag is false, so the XMLFilter list is
            // the only query input the caller controls here.
            List<XmlNodeList> lstNodes = GetBulkInternalRegEx(iSystemCom, null, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList iNodes in lstNodes)
            {
                // Each matching node list is wrapped the same way as in GetBulk.
                lstObjects.Add(new AsyncReplicationObject(iNodes));
            }

            return lstObjects;
        }

        #region Delete
        /// <summary>
        /// Deletes an async replication object
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <returns></returns>
        public bool DeleteObject(StorageCenter iSystemCom)
        {
            // Passes this instance to DeleteObjectGeneric and returns its bool result unchanged.
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// Deletes all instances of the async replication object
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <returns></returns>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            // bRet starts as true, so when GetBulk returns an empty list the method reports true
            // without deleting anything.
            bool bRet = true;

            // Fetches every task using all defaults, with no filter, so every task that GetBulk
            // returns is deleted.
            List<AsyncReplicationObject> lstObjects = AsyncReplicationObject.GetBulk(iSystemCom);

            // A null list counts as a failed fetch: the failure is logged and reported as false
            // before any delete is tried.
            if (lstObjects == null)
            {
                Logger.WriteError("Error getting async replication objects from system");
                return false;
            }

            foreach (AsyncReplicationObject obj in lstObjects)
            {
                // The &= operator is the non-short-circuit AND, so DeleteObject still runs for
                // every remaining object after a failure. For example, results of true, false and
                // true give false overall, and all three deletes are still attempted.
                bRet &= obj.DeleteObject(iSystemCom);
            }

            return bRet;
        }
        #endregion

        #region Create

        /// <summary>
        /// Creates an async replication task
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="opts">Options</param>
        /// <returns></returns>
        private static AsyncReplicationObject Create(StorageCenter iSystemCom, Dictionary<string, string> opts)
        {
            // Only OBJECT_TYPE and the option pairs are sent. The subtype and the XML key are not
            // part of the create request.
            XMLResult results = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, opts);

            // obj stays null unless every check below passes, so a null return covers every
            // failure case and callers must test for it.
            AsyncReplicationObject obj = null;

            // Null is returned when the reply is null or carries any ErrorCode other than NoError.
            if (results != null && results.ErrorCode == ErrorCode.NoError)
            {
                // We got success from the center, we need to see if we can parse the response
                List<XmlNodeList> nodeLst = results.GetChildNodes(OBJECT_XML_KEY);
                // Null is also returned when no node list sits under OBJECT_XML_KEY. When there
                // are several, only the first one is used and the rest are ignored.
                if (nodeLst != null && nodeLst.Count > 0)
                {
                    // Assume the first one
                    obj = new AsyncReplicationObject(nodeLst[0]);
                }
            }

            // The result is either the new object, built from the reply nodes, or null.
            return obj;
        }

        /// <summary>
        /// Creates an async replication object
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iDeviceID"></param>
        /// <param name="iTargetSystemID"></param>
        /// <param name="iTargetControllerID"></param>
        /// <param name="iTargetIP"></param>
        /// <param name="iAsyncSkew"></param>
        /// <returns></returns>
        public static AsyncReplicationObject Create(StorageCenter iSystemCom, int iDeviceID,
            uint iTargetSystemID, uint iTargetControllerID, string iTargetIP, int iAsyncSkew)
        {
            // Device ID => iDevice
            // TargetSysID => targetSysID
            // TargetControllerID => targetControlerID
            // TargetControllerIP => targetControllerIP
            // AsyncSkewLevel => iAsyncSkewLevel

            Dictionary<string, string> opts = new Dictionary<string, string>(5);

            // Every value is sent as text: the integers go through Convert.ToString and the IP
            // string is passed as given. Because the keys are distinct constants, Add cannot throw
            // on a duplicate key.
            opts.Add(ATTRIBUTE_DeviceID, Convert.ToString(iDeviceID));
            opts.Add(ATTRIBUTE_TargetSysID, Convert.ToString(iTargetSystemID));
            opts.Add(ATTRIBUTE_TargetControllerID, Convert.ToString(iTargetControllerID) );
            // iTargetIP is the only string parameter, and it is stored in the options without any
            // conversion.
            opts.Add(ATTRIBUTE_TargetControllerIP, iTargetIP);
            // A negative iAsyncSkew is sent as its signed text, for example -1 becomes "-1".
            opts.Add(ATTRIBUTE_AsyncSkewLevel, Convert.ToString(iAsyncSkew));

            // The result is whatever the private Create returns, which may be null.
            return Create(iSystemCom, opts);
        }

        /// <summary>
        /// Creates an async replication object
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iDeviceID"></param>
        /// <param name="iTargetSystemID"></param>
        /// <param name="iAsyncSkew"></param>
        /// <param name="historicalCopyOptimize"></param>
        /// <returns></returns>
        public static AsyncReplicationObject Create(StorageCenter iSystemCom, int iDeviceID,
            uint iTargetSystemID, int iAsyncSkew, bool historicalCopyOptimize)
        {
            // Device ID => iDevice
            // TargetSysID => targetSysID
            // AsyncSkewLevel => iAsyncSkewLevel
            // HistCopyOptimize => OptVal

            Dictionary<string, string> opts = new Dictionary<string, string>(4);

            // Unlike the five-argument overload, this one sends no controller ID or IP;
            // HistCopyOptimize takes their place.
            opts.Add(ATTRIBUTE_DeviceID, Convert.ToString(iDeviceID));
            opts.Add(ATTRIBUTE_TargetSysID, Convert.ToString(iTargetSystemID) );
            opts.Add(ATTRIBUTE_AsyncSkewLevel, Convert.ToString(iAsyncSkew));
            // true is sent as "1" and false as "0".
            opts.Add(ATTRIBUTE_HistCopyOptimize, historicalCopyOptimize ? "1" : "0");

            // The result is whatever the private Create returns, which may be null.
            return Create(iSystemCom, opts);
        }

        /// <summary>
        /// Creates a null async replication object
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iDeviceID"></param>
        /// <param name="iAsyncSkew"></param>
        /// <returns></returns>
        public static AsyncReplicationObject CreateNull(StorageCenter iSystemCom, int iDeviceID, int iAsyncSkew)
        {
            // Device ID => iDevice
            // AsyncSkewLevel => iAsyncSkewLevel

            Dictionary<string, string> opts = new Dictionary<string, string>(2);

            // Only DeviceID and AsyncSkewLevel are sent, with no TargetSysID, and that is what
            // sets this apart from the two Create overloads.
            opts.Add(ATTRIBUTE_DeviceID, Convert.ToString(iDeviceID));
            opts.Add(ATTRIBUTE_AsyncSkewLevel, Convert.ToString(iAsyncSkew));

            // The result is whatever the private Create returns, which may be null.
            return Create(iSystemCom, opts);
        }
        
        #endregion
        #endregion

        #region Method Methods

        public bool MarkForDelete(StorageCenter iSystemCom)
        {
            // The new AdminStatus is stored on this instance first. ModifyObject is then called
            // with the system, and its bool result is returned.
            AdminStatus = AdminStatus.MarkedForDelete;
            return ModifyObject(iSystemCom);
        }

        public bool Abort(StorageCenter iSystemCom)
        {
            // Abort passes true as a third argument to RunMethod, while RetryLocalSnapshot uses
            // RunMethod's two-argument form.
            return RunMethod(iSystemCom, METHOD_Abort, true);
        }

        public bool RetryLocalSnapshot(StorageCenter iSystemCom)
        {
            // Runs the RetryLclSnap method through RunMethod and returns its bool result.
            return RunMethod(iSystemCom, METHOD_RetryLclSnap);
        }

        #endregion
        #region Public Attribute Methods

        /// <summary>
        /// Index is read as uint, which matches the uint that Get takes.
        /// </summary>
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        public AdminStatus AdminStatus
        {
            get
            {
                // The int is cast to AdminStatus without any check, so a number with no matching
                // member still comes back typed as AdminStatus.
                return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus);
            }
            set
            {
                // Writes the enum's integer value. MarkForDelete depends on this setter running
                // before ModifyObject.
                SetAttributeInt(ATTRIBUTE_AdminStatus, (int)value);
            }
        }

        public OperStatus OperStatus
        {
            get
            {
                // The int is cast to OperStatus without any check. Unlike AdminStatus, this
                // property has no setter.
                return (OperStatus)GetAttributeInt(ATTRIBUTE_OperStatus);
            }
        }

        public long HighWaterMark
        {
            get
            {
                // Read as a signed 64-bit value, while BulkToTarget and BulkFromTarget are
                // unsigned.
                return GetAttributeLong(ATTRIBUTE_HighWater);
            }
        }

        public uint SourceVolumeID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SrcVolID);
            }
        }

        public UInt64 BulkToTarget
        {
            get
            {
                // Read as unsigned 64-bit through GetAttributeULong.
                return GetAttributeULong(ATTRIBUTE_BulkToTarg);
            }
        }

        public UInt64 BulkFromTarget
        {
            get
            {
                return GetAttributeULong(ATTRIBUTE_BulkFmTarg);
            }
        }

        public string LastConnectTimestamp
        {
            get
            {
                // Returns the raw attribute text, which is what LastConnectTime converts.
                return GetAttributeString(ATTRIBUTE_LastConnect);
            }
        }

        public DateTime LastConnectTime
        {
            get
            {
                // The value is worked out again on every read: LastConnectTimestamp is fetched as
                // a string and converted by TimestampToDate, and nothing is cached.
                return TimestampToDate(LastConnectTimestamp);
            }
        }

        public bool AttachedToSource
        {
            get
            {
                // Passes 1, 0 and false to GetAttributeBool. DeleteAfterCmsFin and
                // HistoricalCopyOptimize use the same arguments.
                return GetAttributeBool(ATTRIBUTE_AttachedToSrc, 1, 0, false);
            }
        }

        public int DeviceID
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_DeviceID);
            }
            set
            {
                // DeviceID can also be set directly, outside the create methods.
                SetAttributeInt(ATTRIBUTE_DeviceID, value);
            }
        }

        public AsyncReplicationOperState OperState
        {
            get
            {
                // Uses AsyncReplicationOperState rather than OperStatus, with the same unchecked
                // cast from int.
                return (AsyncReplicationOperState)GetAttributeInt(ATTRIBUTE_OperState);
            }
            set
            {
                // Writes the enum's integer value back through SetAttributeInt.
                SetAttributeInt(ATTRIBUTE_OperState, (int)value);
            }
        }

        public uint WriteIOsHeld
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_WriteIOsHeld);
            }
        }

        public uint WriteSectorsHeld
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_WriteSectHeld);
            }
        }

        public uint TargetSystemID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_TargetSysID);
            }
            set
            {
                // Set through SetAttributeUInt, so the value range is the same uint that the
                // getter reads.
                SetAttributeUInt(ATTRIBUTE_TargetSysID, value);
            }
        }

        public uint TargetControllerID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_TargetControllerID);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_TargetControllerID, value);
            }
        }

        public string TargetControllerIP
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_TargetControllerIP);
            }
            set
            {
                // The string is stored as given, the same way Create stores iTargetIP.
                SetAttributeString(ATTRIBUTE_TargetControllerIP, value);
            }
        }

        public int AsyncSkewLevel
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_AsyncSkewLevel);
            }
            set
            {
                // Same int attribute that every create method sends as AsyncSkewLevel.
                SetAttributeInt(ATTRIBUTE_AsyncSkewLevel, value);
            }
        }

        public int MinimumPITCInterval
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_MinPITCInterval);
            }
            set
            {
                SetAttributeInt(ATTRIBUTE_MinPITCInterval, value);
            }
        }

        public uint NumRequestsOutstanding
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_NumReqsOutstanding);
            }
        }

        public bool DeleteAfterCmsFin
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_DeleteAfterCmsFin, 1, 0, false);
            }
            set
            {
                // The setter passes the same 1 and 0 that the getter passes to GetAttributeBool.
                SetAttributeBool(ATTRIBUTE_DeleteAfterCmsFin, value, 1, 0);
            }
        }


        public uint WriteJoins
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_WriteJoins);
            }
        }

        public uint WriteCancels
        {
            get
            {
                // Reads WriteCancel, the singular attribute name.
                return GetAttributeUInt(ATTRIBUTE_WriteCancel);
            }
        }

        public uint SectorsPending
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SectPending);
            }
        }

        public uint TargetControllerPort
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_TargetControllerPort);
            }
            set
            {
                // TargetControllerPort has no create parameter and can be set only through this
                // property.
                SetAttributeUInt(ATTRIBUTE_TargetControllerPort, value);
            }
        }

        public bool HistoricalCopyOptimize
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_HistCopyOptimize, 1, 0, false);
            }
            set
            {
                // Uses the same 1 and 0 pair that the Create overload writes as "1" and "0".
                SetAttributeBool(ATTRIBUTE_HistCopyOptimize, value, 1, 0);
            }
        }

        public UInt64 NumberSectorsScanned
        {
            get
            {
                // Read as an unsigned 64-bit value, as NumberSectorsWritten is too.
                return GetAttributeULong(ATTRIBUTE_NumSectScanned);
            }
        }

        public UInt64 NumberSectorsWritten
        {
            get
            {
                return GetAttributeULong(ATTRIBUTE_NumSectWritten);
            }
        }

        public int SyncBacklogWeight
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_SyncBacklogWeight);
            }
            set
            {
                // SyncBacklogWeight is written as a signed int through SetAttributeInt.
                SetAttributeInt(ATTRIBUTE_SyncBacklogWeight, value);
            }
        }

        public uint CMMId
        {
            get
            {
                // CMMId is read as uint and has only a getter.
                return GetAttributeUInt(ATTRIBUTE_CMMId);
            }
        }

        #endregion
    }
}

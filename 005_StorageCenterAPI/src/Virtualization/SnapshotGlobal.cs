using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Virtualization
{
    /// <summary>
    /// This object defines Storage Snapshot global properties.
    /// </summary>
    public class SnapshotGlobal : GalnorenObject
    {
        #region Variables
        // one object per storage center
        protected static readonly string OBJECT_TYPE = "SNAPSHOTGLOBAL";
        /// <summary>
        /// OBJECT_SUBTYPE is never assigned, so it stays null and every request for this type is
        /// sent with a null subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "Global";
        #endregion
        #region functions
        /// <summary>
        /// Supplies the type string the base class uses to address the global snapshot object on
        /// the array.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// An empty key list is returned because there is a single global object per storage
        /// center, so no attribute is needed to identify it.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(0);
        }

        #endregion

        #region Constructor
        /// <summary>
        /// The constructor is private so that instances are built only from XML returned by the
        /// service, through Get or GetBulk.
        /// </summary>
        private SnapshotGlobal(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #endregion

        #region public functions

        /// <summary>
        /// Call this function to get an object of type SnapshotGlobal
        /// </summary>
        /// <param name="iSystemCom">galnoren system connection object</param>
        /// <param name="attributes">List objects attributes</param>
        /// <returns></returns>
        public static SnapshotGlobal Get(StorageCenter iSystemCom, params string[] attributes)
        {
            // The key dictionary is passed as null because the global object has no key
            // attributes. Whatever GetInternal returns is handed back unchanged, including null.
            return GetInternal<SnapshotGlobal>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, null, attributes);
        }

        /// <summary>
        /// This function returns a list of SnapshotGlobal Host Objects
        /// </summary>
        /// <param name="iSystemCom"> Galnoren command object</param>
        /// <param name="iAttributes">Its an optional argument. specify the attributes you want it</param>
        /// <param name="iFilter">Its an optional argument. apply filter to retrieve matching objects</param>
        /// <returns>
        /// On success return a SnapshotGlobal Host object.
        /// On filure return null.
        /// </returns>
        public static List<SnapshotGlobal> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<SnapshotGlobal> tmpList = new List<SnapshotGlobal>();

            // The result of GetBulkInternal is iterated without a null check, unlike the disk
            // folder classes. A null result would throw here instead of producing an empty list.
            foreach (XmlNodeList node in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                // Each XmlNodeList holds the attribute nodes of one object, and each one becomes a
                // separate instance.
                tmpList.Add(new SnapshotGlobal(node));
            }

            return tmpList;
        }


        /// <summary>
        /// This function returns a list of SnapshotGlobal Host Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotGlobal> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Passing null attributes and a null filter requests every attribute of every matching
            // object.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// This function returns a list of SnapshotGlobal Host Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotGlobal> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // This overload always runs synchronously.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// This function returns a list of SnapshotGlobal Host Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotGlobal> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// This function returns a list of SnapshotGlobal Host Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotGlobal> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }



        #region RunMethod Calls
        /// <summary>
        /// RunMethod DeviceGetScore
        /// </summary>
        /// <param name="iSystemCom">galnoren command object to communicate to the galnoren system.</param>
        /// <returns>Returns true on success execution of method /returns false on failure</returns>
        public bool DeviceGetScore(StorageCenter iSystemCom)
        {
            // RunMethod returns false when the array reports a failure. It does not throw on that
            // path, so callers must check the result.
            return this.RunMethod(iSystemCom, METHOD_DeviceGetScore);
        }

        /// <summary>
        /// RunMethod DeviceRestripe
        /// </summary>
        /// <param name="iSystemCom">galnoren command object to communicate to the galnoren system.</param>
        /// <returns>Returns true on success execution of method /returns false on failure</returns>
        public bool DeviceRestripe(StorageCenter iSystemCom)
        {
            // This starts a restripe on the array. DeviceRestripeLoopCount controls how many extra
            // rebalancing passes each chunk receives.
            return this.RunMethod(iSystemCom, METHOD_DeviceRestripe);
        }

        /// <summary>
        /// RunMethod DiskConfigChange
        /// </summary>
        /// <param name="iSystemCom">galnoren command object to communicate to the galnoren system.</param>
        /// <returns>Returns true on success execution of method /returns false on failure</returns>
        public bool DiskConfigChange(StorageCenter iSystemCom)
        {
            return this.RunMethod(iSystemCom, METHOD_DiskConfigChange);
        }

        /// <summary>
        /// RunMethod ProgressionClearStats
        /// </summary>
        /// <param name="iSystemCom">galnoren command object to communicate to the galnoren system.</param>
        /// <returns>Returns true on success execution of method /returns false on failure</returns>
        public bool ProgressionClearStats(StorageCenter iSystemCom)
        {
            // This clears the data progression statistics held on the array. The cleared values
            // cannot be recovered through this API.
            return this.RunMethod(iSystemCom, METHOD_ProgressionClearStats);
        }

        /// <summary>
        /// RunMethod ProgressionStart
        /// </summary>
        /// <param name="iSystemCom">galnoren command object to communicate to the galnoren system.</param>
        /// <returns>Returns true on success execution of method /returns false on failure</returns>
        public bool ProgressionStart(StorageCenter iSystemCom)
        {
            // This starts a data progression run. DPRunning, DPStartTime and DPIteration then
            // report on that run.
            return this.RunMethod(iSystemCom, METHOD_ProgressionStart);
        }

        #endregion
        #endregion

        #region Attributes Definition
        #region Attribute Names
        public static readonly string ATTRIBUTE_AddSpaceAdminStatus = "AddSpaceAdminStatus";
        public static readonly string ATTRIBUTE_AddSpaceThresholdMaxBlockCount = "AddSpaceThresholdMaxBlockCount";
        public static readonly string ATTRIBUTE_BackupAdminStatus = "BackupAdminStatus";
        public static readonly string ATTRIBUTE_ConservationIODelay = "ConservationIODelay";
        public static readonly string ATTRIBUTE_ConservationThresholdMaxBlockCount = "ConservationThresholdMaxBlockCount";
        public static readonly string ATTRIBUTE_DPAdminStatus = "DPAdminStatus";
        public static readonly string ATTRIBUTE_DPDiskClassValueRange = "DPDiskClassValueRange";
        public static readonly string ATTRIBUTE_DPEndTime = "DPEndTime";
        public static readonly string ATTRIBUTE_DPIteration = "DPIteration";
        public static readonly string ATTRIBUTE_DPMinimumLifeTime = "DPMinimumLifeTime";
        public static readonly string ATTRIBUTE_DPRetVal = "DPRetVal";
        public static readonly string ATTRIBUTE_DPRunning = "DPRunning";
        public static readonly string ATTRIBUTE_DPStartTime = "DPStartTime";
        public static readonly string ATTRIBUTE_DataPageSizeDefault = "DataPageSizeDefault";
        public static readonly string ATTRIBUTE_DataProgressionBackgroundStatus = "DataProgressionBackgroundStatus";
        public static readonly string ATTRIBUTE_DataProgressionContinuous = "DataProgressionContinuous";
        public static readonly string ATTRIBUTE_DeviceRestripeLoopCount = "DeviceRestripeLoopCount";
        public static readonly string ATTRIBUTE_EmergencyPageCount = "EmergencyPageCount";
        public static readonly string ATTRIBUTE_LostSpaceAdminStatus = "LostSpaceAdminStatus";
        public static readonly string ATTRIBUTE_LostSpaceConfidenceCount = "LostSpaceConfidenceCount";
        public static readonly string ATTRIBUTE_LostSpaceMaximum = "LostSpaceMaximum";
        public static readonly string ATTRIBUTE_LostSpaceReclaimStat = "LostSpaceReclaimStat";
        public static readonly string ATTRIBUTE_LostSpaceRecoverStat = "LostSpaceRecoverStat";
        public static readonly string ATTRIBUTE_PitcCreateAdminStatus = "PitcCreateAdminStatus";
        public static readonly string ATTRIBUTE_PitcExpirationAdminStatus = "PitcExpirationAdminStatus";
        public static readonly string ATTRIBUTE_PitcExpireParallelCount = "PitcExpireParallelCount";
        public static readonly string ATTRIBUTE_PitcMaxCount = "PitcMaxCount";
        public static readonly string ATTRIBUTE_PruneDeviceAdminStatus = "PruneDeviceAdminStatus";
        public static readonly string ATTRIBUTE_PruneScoreBelowPercentage = "PruneScoreBelowPercentage";
        public static readonly string ATTRIBUTE_SubPageAdminStatus = "SubPageAdminStatus";
        public static readonly string ATTRIBUTE_SubPageCacheMem = "SubPageCacheMem";
        public static readonly string ATTRIBUTE_SubPageMaxCount = "SubPageMaxCount";
        public static readonly string ATTRIBUTE_SubPageMaxDelay = "SubPageMaxDelay";
        public static readonly string ATTRIBUTE_TraceAdminStatus = "TraceAdminStatus";
        public static readonly string ATTRIBUTE_WriteFullPageMaxCount = "WriteFullPageMaxCount";

        #endregion
        #region Method Names
        public static readonly string METHOD_DeviceGetScore = "DeviceGetScore";
        public static readonly string METHOD_DeviceRestripe = "DeviceRestripe";
        public static readonly string METHOD_DiskConfigChange = "DiskConfigChange";
        /// <summary>
        /// METHOD_PageFreeLeak has no wrapper method in this class. It can only be invoked through
        /// RunMethod directly.
        /// </summary>
        public static readonly string METHOD_PageFreeLeak = "PageFreeLeak";
        public static readonly string METHOD_ProgressionStart = "ProgressionStart";
        public static readonly string METHOD_ProgressionClearStats = "ProgressionClearStats";
        #endregion
        #region Attribute Definition Functions
        /// <summary>
        /// This attribute specifies whether add space recovery is enabled for snapshot space. (2101004)
        /// </summary>
        public AdminStatus AddSpaceAdminStatus
        {
            get
            {
                // The stored uint is formatted as text and then parsed back into AdminStatus.
                // Enum.Parse accepts any numeric string, so an undefined number still yields an
                // AdminStatus value that has no named member.
                return (AdminStatus)Enum.Parse(typeof(AdminStatus), GetAttributeUInt(ATTRIBUTE_AddSpaceAdminStatus).ToString());
            }
            set
            {
                // The setter writes the enum's underlying value as a uint, so it stays symmetric
                // with the numeric parse in the getter.
                SetAttributeUInt(ATTRIBUTE_AddSpaceAdminStatus, (uint)value);
            }
        }
        /// <summary>
        /// This attribute specifies the maximum number of blocks allowed before triggering an add space to snapshot space event. (2101002)
        /// </summary>
        public uint AddSpaceThresholdMaxBlockCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_AddSpaceThresholdMaxBlockCount);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_AddSpaceThresholdMaxBlockCount, value);
            }
        }
        /// <summary>
        /// This attribute sets the administrative status (enabled || disabled) of the SnapshotBackup function. (7604154)
        /// </summary>
        public AdminStatus BackupAdminStatus
        {
            get
            {
                return (AdminStatus)Enum.Parse(typeof(AdminStatus), GetAttributeUInt(ATTRIBUTE_BackupAdminStatus).ToString());
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_BackupAdminStatus, (uint)value);
            }
        }
        /// <summary>
        /// This attribute specifies the time allotted for each conservation sweep to complete. (2101034)
        /// </summary>
        public uint ConservationIODelay
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ConservationIODelay);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ConservationIODelay, value);
            }
        }
        /// <summary>
        /// This attribute specifies the maximum number of allocated blocks before a conservation sweep will reassign low priority blocks to a lower disk folder in the same storage tier. (2101003)
        /// </summary>
        public uint ConservationThresholdMaxBlockCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ConservationThresholdMaxBlockCount);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ConservationThresholdMaxBlockCount, value);
            }
        }
        /// <summary>
        /// This attribute specifies the system default page size in bytes. (2101006)
        /// </summary>
        public uint DataPageSizeDefault
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DataPageSizeDefault);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_DataPageSizeDefault, value);
            }
        }
        /// <summary>
        /// This attribute sets the administrative status (enabled || disabled) of the background data progression. (9901264) 
        /// </summary>
        public AdminStatus DataProgressionBackgroundStatus
        {
            get
            {
                return (AdminStatus)Enum.Parse(typeof(AdminStatus), GetAttributeUInt(ATTRIBUTE_DataProgressionBackgroundStatus).ToString());
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_DataProgressionBackgroundStatus, (uint)value);
            }
        }
        /// <summary>
        /// This attribute sets the administrative status (enabled || disabled) of the continuous data progression function. (9901265) 
        /// </summary>
        public AdminStatus DataProgressionContinuous
        {
            get
            {
                return (AdminStatus)Enum.Parse(typeof(AdminStatus), GetAttributeUInt(ATTRIBUTE_DataProgressionContinuous).ToString());
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_DataProgressionContinuous, (uint)value);
            }
        }
        /// <summary>
        /// This attribute tells how many times, in addition to the original, to rebalanace each chunk per device being restriped. (2301016) 
        /// </summary>
        public uint DeviceRestripeLoopCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DeviceRestripeLoopCount);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_DeviceRestripeLoopCount, value);
            }
        }
        /// <summary>
        /// This attribute sets the administrative status (enabled || disabled) of the data progression engine. (2101201)  
        /// </summary>
        public AdminStatus DPAdminStatus
        {
            get
            {
                return (AdminStatus)Enum.Parse(typeof(AdminStatus), GetAttributeUInt(ATTRIBUTE_DPAdminStatus).ToString());
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_DPAdminStatus, (uint)value);
            }
        }
        /// <summary>
        /// This attribute sets the number of SSD disk tiers in that should occur between regular disk classes. (2101230) 
        /// </summary>
        public uint DPDiskClassValueRange
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DPDiskClassValueRange);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_DPDiskClassValueRange, value);
            }
        }
        /// <summary>
        /// This attribute represents the timestamp of the function's ending execution. (2101231) 
        /// </summary>
        public string DPEndTime
        {
            get
            {
                // The timestamp is returned as the raw string from the XML, with no parsing, so
                // its format is whatever the array sends.
                return GetAttributeString(ATTRIBUTE_DPEndTime);
            }
        }
        /// <summary>
        /// This attribute represents the current pass of the data progression function. (2101225) 
        /// </summary>
        public uint DPIteration
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DPIteration);
            }
        }
        /// <summary>
        /// This attribute sets the minimum write lifetime for each page on the SSD disks. (2101236) 
        /// </summary>
        public uint DPMinimumLifeTime
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DPMinimumLifeTime);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_DPMinimumLifeTime, value);
            }
        }
        /// <summary>
        /// This attribute represents the number of data progression snapshot transfers skipped because another operation is accessing the data. (2101229) 
        /// </summary>
        public uint DPRetVal
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DPRetVal);
            }
        }
        /// <summary>
        /// This attribute shows if the data progression function is currently running. (2101226) 
        /// </summary>
        public bool DPRunning
        {
            get
            {
                // The value 1 maps to true and 0 maps to false. The final argument, false, is
                // presumably used when the attribute is absent or has any other value.
                return GetAttributeBool(ATTRIBUTE_DPRunning, 1, 0, false);
            }
        }
        /// <summary>
        /// This attribute represents the timestamp of the function's starting execution. (2101228) 
        /// </summary>
        public string DPStartTime
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_DPStartTime);
            }
        }
        /// <summary>
        /// This attribute sets the maximum number of emergency recovery replays allowed for each transaction in a journal at any given time. (2101005) 
        /// </summary>
        public uint EmergencyPageCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_EmergencyPageCount);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_EmergencyPageCount, value);
            }
        }
        /// <summary>
        /// This attribute sets the administrative status (enabled || disabled) of the lost space recovery functions. (2101007) 
        /// </summary>
        public AdminStatus LostSpaceAdminStatus
        {
            get
            {
                return (AdminStatus)Enum.Parse(typeof(AdminStatus), GetAttributeUInt(ATTRIBUTE_LostSpaceAdminStatus).ToString());
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_LostSpaceAdminStatus, (uint)value);
            }
        }
        /// <summary>
        /// This attribute sets the number of missing snapshot indexes that must be detected before the indexes are deleted as a part of the lost space recovery functions. (2101010) 
        /// </summary>
        public uint LostSpaceConfidenceCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_LostSpaceConfidenceCount);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_LostSpaceConfidenceCount, value);
            }
        }
        /// <summary>
        /// This attribute sets the maximum amount of time in hours for the iteration of lost space recovery sweeps. (2101008) 
        /// </summary>
        public uint LostSpaceMaximum
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_LostSpaceMaximum);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_LostSpaceMaximum, value);
            }
        }
        /// <summary>
        /// This attribute represents the total amount of lost space marked for reclamation (the conservation sweep will free up the space) (2101014) 
        /// </summary>
        public uint LostSpaceReclaimStat
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_LostSpaceReclaimStat);
            }
        }
        /// <summary>
        /// This attribute represents the total number of lost space indexes recovered. (2101011) 
        /// </summary>
        public uint LostSpaceRecoverStat
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_LostSpaceRecoverStat);
            }
        }
        /// <summary>
        /// This attribute sets the administrative status (enabled || disabled) of the Create Point in Time Copy function. (2101023) 
        /// </summary>
        public AdminStatus PITCCreateAdminStatus
        {
            // The property is spelled PITC while the attribute constant is spelled Pitc. Only the
            // constant's text is sent on the wire, so renaming the property does not affect the
            // protocol.
            get
            {
                return (AdminStatus)Enum.Parse(typeof(AdminStatus), GetAttributeUInt(ATTRIBUTE_PitcCreateAdminStatus).ToString());
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PitcCreateAdminStatus, (uint)value);
            }
        }
        /// <summary>
        /// This attribute sets the administrative status (enabled || disabled) of the Expiration Point in Time Copy function. (2101024) 
        /// </summary>
        public AdminStatus PITCExpirationAdminStatus
        {
            get
            {
                return (AdminStatus)Enum.Parse(typeof(AdminStatus), GetAttributeUInt(ATTRIBUTE_PitcExpirationAdminStatus).ToString());
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PitcExpirationAdminStatus, (uint)value);
            }
        }
        /// <summary>
        /// This attribute specifies the maximum number of in-flight Expire Point in Time Copy operations. (2101027) 
        /// </summary>
        public uint PITCExpireParallelCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_PitcExpireParallelCount);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PitcExpireParallelCount, value);
            }
        }
        /// <summary>
        /// This attribute specifies the maximum number of in-flight Point in Time Copy operations. (2101026) 
        /// </summary>
        public uint PITCMaxCount 
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_PitcMaxCount);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PitcMaxCount, value);
            }
        }
        /// <summary>
        /// This attribute sets the administrative status (enabled || disabled) of the prune for amount free space. (9902264) 
        /// </summary>
        public AdminStatus PruneDeviceAdminStatus
        {
            get
            {
                return (AdminStatus)Enum.Parse(typeof(AdminStatus), GetAttributeUInt(ATTRIBUTE_PruneDeviceAdminStatus).ToString());
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PruneDeviceAdminStatus, (uint)value);
            }
        }
        /// <summary>
        /// This attribute specifies the maximum percentage of lost space tolerated by a disk, causing a snapshot merge to occur on in-service disks (8990466) 
        /// </summary>
        public uint PruneScoreBelowPercentage
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_PruneScoreBelowPercentage);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PruneScoreBelowPercentage, value);
            }
        }
        /// <summary>
        /// This attribute sets the administrative status (enabled || disabled) of the sub page migration function. (2101026) 
        /// </summary>
        public AdminStatus SubPageAdminStatus
        {
            get
            {
                return (AdminStatus)Enum.Parse(typeof(AdminStatus), GetAttributeUInt(ATTRIBUTE_SubPageAdminStatus).ToString());
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_SubPageAdminStatus, (uint)value);
            }
        }
        /// <summary>
        /// This attribute specifies the maximum number of blocks in memory for sub page migration. (2101035) 
        /// </summary>
        public uint SubPageCacheMemory
        {
            // The property name SubPageCacheMemory differs from the wire attribute name
            // SubPageCacheMem. Lookups must use the constant, not the property name.
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SubPageCacheMem);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_SubPageCacheMem, value);
            }
        }
        /// <summary>
        /// This attribute specifies the maximum number of sub page migration operations running in parallel. (2101031) 
        /// </summary>
        public uint SubPageMaxCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SubPageMaxCount);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_SubPageMaxCount, value);
            }
        }
        /// <summary>
        /// This attribute specifies the amount of time in between the scheduled variations of sub page functions. (2101030) 
        /// </summary>
        public uint SubPageMaxDelay
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SubPageMaxDelay);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_SubPageMaxDelay, value);
            }
        }
        /// <summary>
        /// This attribute sets the administrative status (enabled || disabled) of the snapshot trace function. (2101021) 
        /// </summary>
        public AdminStatus TraceAdminStatus
        {
            get
            {
                return (AdminStatus)Enum.Parse(typeof(AdminStatus), GetAttributeUInt(ATTRIBUTE_TraceAdminStatus).ToString());
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_TraceAdminStatus, (uint)value);
            }
        }
        /// <summary>
        /// This attribute specifies the maximum number of full page writes that can be pending at any point in time. (2101012) 
        /// </summary>
        public uint WriteFullPageMaxCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_WriteFullPageMaxCount);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_WriteFullPageMaxCount, value);
            }
        }

        #endregion
        #endregion

    }
}

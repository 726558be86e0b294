using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Disk
{
    /// <summary>
    /// This object defines Snapshot disk folder objects.
    /// </summary>
    public class SnapshotDiskFolderObject : GalnorenObject
    {
        #region Variables
        protected static readonly string OBJECT_TYPE = "SNAPSHOTDISKFOLDER";
        /// <summary>
        /// This subtype is also never assigned and stays null.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "SNAPSHOTDiskFolder";
        #endregion
        #region functions
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        protected override List<string> GetKeyAttributes()
        {
            // Index is the only key, and it matches the single entry built in Get.
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        #endregion

        #region Constructor
        private SnapshotDiskFolderObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #endregion

        #region public functions


        /// <summary>
        /// This function returns a SnapshotDiskFolderObject having the matching Key attributes
        /// </summary>
        /// <param name="iSystemCom"> Galnoren command object</param>
        /// <param name="iIndex">Key 1</param>
        /// <param name="attributes"> Its an optional argument. specify the attributes you want it</param>
        /// <returns>SnapshotDiskFolderObject having the matching Key attributes</returns>
        public static SnapshotDiskFolderObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> tmpKeys = new Dictionary<string, string>(1);
            // The index is sent as a decimal string. For example, folder 7 becomes Index="7".
            tmpKeys.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<SnapshotDiskFolderObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, tmpKeys, attributes);
        }


        /// <summary>
        /// This function returns a list of SnapshotDiskFolder Objects
        /// </summary>
        /// <param name="iSystemCom"> Galnoren command object</param>
        /// <param name="iAttributes">Its an optional argument. specify the attributes you want it</param>
        /// <param name="iFilter">Its an optional argument. apply filter to retrieve matching objects</param>
        /// <returns>
        /// On success return a SnapshotDiskFolder object.
        /// On filure return null.
        /// </returns>
        public static List<SnapshotDiskFolderObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<SnapshotDiskFolderObject> tmpList = new List<SnapshotDiskFolderObject>();
            List<XmlNodeList> xmlnodelist = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // As in the disk folder class, a null result is only logged and then returned as an
            // empty list, not null.
            if (xmlnodelist == null)
            {
                Logging.Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (XmlNodeList node in xmlnodelist)
                {
                    // Each node list becomes one folder object that wraps that XML.
                    tmpList.Add(new SnapshotDiskFolderObject(node));
                }
            }

            return tmpList;
        }

        /// <summary>
        /// This function returns a list of SnapshotDiskFolderObject Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotDiskFolderObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// This function returns a list of SnapshotDiskFolderObject Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotDiskFolderObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// This function returns a list of SnapshotDiskFolderObject Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotDiskFolderObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }
        /// <summary>
        /// This function returns a list of SnapshotDiskFolderObject Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotDiskFolderObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// This function returns a list of SnapshotDiskFolderObject Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotDiskFolderObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }


        #endregion

        #region Attributes Definition
        #region Attribute Names
        public static readonly string ATTRIBUTE_ActivateEnd = "ActivateEnd";
        public static readonly string ATTRIBUTE_ActivateStart = "ActivateStart";
        public static readonly string ATTRIBUTE_ActivateState = "ActivateState";
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_DeactivateEnd = "DeactivateEnd";
        public static readonly string ATTRIBUTE_DeactivateStart = "DeactivateStart";
        /// <summary>
        /// The lowercase "divisor" in the constant's text is the wire name. The property matches it
        /// exactly.
        /// </summary>
        public static readonly string ATTRIBUTE_DefaultSpacedivisor = "DefaultSpacedivisor";
        public static readonly string ATTRIBUTE_DiskCount = "DiskCount";
        public static readonly string ATTRIBUTE_DiskMinimumCount = "DiskMinimumCount";
        public static readonly string ATTRIBUTE_EstimatedFullDate = "EstimatedFullDate";
        public static readonly string ATTRIBUTE_EstimatedFullDateAlert = "EstimatedFullDateAlert";
        public static readonly string ATTRIBUTE_EstimatedFullDateDays = "EstimatedFullDateDays";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Name = "Name";
        public static readonly string ATTRIBUTE_PercentFull = "PercentFull";
        public static readonly string ATTRIBUTE_PercentFullAlert = "PercentFullAlert";
        public static readonly string ATTRIBUTE_SpaceTracker = "SpaceTracker";
        public static readonly string ATTRIBUTE_TotalBlockCount = "TotalBlockCount";
        public static readonly string ATTRIBUTE_UnallocatedBlockCount = "UnallocatedBlockCount";
        public static readonly string ATTRIBUTE_UseValueDerived = "UseValueDerived";
        #endregion
        #region Attribute Definition Functions

        /// <summary>
        /// This attribute represents the ending time of the timebased activation of the DiskFolderObject (2102212).
        /// </summary>
        public string ActivateEnd
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ActivateEnd);
            }
        }
        /// <summary>
        /// This attribute represents the starting time of the timebased activation of the DiskFolderObject. (2102211)
        /// </summary>
        public string ActivateStart
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ActivateStart);
            }
        }
        /// <summary>
        /// This attribute represents the activation state of the DiskFolderObject. (2102210)
        /// </summary>
        public uint ActivateState
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ActivateState);
            }
        }

        /// <summary>
        /// This attribute represents the number of count units (blocks, disks, etc.) in the DiskFolderObject. (2102236)
        /// </summary>
        public uint CountValue
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }
        /// <summary>
        /// This attribute represents the ending time of the timebased dectivation of the DiskFolderObject. (2102202)
        /// </summary>
        public string DeactivateEnd
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_DeactivateEnd);
            }
        }
        /// <summary>
        /// This attribute represents the starting time of the timebased deactivation of the DiskFolderObject. (2102201)
        /// </summary>
        public string DeactivateStart
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_DeactivateStart);
            }
        }
        /// <summary>
        /// This attribute sets the default level of space allocation for each TieredPool. (2102208)
        /// </summary>
        public uint DefaultSpacedivisor
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DefaultSpacedivisor);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_DefaultSpacedivisor, value);
            }
        }

        /// <summary>
        /// This attribute represents the number of disks in the DiskFolder Object. (2102235)
        /// </summary>
        public uint DiskCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DiskCount);
            }
        }
        /// <summary>
        /// This attribute specifies the minimum number of disks for a DiskFolder. If a DiskFolder contains fewer disks, any DiskSpace exclusion specifiers (SnapshotDiskFolderClass objects) related to this DiskFolder are disabled. (2102207)
        /// </summary>
        public uint DiskMinimumCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DiskMinimumCount);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_DiskMinimumCount, value);
            }
        }
        /// <summary>
        /// This attribute represents the estimated date when the usespace parameter of the DiskFolder object will reach the freespaceexhaust parameter of the DiskFolder. (2102253)
        /// </summary>
        public string EstimatedFullDate
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_EstimatedFullDate);
            }
        }
        /// <summary>
        /// This attribute represents the alert that gets set when a DiskFolder is expected to become full. (2102254)
        /// </summary>
        public string EstimatedFullDateAlert
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_EstimatedFullDateAlert);
            }
        }
        /// <summary>
        /// This attribute sets the maximum number of days before a storage manager will issue an alert for a full DiskFolder. (2102252)
        /// </summary>
        public uint EstimatedFullDateDays
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_EstimatedFullDateDays);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_EstimatedFullDateDays, value);
            }
        }

        /// <summary>
        /// This attribute represents the diskfolderobject's index. Index is a read-only unique identifier. (2102200)
        /// </summary>
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
        /// <summary>
        /// This attribute represents the diskfolderobject name. (2102209)
        /// </summary>
        public string Name
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
        }

        /// <summary>
        /// This attribute specifies the percentage full at which the user will be warned the Snapshot is FULL. (2102255)
        /// </summary>
        public ulong PercentFull
        {
            // PercentFull is read as ulong, even though the value is documented as a percentage.
            get
            {
                return GetAttributeULong(ATTRIBUTE_PercentFull);
            }
        }
        /// <summary>
        /// This attribute represents the disk page alert that gets set (if enabled) when a Snapshot is expected to become full. Values are max and none. Default value is max. (2102256)
        /// </summary>
        public string PercentFullAlert
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_PercentFullAlert);
            }
        }

        /// <summary>
        /// This attribute represents the SpaceTracker object for the DiskFolder object. (2102258)
        /// </summary>
        public string SpaceTracker
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_SpaceTracker);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_SpaceTracker, value);
            }
        }

        /// <summary>
        /// This attribute represents the total number of data blocks in the DiskFolder Object. (2102232)
        /// </summary>
        public ulong TotalBlockCount
        {
            get
            {
                return GetAttributeULong(ATTRIBUTE_TotalBlockCount);
            }
        }
        /// <summary>
        /// This attribute represents the number of unallocated data blocks. (2102231)
        /// </summary>
        public ulong UnallocatedBlockCount
        {
            get
            {
                return GetAttributeULong(ATTRIBUTE_UnallocatedBlockCount);
            }
        }
        /// <summary>
        /// This attribute sets the DiskFolder value to the derived DiskpaceExclusion value. (2102245)
        /// </summary>
        public bool UseValueDerived
        {
            get
            {
                // Reading maps 1 to true and 0 to false, with false as the presumed fallback for
                // an absent value.
                return GetAttributeBool(ATTRIBUTE_UseValueDerived, 1, 0, false);
            }
            set
            {
                // Writing uses the same mapping: true is stored as 1 and false as 0. This keeps
                // the setter symmetric with the getter.
                SetAttributeBool(ATTRIBUTE_UseValueDerived, value, 1, 0);
            }

        }
        #endregion
        #endregion

    }
}

using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Disk
{
    /// <summary>
    /// This object defines a DiskFolderClass
    /// </summary>
    public class SnapshotDiskFolderClassObject : GalnorenObject
    {
        #region Variables
        protected static readonly string OBJECT_TYPE = "DISKFOLDERCLASS";
        /// <summary>
        /// This subtype is also left null, matching the other object types in this library.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        /// <summary>
        /// The XML key differs in case from OBJECT_TYPE. Both strings are sent as written, so
        /// changing either one changes what the service matches.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "SNAPSHOTDiskFolderClass";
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
        /// <summary>
        /// The order is ClassIndex, then FolderIndex, matching the key order in Get. Together the
        /// two indexes identify a single class within a single folder.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(2) { ATTRIBUTE_ClassIndex, ATTRIBUTE_FolderIndex };
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Instances exist only as views over XML nodes returned by the service.
        /// </summary>
        private SnapshotDiskFolderClassObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #endregion

        #region public functions


        /// <summary>
        /// This function returns a SnapshotDiskFolderClassObject having the matching Key attributes
        /// </summary>
        /// <param name="iSystemCom"> Galnoren command object</param>
        /// <param name="iClassIndex"> Key (0)</param>
        /// <param name="iFolderIndex">Key (1)</param>
        /// <param name="attributes"> optional -  attributes to list</param>
        /// <returns>SnapshotDiskFolderClassObject having the matching Key attributes</returns>
        public static SnapshotDiskFolderClassObject Get(StorageCenter iSystemCom, uint iClassIndex, uint iFolderIndex, params string[] attributes)
        {
            // The capacity is 2, for the two key attributes. Dictionary.Add throws if the same key
            // is added twice, so each key appears exactly once.
            Dictionary<string, string> tmpKeys = new Dictionary<string, string>(2);
            // Keys travel as decimal strings. For example, class 3 in folder 1 becomes
            // ClassIndex="3" and FolderIndex="1".
            tmpKeys.Add(ATTRIBUTE_ClassIndex, Convert.ToString(iClassIndex));
            tmpKeys.Add(ATTRIBUTE_FolderIndex, Convert.ToString(iFolderIndex));

            return GetInternal<SnapshotDiskFolderClassObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, tmpKeys, attributes);
        }


        /// <summary>
        /// This function returns a list of SnapshotDiskFolderClass Objects
        /// </summary>
        /// <param name="iSystemCom"> Galnoren command object</param>
        /// <param name="iAttributes">Its an optional argument. specify the attributes you want it</param>
        /// <param name="iFilter">Its an optional argument. apply filter to retrieve matching objects</param>
        /// <returns>
        /// On success return a SnapshotDiskFolderClass object.
        /// On failure return null.
        /// </returns>
        public static List<SnapshotDiskFolderClassObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<SnapshotDiskFolderClassObject> tmpList = new List<SnapshotDiskFolderClassObject>();
            List<XmlNodeList> xmlnodelist = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // A null result from GetBulkInternal is only logged, and the caller receives an empty
            // list. So null and "no objects" look the same to the caller, despite what the summary
            // above says.
            if (xmlnodelist == null)
            {
                Logging.Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (XmlNodeList node in xmlnodelist)
                {
                    tmpList.Add(new SnapshotDiskFolderClassObject(node));
                }
            }

            return tmpList;
        }

        /// <summary>
        /// This function returns a list of SnapshotDiskFolderClass Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotDiskFolderClassObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// This function returns a list of SnapshotDiskFolderClass Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotDiskFolderClassObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// This function returns a list of SnapshotDiskFolderClass Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotDiskFolderClassObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter)
        {
            // This overload adds a synchronous call with both an attribute list and a filter. The
            // SnapshotGlobal class has no such overload.
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }
        /// <summary>
        /// This function returns a list of SnapshotDiskFolderClass Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotDiskFolderClassObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// This function returns a list of SnapshotDiskFolderClass Objects
        /// </summary>
        /// <seealso cref="GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary&lt;string, string&gt; iFilter)"/>
        public static List<SnapshotDiskFolderClassObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion

        #region Attributes and methods Definition
        #region Attribute Names
        public static readonly string ATTRIBUTE_ActivateEnd = "ActivateEnd";
        public static readonly string ATTRIBUTE_ActivateStart = "ActivateStart";
        public static readonly string ATTRIBUTE_ActivateState = "ActivateState";
        public static readonly string ATTRIBUTE_ClassIndex = "ClassIndex";
        public static readonly string ATTRIBUTE_ClassName = "ClassName";
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_DeactivateEnd = "DeactivateEnd";
        public static readonly string ATTRIBUTE_DeactivateStart = "DeactivateStart";
        public static readonly string ATTRIBUTE_DiskCount = "DiskCount";
        public static readonly string ATTRIBUTE_FolderIndex = "FolderIndex";
        public static readonly string ATTRIBUTE_FolderName = "FolderName";
        public static readonly string ATTRIBUTE_SpaceTracker = "SpaceTracker";
        public static readonly string ATTRIBUTE_Tier = "Tier";
        public static readonly string ATTRIBUTE_TotalBlockCount = "TotalBlockCount";
        public static readonly string ATTRIBUTE_UnallocatedBlockCount = "UnallocatedBlockCount";
        public static readonly string ATTRIBUTE_Value = "Value";
        public static readonly string ATTRIBUTE_ValueDerived = "ValueDerived";

        #endregion
        #region Attribute Definition Functions

        /// <summary>
        /// This attribute represents the ending time of the timebased activation of the DiskFolderClass (2102238).
        /// </summary>
        public string ActivateEnd
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ActivateEnd);
            }
        }
        /// <summary>
        /// This attribute represents the starting time of the timebased activation of the DiskFolderClass. (2102237)
        /// </summary>
        public string ActivateStart
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ActivateStart);
            }
        }
        /// <summary>
        /// This attribute represents the activation state of the DiskFolderClass. (2102236)
        /// </summary>
        public uint ActivateState
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ActivateState);
            }
        }

        /// <summary>
        /// This attribute represents the index of the DiskFolderClass. (2102225)
        /// </summary>
        public uint ClassIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ClassIndex);
            }
        }
        /// <summary>
        /// This attribute represents the name of the DiskFolderClass (adjective form (Value)). (2102242)
        /// </summary>
        public string ClassName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ClassName);
            }
        }
        /// <summary>
        /// This attribute represents the number of count units (blocks, disks, etc.) in the DiskFolderClass. (2102234)
        /// </summary>
        public uint CountValue
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }
        /// <summary>
        /// This attribute represents the ending time of the timebased dectivation of the DiskFolderClass. (2102228)
        /// </summary>
        public string DeactivateEnd
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_DeactivateEnd);
            }
        }
        /// <summary>
        /// This attribute represents the starting time of the timebased deactivation of the DiskFolderClass. (2102227)
        /// </summary>
        public string DeactivateStart
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_DeactivateStart);
            }
        }

        /// <summary>
        /// This attribute specifies the number of disks in the diskfolderclass. (2102233)
        /// </summary>
        public uint DiskCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DiskCount);
            }
        }

        /// <summary>
        /// This attribute represents the disk folder class's index. Index is a read-only unique identifier. (2102226)
        /// </summary>
        public uint FolderIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_FolderIndex);
            }
        }
        /// <summary>
        /// This attribute represents the diskfolderclass name. (2102235)
        /// </summary>
        public string FolderName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_FolderName);
            }
        }
        /// <summary>
        /// This attribute represents the spacetracker object for the diskfolderclass. (2102241)
        /// </summary>
        public string SpaceTracker
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_SpaceTracker);
            }
            set
            {
                // SpaceTracker is the only writable attribute of this class. All other attributes
                // are read-only views of the array's state.
                SetAttributeString(ATTRIBUTE_SpaceTracker, value);
            }
        }

        /// <summary>
        /// This attribute specifies the storage tier level of the diskfolderclass (0,1,2,3,4,5,6) (2102239).
        /// </summary>
        public uint Tier
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Tier);
            }
        }
        /// <summary>
        /// This attribute represents the total number of data blocks in the DiskFolderClass. (2102232)
        /// </summary>
        public ulong TotalBlockCount
        {
            get
            {
                // The block counts are read as ulong, while the other counts are uint. Narrowing
                // these to uint could overflow on large folders.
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
        /// This attribute sets a value for the diskfolderclass. (2102240)
        /// </summary>
        public uint Value
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Value);
            }
        }
        /// <summary>
        /// This attribute represents the actual DiskFolderClass value used by the system. If A is lower than Value, the Value attribute is used. (2102243)
        /// </summary>
        public uint ValueDerived
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ValueDerived);
            }
        }
        #endregion
        #endregion

    }
}

/*
 * Wraps one RAID device as a typed view over attribute values carried in XML. The static Get
 * fetches a single device by its Index key. Every GetBulk overload calls one four-argument form,
 * which turns each returned XmlNodeList into an instance. Properties read attributes by their
 * ATTRIBUTE_ name constants through base-class getters, casting codes to enums and reading I/O
 * counters as ulong. The instance operations, such as Scrub or Zero, each send one METHOD_ name
 * through RunMethod and return its bool.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.RAID
{
    public class RAIDDeviceObject : GalnorenObject
    {
        #region Constant values/methods

        #region Object types/Attributes

        /// <summary>
        /// Object type sent with every query. RAIDExtentObject and RAIDRebuildLauncherObject use
        /// the same "RAID" value and are told apart from this class only by their subtype.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "RAID";
        /// <summary>
        /// Never assigned, so it stays null. That null is what GetObjectSubtype returns and what
        /// Get and GetBulk pass as the subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        /// <summary>
        /// XML element name handed to GetInternal and GetBulkInternal together with the type and
        /// subtype.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "Device";

        /// <summary>
        /// Attribute names as the system spells them. The properties below read through these, and
        /// callers can also pass them in the attributes array or the filter dictionary of GetBulk.
        /// </summary>
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly string ATTRIBUTE_ConstructionState = "ConstructionState";
        public static readonly string ATTRIBUTE_ExpansionFactor = "ExpansionFactor";
        public static readonly string ATTRIBUTE_ExtentsBeingRebuilt = "ExtentsBeingRebuilt";
        public static readonly string ATTRIBUTE_ExtentsDown = "ExtentsDown";
        public static readonly string ATTRIBUTE_FullyLinked = "FullyLinked";
        public static readonly string ATTRIBUTE_HoldingIO = "HoldingIO";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LastScrubErrorTime = "LastScrubErrorTime";
        public static readonly string ATTRIBUTE_LastScrubTime = "LastScrubTime";
        public static readonly string ATTRIBUTE_NumExtents = "NumExtents";
        public static readonly string ATTRIBUTE_OperMode = "OperMode";
        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        public static readonly string ATTRIBUTE_RaidLevel = "RaidLevel";
        public static readonly string ATTRIBUTE_Read = "Read";
        public static readonly string ATTRIBUTE_ReadBlocks = "ReadBlocks";
        public static readonly string ATTRIBUTE_ReadError = "ReadError";
        public static readonly string ATTRIBUTE_ReverseMappingTable = "ReverseMappingTable";
        public static readonly string ATTRIBUTE_SegmentSize = "SegmentSize";
        public static readonly string ATTRIBUTE_StripeRepeatFactor = "StripeRepeatFactor";
        public static readonly string ATTRIBUTE_StripeSize = "StripeSize";
        public static readonly string ATTRIBUTE_StripesConsistent = "StripesConsistent";
        public static readonly string ATTRIBUTE_SubType = "SubType";
        public static readonly string ATTRIBUTE_TimesScrubbed = "TimesScrubbed";
        public static readonly string ATTRIBUTE_TotalBlockCount = "TotalBlockCount";
        public static readonly string ATTRIBUTE_TotalScrubErrors = "TotalScrubErrors";
        public static readonly string ATTRIBUTE_UserBlockCount = "UserBlockCount";
        public static readonly string ATTRIBUTE_WMultiple = "WMultiple";
        public static readonly string ATTRIBUTE_WMultipleBlocks = "WMultipleBlocks";
        public static readonly string ATTRIBUTE_WMultipleError = "WMultipleError";
        public static readonly string ATTRIBUTE_Write = "Write";
        public static readonly string ATTRIBUTE_WriteBlocks = "WriteBlocks";
        public static readonly string ATTRIBUTE_WriteError = "WriteError";

        #endregion

        #region Methods

        /// <summary>
        /// Operation names sent by the instance methods further down. Each method sends exactly one
        /// of them, with no argument dictionary.
        /// </summary>
        public static readonly string METHOD_cleanup = "cleanup";
        public static readonly string METHOD_scrub = "scrub";
        public static readonly string METHOD_testzero = "testzero";
        public static readonly string METHOD_verify = "verify";
        public static readonly string METHOD_zero = "zero";

        #endregion

        #endregion

        #region GalnorenObject Overrides

        /// <summary>
        /// Gives the base class the same type constant that the static query methods pass
        /// explicitly, so both paths name the same object kind.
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
        /// Index alone identifies a device, matching the single entry that Get puts in its lookup
        /// dictionary. A new list is built on each call, so callers may change it freely.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>()
                {
                    ATTRIBUTE_Index
                };
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Private, so outside code cannot construct a device directly. The node list goes straight
        /// to the base constructor, and the class keeps no fields of its own.
        /// </summary>
        private RAIDDeviceObject(XmlNodeList iNodes)
            : base(iNodes)
        {
            
        }
        #endregion

        #region Get Methods

        /// <summary>
        /// The new modifier hides the base class's static Get. The uint index becomes its decimal
        /// string in a one-entry key dictionary; for example, index 3 is sent as Index = "3". The
        /// attributes array is passed through unchanged to GetInternal.
        /// </summary>
        public static new RAIDDeviceObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> testObj = new Dictionary<string, string>(1);
            testObj.Add(ATTRIBUTE_Index, iIndex.ToString());
            return GetInternal<RAIDDeviceObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, testObj, attributes);
        }

        /// <summary>
        /// This is the full form that the other overloads call. Each XmlNodeList returned by
        /// GetBulkInternal becomes one instance, in the same order. If no lists come back, the
        /// result is an empty list rather than null.
        /// </summary>
        public static new List<RAIDDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {

            List<XmlNodeList> temp = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            List<RAIDDeviceObject> returnValue = new List<RAIDDeviceObject>();
            foreach (XmlNodeList xnl in temp)
            {
                returnValue.Add(new RAIDDeviceObject(xnl));
            }

            return returnValue;
        }

        /// <summary>
        /// Passes null for both attributes and filter, and leaves iDoAsync to the caller.
        /// </summary>
        public static new List<RAIDDeviceObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Passes the filter with null attributes and always runs synchronously.
        /// </summary>
        public static new List<RAIDDeviceObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Passes the attribute list with no filter, synchronously.
        /// </summary>
        public static new List<RAIDDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Passes null attributes and no filter, synchronously.
        /// </summary>
        public static new List<RAIDDeviceObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns RunMethod's bool as is. The five operations differ only in the method name they
        /// send, and all of them act on this instance.
        /// </summary>
        public bool Cleanup(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_cleanup);
        }

        public bool Scrub(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_scrub);
        }
        public bool TestZero(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_testzero);
        }

        public bool Verify(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_verify);
        }

        public bool Zero(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_zero);
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is the only writable property in the class; the enum is stored as its uint value.
        /// Reading casts the stored uint back without checking that it is a defined AdminStatus
        /// member, so unknown codes come through as plain numbers.
        /// </summary>
        public AdminStatus AdminStatus
        {
            get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_AdminStatus); }
            set { SetAttributeUInt(ATTRIBUTE_AdminStatus, (uint)value); }
        }

        /// <summary>
        /// Same unchecked uint-to-enum cast as AdminStatus, but read-only.
        /// </summary>
        public ConstructionState ConstructionState
        {
            get { return (ConstructionState)GetAttributeUInt(ATTRIBUTE_ConstructionState); }
        }

        public uint ExpansionFactor
        {
            get { return GetAttributeUInt(ATTRIBUTE_ExpansionFactor); }
        }

        public bool FullyLinked
        {
            get { return GetAttributeBool(ATTRIBUTE_FullyLinked); }
        }

        /// <summary>
        /// Same attribute that Get and GetKeyAttributes use as the key.
        /// </summary>
        public uint Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }

        /// <summary>
        /// Raw timestamp text as received. Unlike RAIDExtentObject, this class offers no DateTime
        /// form of it.
        /// </summary>
        public string LastScrubErrorTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastScrubErrorTime); }
        }

        public string LastScrubTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastScrubTime); }
        }

        /// <summary>
        /// Reads the NumExtents attribute under a longer property name.
        /// </summary>
        public uint NumberOfExtents 
        {
            get { return GetAttributeUInt(ATTRIBUTE_NumExtents); }
        }

        public OperMode OperMode
        {
            get { return (OperMode)GetAttributeUInt(ATTRIBUTE_OperMode); }
        }

        public OperStatus OperStatus
        {
            get { return (OperStatus)GetAttributeUInt(ATTRIBUTE_OperStatus); }
        }

        public RAIDLevel RAIDLevel
        {
            get { return (RAIDLevel)GetAttributeUInt(ATTRIBUTE_RaidLevel); }
        }

        /// <summary>
        /// I/O counters are read as ulong, while block totals such as TotalBlockCount below are
        /// read as uint.
        /// </summary>
        public ulong Read 
        {
            get { return GetAttributeULong(ATTRIBUTE_Read); }
        }

        public ulong ReadBlocks
        {
            get { return GetAttributeULong(ATTRIBUTE_ReadBlocks); }
        }

        public ulong ReadError 
        {
            get { return GetAttributeULong(ATTRIBUTE_ReadError); }
        }

        public string ReverseMappingTable
        {
            get { return GetAttributeString(ATTRIBUTE_ReverseMappingTable); }
        }

        public uint SegmentSize 
        {
            get { return GetAttributeUInt(ATTRIBUTE_SegmentSize); }
        }

        public uint StripeRepeatFactor 
        {
            get { return GetAttributeUInt(ATTRIBUTE_StripeRepeatFactor); }
        }

        /// <summary>
        /// Read as a uint count, not through GetAttributeBool.
        /// </summary>
        public uint StripesConsistent 
        {
            get { return GetAttributeUInt(ATTRIBUTE_StripesConsistent); }
        }

        public uint StripeSize 
        {
            get { return GetAttributeUInt(ATTRIBUTE_StripeSize); }
        }

        public uint SubType
        {
            get { return GetAttributeUInt(ATTRIBUTE_SubType); }
        }

        public uint TimesScrubbed 
        {
            get { return GetAttributeUInt(ATTRIBUTE_TimesScrubbed); }
        }

        public uint TotalBlockCount 
        {
            get { return GetAttributeUInt(ATTRIBUTE_TotalBlockCount); }
        }

        public uint TotalScrubErrors 
        {
            get { return GetAttributeUInt(ATTRIBUTE_TotalScrubErrors); }
        }

        public uint UserBlockCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_UserBlockCount); }
        }

        public ulong Write
        {
            get { return GetAttributeULong(ATTRIBUTE_Write); }
        }

        public ulong WriteBlocks
        {
            get { return GetAttributeULong(ATTRIBUTE_WriteBlocks); }
        }

        public ulong WriteError 
        {
            get { return GetAttributeULong(ATTRIBUTE_WriteError); }
        }

        /// <summary>
        /// The WMultiple attributes appear under WriteMultiple names. This one reads WMultiple, and
        /// the last of the three reads the singular WMultipleError.
        /// </summary>
        public ulong WriteMultiple 
        {
            get { return GetAttributeULong(ATTRIBUTE_WMultiple); }
        }

        public ulong WriteMultipleBlocks 
        {
            get { return GetAttributeULong(ATTRIBUTE_WMultipleBlocks); }
        }

        public ulong WriteMultipleErrors 
        {
            get { return GetAttributeULong(ATTRIBUTE_WMultipleError); }
        }



        #endregion
    }
}

/*
 * Wraps one small-block memory record that the storage center returns as XML, and exposes its
 * fields as typed read-only properties. The static Get and GetBulk methods build key or filter
 * dictionaries and hand them to the GalnorenObject helpers, which return XML node lists. Each list
 * goes to the private constructor, so instances come only from those queries. Get picks one record
 * by controller serial, subsystem number and index, the same three attributes GetKeyAttributes
 * reports. Property getters read attribute values by name through base-class helpers, and Heap,
 * StatsMaxTimeStamp and SubsystemID turn the raw text or number into richer types.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.StorageSystem
{
    public class MemSmallBlockObject : GalnorenObject
    {

        /// <summary>
        /// Type name sent with every query; OBJECT_XML_KEY is the element name the base helpers
        /// look for in the reply to find each record.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "MEMSMALLBLOCK";
        /// <summary>
        /// Has no initializer, so it stays null, and null is what every query and GetObjectSubtype
        /// pass along as the subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "MemSmallBlock";

        #region Standard Galnoren Object Attributes
        /// <summary>
        /// Attribute names as they appear in the XML. The getters below and the key and filter
        /// dictionaries use these same strings, so renaming one changes what is requested and read.
        /// </summary>
        public static readonly string ATTRIBUTE_ActualSize = "ActualSize";
        public static readonly string ATTRIBUTE_AlignedSize = "AlignedSize";
        public static readonly string ATTRIBUTE_ControllerHSN = "ControllerHSN";
        public static readonly string ATTRIBUTE_Count = "Count";
        public static readonly string ATTRIBUTE_CountActual = "CountActual";
        public static readonly string ATTRIBUTE_CountMaximum = "CountMaximum";
        public static readonly string ATTRIBUTE_Heap = "Heap";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Name = "Name";
        public static readonly string ATTRIBUTE_Options = "Options";
        public static readonly string ATTRIBUTE_Size = "Size";
        public static readonly string ATTRIBUTE_Space = "Space";
        public static readonly string ATTRIBUTE_StatsAlloc = "StatsAlloc";
        public static readonly string ATTRIBUTE_StatsDiff = "StatsDiff";
        public static readonly string ATTRIBUTE_StatsErr = "StatsErr";
        public static readonly string ATTRIBUTE_StatsFree = "StatsFree";
        public static readonly string ATTRIBUTE_StatsMaxObserved = "StatsMaxObserved";
        public static readonly string ATTRIBUTE_StatsMaxTimeStamp = "StatsMaxTimeStamp";
        public static readonly string ATTRIBUTE_SubsystemId = "SubsystemId";
        #endregion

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
            // A new list is built on each call, so callers may change it freely. Its order,
            // controller then subsystem then index, matches the keys Get adds.
            return new List<string>(3) { ATTRIBUTE_ControllerHSN, ATTRIBUTE_SubsystemId, ATTRIBUTE_Index };
        }

        /// <summary>
        /// Private, so objects are created only from node lists returned by the static query
        /// methods of this class.
        /// </summary>
        private MemSmallBlockObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Looks up one record by its three key attributes. The attributes array, which may be
        /// empty, is passed through unchanged to name the fields to fetch.
        /// </summary>
        public static MemSmallBlockObject Get(StorageCenter iSystemCom,
                                            uint iControllerID,
                                            Subsystem iSubsystemID,
                                            uint iIndex,
                                            params string[] attributes)
        {
            Dictionary<string, string> iKeys = new Dictionary<string,string>(3);
            // Key values go out as decimal text; for example, controller 5 becomes "5".
            iKeys.Add(ATTRIBUTE_ControllerHSN, iControllerID.ToString());
            // Subsystem goes in as its numeric value, the same as GetBulkByController below sends.
            iKeys.Add(ATTRIBUTE_SubsystemId, Convert.ToString((int)iSubsystemID));
            iKeys.Add(ATTRIBUTE_Index, iIndex.ToString());
            // GetInternal sends the request and builds the typed object; what comes back when
            // nothing matches is decided there.
            return GalnorenObject.GetInternal<MemSmallBlockObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, iKeys, attributes);
        }

        /// <summary>
        /// General bulk query that every shorter overload forwards to. A null attribute array or
        /// filter is passed through as null, and the async flag is forwarded as given.
        /// </summary>
        public static List<MemSmallBlockObject> GetBulk(StorageCenter iSystemCom,
                                                    string[] iAttributes, 
                                                    Dictionary<string, string> iFilter,
                                                    bool iDoAsync)
        {
            List<MemSmallBlockObject> blockObjs = new List<MemSmallBlockObject>();
            List<XmlNodeList> nodeList = GalnorenObject.GetBulkInternal(iSystemCom,
                                                 iAttributes,
                                                 iFilter,
                                                 iDoAsync,
                                                 OBJECT_TYPE,
                                                 OBJECT_SUBTYPE,
                                                 OBJECT_XML_KEY);
            // Each node list in the reply becomes one object, in the order GetBulkInternal
            // returned them.
            foreach (XmlNodeList nodeCol in nodeList)
            {
                blockObjs.Add(new MemSmallBlockObject(nodeCol));
            }
            return blockObjs;
        }

        /// <summary>
        /// The overloads below fill the arguments they omit with null, and all but this one run
        /// with the async flag false.
        /// </summary>
        public static List<MemSmallBlockObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<MemSmallBlockObject> GetBulk(StorageCenter iSystemCom, 
                                                    Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<MemSmallBlockObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<MemSmallBlockObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Filters only by controller serial, so records from every subsystem on that controller
        /// come back.
        /// </summary>
        public static List<MemSmallBlockObject> GetBulkByController(StorageCenter iSystemCom, uint iControllerID)
        {
            Dictionary<string, string> iFilter = new Dictionary<string, string>(1);
            iFilter.Add(ATTRIBUTE_ControllerHSN, Convert.ToString(iControllerID));
            return GetBulk(iSystemCom, iFilter);

        }
        /// <summary>
        /// Despite the name, this overload sets only a SubsystemId filter, holding the enum's
        /// numeric value as text, so matching records from every controller are returned.
        /// </summary>
        public static List<MemSmallBlockObject> GetBulkByController(StorageCenter iSystemCom, Subsystem iSubsystemID)
        {
            Dictionary<string, string> iFilter = new Dictionary<string, string>(1);
            iFilter.Add(ATTRIBUTE_SubsystemId, Convert.ToString((int)iSubsystemID));
            return GetBulk(iSystemCom, iFilter);
        }

        #region Attributes-ActualSize
        public uint ActualSize
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ActualSize);
            }
        }
        #endregion //Attributes-ActualSize

        #region Attributes-AlignedSize
        public uint AlignedSize
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_AlignedSize);
            }
        }
        #endregion //Attributes-AlignedSize

        #region Attributes-ControllerHSN
        public uint ControllerHSN
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ControllerHSN);
            }
        }
        #endregion //Attributes-ControllerHSN

        #region Attributes-Count
        public uint Count
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Count);
            }
        }
        #endregion //Attributes-Count

        #region Attributes-CountActual
        public uint CountActual
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CountActual);
            }
        }
        #endregion //Attributes-CountActual

        #region Attributes-CountMaximum
        /// <summary>
        /// Reads the CountMaximum attribute; the property name differs from the attribute name.
        /// </summary>
        public uint CountMaximumB
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CountMaximum);
            }
        }
        #endregion //Attributes-CountMaximum


        #region Attributes-Heap
        public string HeapName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Heap);
            }
        }

        /// <summary>
        /// Turns the heap name into a HeapType, ignoring case. When parsing throws, such as for a
        /// null or unknown name, it logs a warning and falls back to HeapType.Invalid.
        /// </summary>
        public HeapType Heap
        {
            get
            {
                string heap = HeapName;
                try
                {
                    // Enum.Parse also accepts numeric text, so a value such as "3" parses to that
                    // number even if no HeapType member has it, and no warning is logged.
                    return (HeapType)Enum.Parse(typeof(HeapType), heap, true);
                }
                catch
                {
                    Logging.Logger.WriteWarning("Unrecognized heap type returned: {0}", heap);
                }
                return HeapType.Invalid;
            }
        }
        #endregion //Attributes-Heap

        #region Attributes-Index
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
        #endregion //Attributes-Index

        #region Attributes-Name
        public string Name
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
        }
        #endregion //Attributes-Name

        #region Attributes-Options
        public uint Options
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Options);
            }
        }
        #endregion //Attributes-Options

        #region Attributes-Size
        public uint Size
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Size);
            }
        }
        #endregion //Attributes-Size

        #region Attributes-Space
        public uint Space
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Space);
            }
        }
        #endregion //Attributes-Space

        #region Attributes-StatsAlloc
        public uint StatsAlloc
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_StatsAlloc);
            }
        }
        #endregion //Attributes-StatsAlloc

        #region Attributes-StatsDiff
        public uint StatsDiff
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_StatsDiff);
            }
        }
        #endregion //Attributes-StatsDiff

        #region Attributes-StatsErr
        public uint StatsError
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_StatsErr);
            }
        }
        #endregion //Attributes-StatsErr

        #region Attributes-StatsFree
        public uint StatsFree
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_StatsFree);
            }
        }
        #endregion //Attributes-StatsFree

        #region Attributes-StatsMaxObserved
        public uint StatsMaxObserved
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_StatsMaxObserved);
            }
        }
        #endregion //Attributes-StatsMaxObserved

        #region Attributes-StatsMaxTimeStamp
        /// <summary>
        /// The raw attribute is text; TimestampToDate in the base class does the conversion to
        /// DateTime.
        /// </summary>
        public DateTime StatsMaxTimeStamp
        {
            get
            {
                return TimestampToDate(GetAttributeString(ATTRIBUTE_StatsMaxTimeStamp));
            }
        }
        #endregion //Attributes-StatsMaxTimeStamp

        #region Attributes-SubsystemId
        public Subsystem SubsystemID
        {
            get
            {
                // The cast is not checked, so any number the controller sends becomes a Subsystem
                // value, whether or not a member has that value.
                return (Subsystem)GetAttributeUInt(ATTRIBUTE_SubsystemId);
            }
        }
        #endregion //Attributes-SubsystemId
    }
}

/*
 * Wraps one record of global cache statistics read from a StorageCenter as a read-only object
 * built on GalnorenObject. Get builds a one-entry filter on Index and passes it, with this class's
 * type, subtype and XML key constants, to GetInternal. Every GetBulk overload ends up in the
 * four-argument GetBulk, which calls GetBulkInternal and wraps each returned XmlNodeList in a new
 * instance. The overrides of GetObjectType, GetObjectSubtype and GetKeyAttributes hand the base
 * class the same constants that those queries use. Each property then reads one named attribute
 * from the wrapped nodes as an int, a long or an OperStatus, and none of them has a setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace StorageCenterAPI.Cache
{
    /// <summary>
    /// The constructor is private, so code outside this class cannot call it and obtains instances
    /// through Get or GetBulk instead.
    /// </summary>
    public class GlobalCacheStatsObject : GalnorenObject
    {
        #region Constants

        /// <summary>
        /// These three values are shared by Get, GetBulk and the overrides below, so changing one
        /// changes every request this class makes and what GetObjectType and GetObjectSubtype
        /// report.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "CACHE";
        protected static readonly string OBJECT_SUBTYPE = "CStats";
        /// <summary>
        /// The XML key is passed to GetInternal and GetBulkInternal together with the type and
        /// subtype on every query.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "CStats";

        #endregion 

        #region Public Attributes

        /// <summary>
        /// Index is the filter key that Get builds and the single key attribute. The other strings
        /// are read only through the properties below, and callers can also pass them as attribute
        /// selections or filter keys to Get and GetBulk.
        /// </summary>
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_NumFlushTagSkip = "NumFlushTagSkip";
        /// <summary>
        /// The property names differ from the attribute names. For example, NumberReadIO reads
        /// NumRIO and ReadCacheReadAhead reads RCRA, so trace a value by its ATTRIBUTE_ constant
        /// rather than by its property name.
        /// </summary>
        public static readonly string ATTRIBUTE_NumRIO = "NumRIO";
        public static readonly string ATTRIBUTE_NumTagMaxSkip = "NumTagMaxSkip";
        public static readonly string ATTRIBUTE_NumWIO = "NumWIO";
        public static readonly string ATTRIBUTE_RCBypass = "RCBypass";
        public static readonly string ATTRIBUTE_RCMem = "RCMem";
        public static readonly string ATTRIBUTE_RCMemRec = "RCMemRec";
        public static readonly string ATTRIBUTE_RCRA = "RCRA";
        public static readonly string ATTRIBUTE_RCRAInv = "RCRAInv";
        public static readonly string ATTRIBUTE_RCRATrunc = "RCRATrunc";
        public static readonly string ATTRIBUTE_RCRHits = "RCRHits";
        /// <summary>
        /// Of all the attributes, only RCStatus and WCStatus are read as OperStatus. All the others
        /// except Index are read as long.
        /// </summary>
        public static readonly string ATTRIBUTE_RCStatus = "RCStatus";
        public static readonly string ATTRIBUTE_RCTagRec = "RCTagRec";
        public static readonly string ATTRIBUTE_RCTags = "RCTags";
        public static readonly string ATTRIBUTE_RCWHits = "RCWHits";
        public static readonly string ATTRIBUTE_RCWInv = "RCWInv";
        public static readonly string ATTRIBUTE_WCBFlush = "WCBFlush";
        public static readonly string ATTRIBUTE_WCCFlush = "WCCFlush";
        public static readonly string ATTRIBUTE_WCConcat = "WCConcat";
        public static readonly string ATTRIBUTE_WCFFlush = "WCFFlush";
        public static readonly string ATTRIBUTE_WCFlErr = "WCFlErr";
        public static readonly string ATTRIBUTE_WCMem = "WCMem";
        public static readonly string ATTRIBUTE_WCRHits = "WCRHits";
        public static readonly string ATTRIBUTE_WCResByp = "WCResByp";
        public static readonly string ATTRIBUTE_WCStatus = "WCStatus";
        public static readonly string ATTRIBUTE_WCSzByp = "WCSzByp";
        public static readonly string ATTRIBUTE_WCTags = "WCTags";
        public static readonly string ATTRIBUTE_WCWHits = "WCWHits";

        #endregion

        #region Class Methods, GetObject
        /// <summary>
        /// Generic primitive to determine object type
        /// </summary>
        /// <returns></returns>
        protected override string GetObjectType()
        {
            // Returns the same constant that Get and GetBulk send, so the base class sees the same
            // type this class queries.
            return OBJECT_TYPE;
        }

        /// <summary>
        /// Generic primitive to determine object subtype
        /// </summary>
        /// <returns></returns>
        protected override string GetObjectSubtype()
        {
            // Returns the subtype used in every query from this class.
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Gets a list of the valid key attributes for this object
        /// </summary>
        /// <returns></returns>
        protected override List<string> GetKeyAttributes()
        {
            // Index is the only key attribute, which is the same single entry that Get puts in its
            // filter, so the capacity of 1 matches.
            List<string> obj = new List<string>(1);
            obj.Add(ATTRIBUTE_Index);
            return obj;
        }

        /// <summary>
        /// Default internal constructor
        /// </summary>
        /// <param name="iNodes">List of nodes</param>
        private GlobalCacheStatsObject(XmlNodeList iNodes)
            : base(iNodes)
        {
            
        }

        /// <summary>
        /// Gets a Global Cache Stats object from the system
        /// </summary>
        /// <param name="iSystemCom">System Communication</param>
        /// <param name="iIndex">Index</param>
        /// <param name="attributes">Options for the object request (attribute selections)</param>
        /// <returns></returns>
        public static GlobalCacheStatsObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // The filter has exactly one entry, with the unsigned index turned into decimal text.
            // For example, iIndex 3 becomes the pair Index = "3".
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            // When the caller passes no attribute names, params supplies an empty array, and that
            // array reaches GetInternal unchanged.
            return GetInternal<GlobalCacheStatsObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
                filter, attributes);
        }

        /// <summary>
        /// This is the full form that every other GetBulk overload calls. A null iAttributes or
        /// iFilter is passed on to GetBulkInternal as is.
        /// </summary>
        public static List<GlobalCacheStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<GlobalCacheStatsObject> lstInitiatorObjs = new List<GlobalCacheStatsObject>();

            // The type, subtype and XML key constants go in last, after the caller's arguments, in
            // the order GetBulkInternal takes them.
            List<XmlNodeList> lstNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // Each XmlNodeList becomes one object, in the same order that GetBulkInternal returns
            // them.
            foreach (XmlNodeList iNodes in lstNodes)
            {
                lstInitiatorObjs.Add(new GlobalCacheStatsObject(iNodes));
            }

            return lstInitiatorObjs;
        }

        /// <summary>
        /// Returns a list of global cache stats objects
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iDoAsync"></param>
        /// <returns></returns>
        public static List<GlobalCacheStatsObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Uses no attribute selection and no filter, and only the async flag comes from the
            // caller.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        ///  Overload to return a list of global cache stats objects
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iFilter"></param>
        /// <returns></returns>
        public static List<GlobalCacheStatsObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // Uses the caller's filter with no attribute selection and the async flag set to
            // false.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Overload to return a list of global cache stats objects
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iAttributes"></param>
        /// <returns></returns>
        public static List<GlobalCacheStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // Uses the caller's attribute selection with no filter and the async flag set to
            // false.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// Default method to return a list of global cache stats objects
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <returns></returns>
        public static List<GlobalCacheStatsObject> GetBulk(StorageCenter iSystemCom)
        {
            // Uses all defaults: null attributes, null filter and the async flag set to false.
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion

        #region Public Attribute Methods

        /// <summary>
        /// Index is read as a signed int through GetAttributeInt, while Get takes the index as a
        /// uint.
        /// </summary>
        public int Index
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// This reads NumFlushTagSkip as a 64-bit long. The counters below follow the same pattern,
        /// each with one GetAttributeLong call on its own constant.
        /// </summary>
        public long NumberFlushTagSkips
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_NumFlushTagSkip);
            }
        }

        /// <summary>
        /// Reads NumRIO.
        /// </summary>
        public long NumberReadIO
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_NumRIO);
            }
        }

        public long NumberTagMaxSkip
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_NumTagMaxSkip);
            }
        }

        /// <summary>
        /// Reads NumWIO, the counterpart of NumRIO read by NumberReadIO.
        /// </summary>
        public long NumberWIO
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_NumWIO);
            }
        }

        /// <summary>
        /// The ReadCache properties from here to ReadCacheWriteInv each read one attribute whose
        /// name starts with RC.
        /// </summary>
        public long ReadCacheBypass
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RCBypass);
            }
        }

        public long ReadCacheMem
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RCMem);
            }
        }

        public long ReadCacheMemRec
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RCMemRec);
            }
        }

        public long ReadCacheReadAhead
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RCRA);
            }
        }

        public long ReadCacheReadAheadInv
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RCRAInv);
            }
        }

        public long ReadCacheReadAheadTrunc
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RCRATrunc);
            }
        }

        public long ReadCacheReadHits
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RCRHits);
            }
        }

        /// <summary>
        /// The int attribute is cast straight to OperStatus. A C# enum cast does not check its
        /// value, so a number with no matching member still comes back typed as OperStatus.
        /// </summary>
        public OperStatus ReadCacheStatus
        {
            get
            {
                return (OperStatus)GetAttributeInt(ATTRIBUTE_RCStatus);
            }
        }

        public long ReadCacheTagRec
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RCTagRec);
            }
        }

        public long ReadCacheTags
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RCTags);
            }
        }

        public long ReadCacheWriteHits
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RCWHits);
            }
        }

        public long ReadCacheWriteInv
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RCWInv);
            }
        }

        /// <summary>
        /// The WriteCache properties from here to WriteCacheWriteHits each read one attribute whose
        /// name starts with WC.
        /// </summary>
        public long WriteCacheBFlush
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_WCBFlush);
            }
        }

        public long WriteCacheCFlush
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_WCCFlush);
            }
        }

        public long WriteCacheConcat
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_WCConcat);
            }
        }

        public long WriteCacheFFlush
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_WCFFlush);
            }
        }

        public long WriteCacheFlErr
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_WCFlErr);
            }
        }

        public long WriteCacheMemory
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_WCMem);
            }
        }

        public long WriteCacheReadHits
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_WCRHits);
            }
        }

        public long WriteCacheResByp
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_WCResByp);
            }
        }

        /// <summary>
        /// Uses the same unchecked cast from int to OperStatus as ReadCacheStatus.
        /// </summary>
        public OperStatus WriteCacheStatus
        {
            get
            {
                return (OperStatus)GetAttributeInt(ATTRIBUTE_WCStatus);
            }
        }

        public long WriteCacheSizeBypass
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_WCSzByp);
            }
        }

        public long WriteCacheTags
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_WCTags);
            }
        }

        /// <summary>
        /// This is the last counter, and like the others it has no setter, so this class offers no
        /// way to change a statistic.
        /// </summary>
        public long WriteCacheWriteHits
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_WCWHits);
            }
        }
        #endregion

    }
}

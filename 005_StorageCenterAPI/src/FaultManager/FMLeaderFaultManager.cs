/*
 * Exposes the leader fault manager's counters from a StorageCenter as a read-only object. Get
 * filters on Index and calls GetInternal. GetBulk wraps each XmlNodeList from GetBulkInternal in a
 * new instance through the private constructor. Index and both counters are read through the
 * inherited attribute helpers. The overrides give the base class the type, subtype and key it
 * needs.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.FaultManager
{
    public class FMLeaderFaultManager : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "FaultManager";
        protected static readonly string OBJECT_SUBTYPE = "LeaderFaultManager";

        public static readonly string ATTRIBUTE_HeartbeatFailures = "HeartbeatFailures";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_UnknownMessages = "UnknownMessages";

        /// <summary>
        /// Declared after the attribute names. None of these static initializers refers to another
        /// field, so the order has no effect on their values.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "LeaderFaultManager";

        #region Constructor

        private FMLeaderFaultManager(XmlNodeList iNodes) : base(iNodes)
        {
        }
        #endregion

        #region Synchronous Object Instantiation
        /// <summary>
        /// Example: iIndex 0 yields the filter {Index: "0"}, which GetInternal uses together with
        /// the fixed type, subtype and XML key.
        /// </summary>
        public static FMLeaderFaultManager Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));
            return GalnorenObject.GetInternal<FMLeaderFaultManager>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        #endregion

        #region Synchronous Object Construction - bulk
        /// <summary>
        /// One object per node list returned, in order. No records means an empty list. iDoAsync is
        /// forwarded untouched.
        /// </summary>
        public static List<FMLeaderFaultManager> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<FMLeaderFaultManager> objItems = new List<FMLeaderFaultManager>();

            foreach (XmlNodeList nodeList in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
                                                        OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objItems.Add(new FMLeaderFaultManager(nodeList));
            }
            return objItems;
        }

        /// <summary>
        /// The shorter overloads fill in null for attributes or filter, and false for the flag
        /// unless given, then delegate to the four-argument form.
        /// </summary>
        public static List<FMLeaderFaultManager> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, iDoAsync);
        }

        public static List<FMLeaderFaultManager> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, (string[])null, iFilter, false);
        }

        public static List<FMLeaderFaultManager> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, (Dictionary<string, string>)null, false);
        }

        public static List<FMLeaderFaultManager> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, false);
        }

        #endregion
        #region Get Properties

        protected override string GetObjectType()
        {
            return FMLeaderFaultManager.OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return FMLeaderFaultManager.OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index is the single key attribute, the same one Get filters on.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Index };
        }
        #endregion

        #region Attributes

        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// Both counters are Int64 values with getters only, so this object cannot change them.
        /// </summary>
        public Int64 UnknownMessages
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_UnknownMessages);
            }
        }
        public Int64 HeartbeatFailures
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_HeartbeatFailures);
            }
        }
        #endregion // Attributes

    }
}

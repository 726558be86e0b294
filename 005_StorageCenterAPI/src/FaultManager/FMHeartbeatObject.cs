/*
 * Represents one heartbeat record of the fault manager, read from a StorageCenter as XML and
 * exposed as typed properties. Get builds a one-entry filter on Index and passes it to
 * GalnorenObject.GetInternal, along with the fixed type, subtype and XML key. GetBulk asks
 * GetBulkInternal for the matching records and wraps each returned XmlNodeList in a new instance
 * through the private constructor. Every property reads or writes a named attribute through the
 * inherited helpers. The overrides tell the base class which type, subtype and key attribute
 * identify this record.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.FaultManager
{
    public class FMHeartbeatObject : GalnorenObject
    {
        /// <summary>
        /// These three values are passed unchanged to GetInternal and GetBulkInternal, and the
        /// first two are also returned by the overrides below, so they must stay consistent with
        /// each other.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "FaultManager";
        protected static readonly string OBJECT_SUBTYPE = "Heartbeat";
        protected static readonly string OBJECT_XML_KEY = "Heartbeat";

        /// <summary>
        /// Attribute names are used by the properties for lookups, and callers can also pass them
        /// as filter keys or in the attributes arrays.
        /// </summary>
        public static readonly string ATTRIBUTE_Destination = "Destination";
        public static readonly string ATTRIBUTE_InUse = "InUse";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LastSent = "LastSent";
        public static readonly string ATTRIBUTE_Loss = "Loss";
        public static readonly string ATTRIBUTE_MaxLoss = "MaxLoss";
        public static readonly string ATTRIBUTE_Rate = "Rate";
        public static readonly string ATTRIBUTE_RepliesRx = "RepliesRx";
        public static readonly string ATTRIBUTE_RequestsTx = "RequestsTx";
        public static readonly string ATTRIBUTE_ResponsesTx = "ResponsesTx";
        public static readonly string ATTRIBUTE_Rx = "Rx";
        public static readonly string ATTRIBUTE_TotalLoss = "TotalLoss";
        public static readonly string ATTRIBUTE_Tx = "Tx";
        public static readonly string ATTRIBUTE_UnknownRx = "UnknownRx";

        #region Constructor
        /// <summary>
        /// Private, so instances come only from Get and GetBulk; the node list holds one record's
        /// XML and goes to the base class as is.
        /// </summary>
        private FMHeartbeatObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        #endregion
        #region Synchronous Object Instantiation
        /// <summary>
        /// Example: iIndex 4 gives the filter {Index: "4"}, and any extra attribute names are
        /// passed on untouched. The result is whatever GetInternal returns for that filter.
        /// </summary>
        public static FMHeartbeatObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));
            return GalnorenObject.GetInternal<FMHeartbeatObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        #endregion

        #region Synchronous Object Construction - bulk
        /// <summary>
        /// Builds one object per XmlNodeList yielded by GetBulkInternal, in the order they are
        /// yielded. An empty result gives an empty list, not null. iDoAsync is only passed through.
        /// </summary>
        public static List<FMHeartbeatObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<FMHeartbeatObject> objItems = new List<FMHeartbeatObject>();

            foreach (XmlNodeList nodeList in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
                                                        OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objItems.Add(new FMHeartbeatObject(nodeList));
            }
            return objItems;
        }

        /// <summary>
        /// Each shorter overload fills the missing arguments with null, and the flag with false
        /// unless given, then calls the four-argument form.
        /// </summary>
        public static List<FMHeartbeatObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, iDoAsync);
        }

        /// <summary>
        /// Filter-only form: all attributes are requested (null) and the flag is false.
        /// </summary>
        public static List<FMHeartbeatObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, (string[])null, iFilter, false);
        }

        public static List<FMHeartbeatObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, (Dictionary<string, string>)null, false);
        }

        public static List<FMHeartbeatObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, false);
        }


        #endregion

        #region Get Properties

        protected override string GetObjectType()
        {
            return FMHeartbeatObject.OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return FMHeartbeatObject.OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index alone is the key attribute, matching the filter that Get builds.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Index };
        }
        #endregion

        #region Attributes

        public uint Destination
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Destination);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Destination, value);
            }
        }

        /// <summary>
        /// The getter and setter both pass 1 and 0 to the helpers, so reads and writes use the same
        /// encoding.
        /// </summary>
        public bool InUse
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_InUse, 1, 0);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_InUse, value, 1, 0);
            }
        }

        /// <summary>
        /// Read-only, since it is the key that Get filters on.
        /// </summary>
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// Raw text of the LastSent attribute. LastSent below parses the same attribute into a
        /// DateTime through TimestampToDate.
        /// </summary>
        public string LastSentTimeStamp
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_LastSent);
            }
        }

        public DateTime LastSent
        {
            get
            {
                return GalnorenObject.TimestampToDate(GetAttributeString(ATTRIBUTE_LastSent));
            }
        }

        /// <summary>
        /// The counters from here on are read as long through GetAttributeLong and have no setters.
        /// </summary>
        public long MaxLoss
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_MaxLoss);
            }
        }

        public long Rate
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_Rate);
            }
        }

        public long RepliesRx
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RepliesRx);
            }
        }

        public long RequestsTx
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_RequestsTx);
            }
        }

        public long ResponsesTx
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_ResponsesTx);
            }
        }

        /// <summary>
        /// Rx and Tx are flags, not counters. They use the same 1/0 pair as InUse and can be set.
        /// </summary>
        public bool Rx
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_Rx,1,0);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_Rx, value, 1, 0);
            }
        }

        public bool Tx
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_Tx, 1, 0);
            }
            set
            {
                SetAttributeBool(ATTRIBUTE_Tx, value, 1, 0);
            }
        }

        public long TotalLoss
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_TotalLoss);
            }
        }

        public long UnknownRx
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_UnknownRx);
            }
        }
        #endregion // Attributes

    }
}

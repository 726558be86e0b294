/*
 * Represents sessions known to the system, fetched with type "MC" and subtype "Session" and keyed
 * by Index. Get narrows the request to one Index and passes any extra attribute names. Every
 * GetBulk overload ends in the four-argument form, which wraps each returned node list in one
 * instance. Properties convert attributes to strings, unsigned numbers, a flag or enums; most have
 * setters, but Index and OperStatus are read-only. The class has no Create or delete.
 */
using System;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using System.Xml;

namespace StorageCenterAPI.MC
{
    public class MCSessionObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "MC";
        protected static readonly string OBJECT_SUBTYPE = "Session";
        /// <summary>
        /// Works only because OBJECT_SUBTYPE is initialized first, as static fields are set in
        /// textual order.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// A new one-item list on each call, with Index as the key attribute.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) 
            {
                ATTRIBUTE_Index,
            };
        }

        #region "Constructors"

        /// <summary>
        /// Private, so instances come only from Get and GetBulk.
        /// </summary>
        private MCSessionObject(XmlNodeList iNodes) : base(iNodes) { }
        #endregion

        public static readonly string ATTRIBUTE_Handle = "Handle";
        public static readonly string ATTRIBUTE_HostIP = "HostIP";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_KeepAlive = "KeepAlive";
        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        public static readonly string ATTRIBUTE_Source = "Source";
        public static readonly string ATTRIBUTE_TimeStamp = "TimeStamp";
        public static readonly string ATTRIBUTE_Timeout = "Timeout";
        public static readonly string ATTRIBUTE_UserID = "UserID";

        #region "Get and Create" Functions

        /// <summary>
        /// Gets the specified object by index
        /// </summary>
        /// <param name="iSystemCom">The comm object</param>
        /// <param name="iIndex">The index</param>
        /// <returns>The object</returns>
        public static MCSessionObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // For iIndex 3 this sends {Index: "3"}; an empty attributes array is passed when none
            // are named.
            Dictionary<string, string> lFilter = new Dictionary<string, string>(1);
            lFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<MCSessionObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lFilter, attributes);
        }

        /// <summary>
        /// Gets a bulk list of objects
        /// </summary>
        /// <param name="iSystemCom">The comm object</param>
        /// <returns>The list of objects</returns>
        static public List<MCSessionObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<MCSessionObject> retList = new List<MCSessionObject>();
            // Each node list is one session; the result keeps reply order and is empty when
            // nothing matches.
            List<XmlNodeList> lNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList lNode in lNodes)
            {
                retList.Add(new MCSessionObject(lNode));
            }

            return retList;
        }

        /// <summary>
        /// Shorthand overloads use null for an omitted attribute list or filter, and run
        /// synchronously unless iDoAsync is given.
        /// </summary>
        static public List<MCSessionObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        static public List<MCSessionObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        static public List<MCSessionObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        static public List<MCSessionObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region "Attribute Properties"
		public uint Handle {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Handle);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Handle, value);
            }
        }
		public string HostIP {
            get
            {
                return GetAttributeString(ATTRIBUTE_HostIP);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_HostIP, value);
            }
        }
	  	public uint Index {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
		/// <summary>
		/// The flag is stored as 1 or 0; the getter also passes false as its last argument, and the
		/// setter uses the same 1 and 0 pair as the getter.
		/// </summary>
		public bool KeepAlive {
            get
            {
                return GetAttributeBool(ATTRIBUTE_KeepAlive, 1, 0, false);
            }
            set
            {
			    SetAttributeBool(ATTRIBUTE_KeepAlive, value, 1, 0);
            }
        }
		/// <summary>
		/// Read-only and cast from the stored integer; an unlisted value casts without error.
		/// </summary>
		public OperStatus OperStatus {
            get
            {
                return (OperStatus)GetAttributeInt(ATTRIBUTE_OperStatus);
            }
        }
		/// <summary>
		/// Writes the enum's numeric value and casts it back on read.
		/// </summary>
		public SessionSource Source {
            get
            {
                return (SessionSource)GetAttributeInt(ATTRIBUTE_Source);
            }
            set
            {
			    SetAttributeInt(ATTRIBUTE_Source, (int)value);
            }
        }
		/// <summary>
		/// Timeout is an unsigned number and TimeStamp a raw string; neither is parsed into a time
		/// type here.
		/// </summary>
		public uint Timeout {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Timeout);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Timeout, value);
            }
        }
		public string TimeStamp {
            get
            {
                return GetAttributeString(ATTRIBUTE_TimeStamp);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_TimeStamp, value);
            }
        }
		public uint UserID {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_UserID);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_UserID, value);
            }
        }
		#endregion
	}
    
 
}

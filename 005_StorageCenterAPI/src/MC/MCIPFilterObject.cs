/*
 * Wraps an IP filter record of the system as an object built from XML nodes, with every request
 * using the type string "IPFILTER" and the XML element "AccessIPFilter". Get and the GetBulk
 * overloads send those strings, plus an optional filter and attribute list, to the base class
 * helpers, and each returned node list becomes one instance. Create sends six attribute values to
 * NorvaNorFactory and builds an instance from the first matching node list of the reply. DeleteAll
 * reads the whole list and then deletes the items one at a time. The properties map each attribute
 * name to a typed base class getter or setter.
 */
using System;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using System.Xml;

namespace StorageCenterAPI.MC
{
    public class MCIPFilterObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "IPFILTER";
        /// <summary>
        /// Has no initializer, so it stays null; that null is what GetObjectSubtype returns and
        /// what Get and GetBulk pass on as the subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "AccessIPFilter";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// Builds a fresh one-item list on each call, naming Index as the only key attribute handed
        /// to the base class.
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
        /// Private, so code outside this class gets instances only through its static methods;
        /// GetBulk and Create each use it to wrap one node list from a reply.
        /// </summary>
        private MCIPFilterObject(XmlNodeList iNodes) : base(iNodes) { }
        #endregion

        /// <summary>
        /// These names serve both as keys of the request dictionaries built below and as lookups in
        /// the properties.
        /// </summary>
        public static readonly string ATTRIBUTE_HostIP1 = "HostIP1";
        public static readonly string ATTRIBUTE_HostIP2 = "HostIP2";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_TimeEnd = "TimeEnd";
        public static readonly string ATTRIBUTE_TimeStart = "TimeStart";
        public static readonly string ATTRIBUTE_UserName = "UserName";
        public static readonly string ATTRIBUTE_UserPriv = "UserPriv";

        #region "Get and Create" Functions

        /// <summary>
        /// Gets the specified object by index
        /// </summary>
        /// <param name="iSystemCom">The comm object</param>
        /// <param name="iIndex">The index</param>
        /// <returns>The object</returns>
        public static MCIPFilterObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // The index goes in as its decimal string, so iIndex 12 yields the filter {Index:
            // "12"}; with no attributes named, the params array is empty rather than null.
            Dictionary<string, string> lFilter = new Dictionary<string, string>(1);
            lFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<MCIPFilterObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lFilter, attributes);
        }

        /// <summary>
        /// Gets a bulk list of objects
        /// </summary>
        /// <param name="iSystemCom">The comm object</param>
        /// <returns>The list of objects</returns>
        static public List<MCIPFilterObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<MCIPFilterObject> retList = new List<MCIPFilterObject>();
            // Each XmlNodeList in the reply describes one object, so the result holds one instance
            // per list, in reply order; a reply with no lists gives an empty list.
            List<XmlNodeList> lNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList lNode in lNodes)
            {
                retList.Add(new MCIPFilterObject(lNode));
            }

            return retList;
        }

        /// <summary>
        /// The shorter overloads pass null for whichever of attributes and filter they omit and
        /// false for async, so GetBulk(system) means no attribute list, no filter and a synchronous
        /// call.
        /// </summary>
        static public List<MCIPFilterObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        static public List<MCIPFilterObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        static public List<MCIPFilterObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        static public List<MCIPFilterObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }


        /// <summary>
        /// Create a New object using specified parameters
        /// </summary>
        /// <param name="iSystemCom">The comm object</param>
        /// <returns></returns>
        static public MCIPFilterObject Create(StorageCenter iSystemCom, string iUserName, uint iUserPriv, string iHostIP1, string iHostIP2, string iTimeStart, string iTimeEnd)
        {
            // Index is not sent; the new object's Index is read from the reply nodes instead.
            // UserPriv goes as a decimal string, so 2 becomes "2".
            Dictionary<string, string> lValues = new Dictionary<string, string>(6);
            lValues.Add(ATTRIBUTE_UserName, iUserName);
            lValues.Add(ATTRIBUTE_UserPriv, Convert.ToString(iUserPriv));
            lValues.Add(ATTRIBUTE_HostIP1, iHostIP1);
            lValues.Add(ATTRIBUTE_HostIP2, iHostIP2);
            lValues.Add(ATTRIBUTE_TimeStart, iTimeStart);
            lValues.Add(ATTRIBUTE_TimeEnd, iTimeEnd);

            XMLResult lResult = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, lValues);

            MCIPFilterObject lObject = null;

            // Null is returned when there is no result, when the error code is anything other than
            // NoError, or when no node list sits under "AccessIPFilter"; if several come back,
            // only the first is wrapped.
            if (lResult != null && lResult.ErrorCode == ErrorCode.NoError)
            {
                List<XmlNodeList> lNodes = lResult.GetChildNodes(OBJECT_XML_KEY);

                if ((lNodes != null) && (lNodes.Count > 0))
                {
                    lObject = new MCIPFilterObject(lNodes[0]);
                }
            }

            return lObject;
        }
        #endregion

        #region "Attribute" Functions

        /// <summary>
        /// Returns whatever DeleteObjectGeneric reports for this instance.
        /// </summary>
        public bool DeleteObject(StorageCenter iSystemCom)
        {
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// Deletes all objects on the system
        /// </summary>
        /// <param name="iSystemCom">The comm object</param>
        /// <returns></returns>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            // Starts true so an empty list reports success; &= turns it false on a failed delete
            // while the loop still tries every remaining object. With three filters where the
            // second fails, the value goes true, false, false, and the result is false.
            bool lRetVal = true;

            List<MCIPFilterObject> lList = GetBulk(iSystemCom);

            if (lList == null)
            {
                Logging.Logger.WriteError("Error getting mc IP filter objects from system");
                return false;
            }

            foreach (MCIPFilterObject lObj in lList)
            {
                lRetVal &= lObj.DeleteObject(iSystemCom);
            }

            return lRetVal;
        }
        #endregion

        #region "Attribute Properties"
		/// <summary>
		/// Each property reads or writes one attribute by the name constants above, converting
		/// through the matching typed base helper.
		/// </summary>
		public string HostIP1 {
            get
            {
                return GetAttributeString(ATTRIBUTE_HostIP1);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_HostIP1, value);
            }
        }
		public string HostIP2 {
            get
            {
                return GetAttributeString(ATTRIBUTE_HostIP2);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_HostIP2, value);
            }
        }
	  	/// <summary>
	  	/// Index has no setter: it is the key attribute from GetKeyAttributes, so callers can read
	  	/// it but not change it here.
	  	/// </summary>
	  	public uint Index {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
		public string TimeEnd {
            get
            {
                return GetAttributeString(ATTRIBUTE_TimeEnd);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_TimeEnd, value);
            }
        }
		public string TimeStart {
            get
            {
                return GetAttributeString(ATTRIBUTE_TimeStart);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_TimeStart, value);
            }
        }
		public string UserName {
            get
            {
                return GetAttributeString(ATTRIBUTE_UserName);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_UserName, value);
            }
        }
		/// <summary>
		/// Handled as a number here, while Create writes the same attribute as a decimal string.
		/// </summary>
		public uint UserPriv {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_UserPriv);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_UserPriv, value);
            }
        }
		#endregion
	}
}

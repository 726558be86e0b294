/*
 * Wraps one access-list record of a storage system, with type ACCESSLIST and XML key AccessFail,
 * as an object built from XML nodes and read or changed through named attributes. Get fetches one
 * record by its Index key. GetBulk fetches many and wraps each returned node list in a new
 * instance. DeleteAll chains the parameterless GetBulk with a DeleteObject call per item. The
 * constructor is private, so instances come only from these static fetch methods.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.MC
{
    public class MCAccessListObject : GalnorenObject
    {
        #region Constants

        protected static readonly string OBJECT_TYPE = "ACCESSLIST";
        /// <summary>
        /// Has no initializer, so it stays null, and null is what Get, GetBulk and GetObjectSubtype
        /// pass on as the subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "AccessFail";

        public static readonly string ATTRIBUTE_HostIP = "HostIP";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Password = "Password";
        public static readonly string ATTRIBUTE_Reason = "Reason";
        public static readonly string ATTRIBUTE_TimeStamp = "TimeStamp";
        public static readonly string ATTRIBUTE_UserName = "UserName";
        #endregion

        //Overrides for access to Get type functions
        protected override String GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override String GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            // Index is the only key attribute, which matches the single key entry Get builds. A
            // new list is returned on every call, so changes a caller makes to it do not carry
            // over to the next call.
            return new List<String>(1) { ATTRIBUTE_Index };
        }

        private MCAccessListObject(System.Xml.XmlNodeList iNodes) : base (iNodes)
        {

        }

        #region Get
        public static MCAccessListObject Get(StorageCenter iSystemCom, UInt32 iIndex, params String[] attributes)
        {
            Dictionary<string, string> keys = new Dictionary<String, String>(1);
            // The key value is the index as a decimal string, so an iIndex of 12 becomes the pair
            // Index = "12".
            keys.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GalnorenObject.GetInternal<MCAccessListObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keys, attributes);
        }

        /// <summary>
        /// Every other GetBulk overload ends up here. The result holds one object per node list, in
        /// the order GetBulkInternal returns them.
        /// </summary>
        public static List<MCAccessListObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<MCAccessListObject> objects = new List<MCAccessListObject>();
            List<XmlNodeList> nodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList nodeList in nodeLists)
            {
                objects.Add(new MCAccessListObject(nodeList));
            }

            return objects;
        }

        public static List<MCAccessListObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Null attributes and a null filter are passed straight through, and GetBulkInternal
            // decides what null means.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<MCAccessListObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<MCAccessListObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<MCAccessListObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region helpers
        public bool DeleteObject(StorageCenter iSystemCom)
        {
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// Fetches every record with the parameterless GetBulk, which uses no filter and a
        /// synchronous call, then deletes each record. An empty list deletes nothing and returns
        /// true.
        /// </summary>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            bool result = true;
            List<MCAccessListObject> list = GetBulk(iSystemCom);
            // If GetBulk yields null, the method logs an error and returns false before deleting
            // anything.
            if (list == null)
            {
                StorageCenterAPI.Logging.Logger.WriteError("Error getting access list objects from system");
                return false;
            }

            foreach(MCAccessListObject item in list)
            {
                // &= does not short-circuit, so DeleteObject still runs for every later item after
                // a failure, and a single false makes the overall result false.
                result &= item.DeleteObject(iSystemCom);
            }
            return result;
        }
        #endregion

        #region Properties
        //**************************************************
        public String HostIP
        {
            get { return GetAttributeString(ATTRIBUTE_HostIP); }

            set { SetAttributeString(ATTRIBUTE_HostIP, value); }
        }
        /// <summary>
        /// Has no setter, unlike the other properties here, and reads the key attribute that Get
        /// and GetKeyAttributes use.
        /// </summary>
        public UInt32 Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }
        public String Password
        {
            get { return GetAttributeString(ATTRIBUTE_Password); }

            set { SetAttributeString(ATTRIBUTE_Password, value); }
        }
        public String Reason
        {
            get { return GetAttributeString(ATTRIBUTE_Reason); }

            set { SetAttributeString(ATTRIBUTE_Reason, value); }
        }
        public String TimeStamp
        {
            get { return GetAttributeString(ATTRIBUTE_TimeStamp); }

            set { SetAttributeString(ATTRIBUTE_TimeStamp, value); }
        }
        public String UserName
        {
            get { return GetAttributeString(ATTRIBUTE_UserName); }

            set { SetAttributeString(ATTRIBUTE_UserName, value); }
        }
        //**************************************************
        #endregion
    }
}

using System;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.User
{
    /// <summary>
    /// Holds attributes of user group object
    /// </summary>
    public class UserGroupObject : GalnorenObject
    {
        /// <summary>
        /// Returns the object type
        /// </summary>
        /// <returns>object type</returns>
        protected override string GetObjectType()
        {
            // User groups use the same USER type as users. The subtype USER_USERGROUP tells them
            // apart for reads.
            return OBJECT_TYPE;
        }

        /// <summary>
        /// Returns the object subtype
        /// </summary>
        /// <returns>object subtype</returns>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Gets a list of key attribute
        /// </summary>
        /// <returns>list of key attribute</returns>
        protected override List<string> GetKeyAttributes()
        {
            // A group is identified by its Index alone. Its name is not part of the key.
            List<String> keys = new List<String>(1);
            keys.Add(ATTRIBUTE_Index);
            return keys;
        }

        /// <summary>
        /// Constructor - This gets called by bulk
        /// </summary>
        /// <param name="iNodes">XML nodes which contain attribute data at index 1</param>
        private UserGroupObject(System.Xml.XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Gets a user group object for a given index
        /// </summary>
        /// <param name="iSystemCom">Storage center object where configuration object is</param>
        /// <param name="iIndex">Index of object to get</param>
        /// <param name="attributes">Attributes to get</param>
        /// <returns>User group object</returns>
        public static UserGroupObject Get(StorageCenter iSystemCom, int iIndex, params string[] attributes)
        {
            // The key name must match GetKeyAttributes.
            Dictionary<String, String> key = new Dictionary<String, String>(1);
            // A negative iIndex is sent as text such as "-1". The Index property reads the value
            // back as a uint.
            key.Add(ATTRIBUTE_Index, iIndex.ToString());

            return GalnorenObject.GetInternal<UserGroupObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, key, attributes);
        }

        /// <summary>
        /// Returns array of user group objects which match a specified filter in bulk which include specified attributes
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group object is</param>
        /// <param name="iAttributes">Attributes to get</param>
        /// <param name="iFilter">Filter to limit which items are returned</param>
        /// <param name="iDoSync">Should the results of the get be synced to the xml repository</param>
        /// <returns>List of user group objects</returns>
        public static List<UserGroupObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            // The list is built fresh on every call, so an empty result gives an empty list rather
            // than null.
            List<UserGroupObject> lst = new List<UserGroupObject>();

            foreach (System.Xml.XmlNodeList nodes in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                lst.Add(new UserGroupObject(nodes));
            } // foreach

            return lst;
        }

        /// <summary>
        /// Returns array of user group objects in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group object is</param>
        /// <param name="iDoSync">Should the results of the get be synced to the xml repository</param>
        /// <returns>List of user group objects</returns>
        public static List<UserGroupObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        /// <summary>
        /// Returns array of user group objects which match a specified filter in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group object is</param>
        /// <param name="iFilter">Filter to limit which items are returned</param>
        /// <returns>List of user group objects</returns>
        public static List<UserGroupObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // This overload never asks for a sync.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Returns array of user group objects in bulk which includes specified attributes
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group object is</param>
        /// <param name="iAttributes">Attributes to get</param>
        /// <returns>List of user group objects</returns>
        public static List<UserGroupObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Returns array of user group objects in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group object is</param>
        /// <returns>List of user group objects</returns>
        public static List<UserGroupObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Gets a list of all user group objects with names matching the specified regular expression
        /// </summary>
        /// <param name="iSystemCom">Storage center object where configuration object is</param>
        /// <param name="iFilter">Filter to apply</param>
        /// <returns>List of group user objects where name matches the specified regular expression</returns>
        public static List<UserGroupObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            List<UserGroupObject> lst = new List<UserGroupObject>();

            // No attribute list is passed and no sync is requested. The XMLFilter entries decide
            // which groups are returned.
            foreach (System.Xml.XmlNodeList nodes in GalnorenObject.GetBulkInternalRegEx(iSystemCom, null, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                lst.Add(new UserGroupObject(nodes));
            } // foreach

            return lst;
        }

        /// <summary>
        /// Deletes the user group object from the system
        /// </summary>
        /// <param name="iSystemCom">Storage center object</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteObject(StorageCenter iSystemCom)
        {
            // The group is deleted through the generic delete inherited from the base class.
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// Deletes all user group objects from the system
        /// </summary>
        /// <param name="iSystemCom">Storage center object</param>
        /// <returns>true if successful, false otherwise</returns>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            // Starts as true. If there are no groups, nothing is deleted and the method returns
            // true.
            bool ret = true;

            // Every group on the system is fetched with no filter, so this deletes all of them.
            List<UserGroupObject> objs = GetBulk(iSystemCom);
            if (objs == null)
            {
                Logger.WriteError("Error getting user group objects from system");
                return false;
            }

            foreach (UserGroupObject obj in objs)
            {
                // The &= keeps the loop going after a failure. Every group is tried, and one
                // failure makes the result false.
                ret &= obj.DeleteObject(iSystemCom);
            } // foreach

            return ret;
        }

        /// <summary>
        /// Creates a new user group object.
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group will be created</param>
        /// <param name="iName">Name of user group</param>
        /// <returns>new user group object</returns>
        public static UserGroupObject Create(StorageCenter iSystemCom, string iName)
        {
            // Only the name is sent. Index is assigned on the server side.
            Dictionary<String, String> opts = new Dictionary<String, String>(1);
            opts.Add(ATTRIBUTE_Name, iName);
            // Only the type is passed here, with no subtype. This differs from
            // UserGroupMapObject.Create, which passes both.
            XMLResult res = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, opts);
            UserGroupObject obj = null;

            // A null result and an error code both end with a null return.
            if (res != null && res.ErrorCode == ErrorCode.NoError)
            {
                List<System.Xml.XmlNodeList> nodes = res.GetChildNodes(OBJECT_XML_KEY);
                // Only the first MCUserGroup element in the reply is used.
                if (nodes != null && nodes.Count > 0)
                {
                    obj = new UserGroupObject(nodes[0]);
                }
            }

            return obj;
        }
        #region object attributes
        /// <summary>
        /// Index of this user group
        /// </summary>
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// name
        /// </summary>
        public string Name
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
            // Setting Name changes the attribute on this object only. Create is the method that
            // sends a name to the server.
            set
            {
                SetAttributeString(ATTRIBUTE_Name, value);
            }
        }

        #endregion object attributes

        #region static attributes
        protected static readonly string OBJECT_TYPE = "USER";
        protected static readonly string OBJECT_SUBTYPE = "USER_USERGROUP";
        protected static readonly string OBJECT_XML_KEY = "MCUserGroup";

        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Name = "Name";
        
        #endregion static attributes
    } // UserGroupObject
} // StorageCenterAPI.User

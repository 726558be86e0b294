using System;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.User
{
    /// <summary>
    /// This object maps users to user groups
    /// </summary>
    public class UserGroupMapObject : GalnorenObject
    {
        /// <summary>
        /// Returns the object type
        /// </summary>
        /// <returns>object type</returns>
        protected override string GetObjectType()
        {
            // The subtype USER_USERMAP sets this object apart from plain users and from user
            // groups, which share the USER type.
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
            // A mapping is identified by its own Index alone, not by the pair of group and user it
            // links.
            List<String> keys = new List<string>(1);
            keys.Add(ATTRIBUTE_Index);
            return keys;
        }

        /// <summary>
        /// Constructor - This gets called by bulk
        /// </summary>
        /// <param name="iNodes">XML nodes which contain attribute data at index 1</param>
        private UserGroupMapObject(System.Xml.XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Gets a user group map object for a given index
        /// </summary>
        /// <param name="iSystemCom">Storage center object where configuration object is</param>
        /// <param name="iIndex">Index of object to get</param>
        /// <param name="attributes">Attributes to get</param>
        /// <returns>User group map object</returns>
        public static UserGroupMapObject Get(StorageCenter iSystemCom, int iIndex, params string[] attributes)
        {
            // The key name must match GetKeyAttributes.
            Dictionary<String, String> key = new Dictionary<String, String>(1);
            // A negative iIndex is sent as text such as "-1". The Index property reads the value
            // back as a uint.
            key.Add(ATTRIBUTE_Index, iIndex.ToString());

            return GalnorenObject.GetInternal<UserGroupMapObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, key, attributes);
        }

        /// <summary>
        /// Returns array of user group map objects which match a specified filter in bulk which include specified attributes
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group map object is</param>
        /// <param name="iAttributes">Attributes to get</param>
        /// <param name="iFilter">Filter to limit which items are returned</param>
        /// <param name="iDoSync">Should the results of the get be synced to the xml repository</param>
        /// <returns>List of user group map objects</returns>
        public static List<UserGroupMapObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            // The list is built fresh on every call, so an empty result gives an empty list rather
            // than null.
            List<UserGroupMapObject> lst = new List<UserGroupMapObject>();

            foreach (System.Xml.XmlNodeList nodes in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                lst.Add(new UserGroupMapObject(nodes));
            } // foreach

            return lst;
        }

        /// <summary>
        /// Returns array of user group map objects in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group map object is</param>
        /// <param name="iDoSync">Should the results of the get be synced to the xml repository</param>
        /// <returns>List of user group map objects</returns>
        public static List<UserGroupMapObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        /// <summary>
        /// Returns array of user group map objects which match a specified filter in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group map object is</param>
        /// <param name="iFilter">Filter to limit which items are returned</param>
        /// <returns>List of user group map objects</returns>
        public static List<UserGroupMapObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // This overload never asks for a sync.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Returns array of user group map objects in bulk which includes specified attributes
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group map object is</param>
        /// <param name="iAttributes">Attributes to get</param>
        /// <returns>List of user group map objects</returns>
        public static List<UserGroupMapObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Returns array of user group map objects in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group map object is</param>
        /// <returns>List of user group map objects</returns>
        public static List<UserGroupMapObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }


        /// <summary>
        /// Deletes the user group map object from the system
        /// </summary>
        /// <param name="iSystemCom">Storage center object</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteObject(StorageCenter iSystemCom)
        {
            // The object is deleted through the generic delete inherited from the base class.
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// Deletes all user group map objects from the system
        /// </summary>
        /// <param name="iSystemCom">Storage center object</param>
        /// <returns>true if successful, false otherwise</returns>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            // Starts as true. If there are no mappings, nothing is deleted and the method returns
            // true.
            bool ret = true;

            // All attributes are fetched, with no filter and no sync, so every mapping on the
            // system is a candidate for deletion.
            List<UserGroupMapObject> objs = GetBulk(iSystemCom);
            if (objs == null)
            {
                Logger.WriteError("Error getting user group map objects from system");
                return false;
            }

            foreach (UserGroupMapObject obj in objs)
            {
                // The &= keeps the loop going after a failure. Every mapping is tried, and one
                // failure is enough to make the overall result false.
                ret &= obj.DeleteObject(iSystemCom);
            } // foreach

            return ret;
        }

        /// <summary>
        /// Creates a new user group map object
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user group map will be created</param>
        /// <param name="iGroupID">Group containing user</param>
        /// <param name="iUserID">User in user group</param>
        /// <param name="iUserRights">User privileges - UserPrivileges enum</param>
        /// <returns>new user group map object</returns>
        public static UserGroupMapObject Create(StorageCenter iSystemCom, UInt32 iGroupID, UInt32 iUserID, UInt32 iUserRights)
        {
            // Exactly three attributes are sent. Index is left out, so the new mapping gets its
            // index from the server.
            Dictionary<String, String> opts = new Dictionary<String, String>(3);
            opts.Add(ATTRIBUTE_GroupID, Convert.ToString(iGroupID));
            opts.Add(ATTRIBUTE_UserID, Convert.ToString(iUserID));
            // Rights are sent as the plain decimal number given, for example 2 becomes "2". The
            // value is not checked against any enum here.
            opts.Add(ATTRIBUTE_UserRights, Convert.ToString(iUserRights));
            // Both type and subtype are passed. Without USER_USERMAP, the request would not say
            // that a mapping is wanted.
            XMLResult res = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, opts);
            UserGroupMapObject obj = null;

            // A null result and an error code both end with a null return. The caller has to check
            // for null.
            if (res != null && res.ErrorCode == ErrorCode.NoError)
            {
                List<System.Xml.XmlNodeList> nodes = res.GetChildNodes(OBJECT_XML_KEY);
                // If the reply carries more than one element, only the first is used.
                if (nodes != null && nodes.Count > 0)
                {
                    obj = new UserGroupMapObject(nodes[0]);
                }
            }

            return obj;
        }
        #region object attributes
        /// <summary>
        /// ptr to the user group object
        /// </summary>
        public uint GroupID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_GroupID);
            }
            // The setters for GroupID, UserID and UserRights change the attribute on this object.
            // They do not create a new mapping.
            set
            {
                SetAttributeUInt(ATTRIBUTE_GroupID, value);
            }
        }

        /// <summary>
        /// Index of this mapping
        /// </summary>
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// ptr to the user object
        /// </summary>
        public uint UserID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_UserID);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_UserID, value);
            }
        }

        /// <summary>
        /// Rights of the user within the group
        /// </summary>
        public uint UserRights
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_UserRights);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_UserRights, value);
            }
        }
        #endregion object attributes

        #region static attributes
        /// <summary>
        /// The subtype and XML key here differ from those of UserGroupObject, even though both use
        /// the USER type.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "USER";
        protected static readonly string OBJECT_SUBTYPE = "USER_USERMAP";
        protected static readonly string OBJECT_XML_KEY = "MCUserGroupUsr";

        public static readonly string ATTRIBUTE_GroupID = "GroupID";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_UserID = "UserID";
        public static readonly string ATTRIBUTE_UserRights = "UserRights";
        #endregion static attributes
    } // UserGroupMapObject
} // StorageCenterAPI.User

using System;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.User
{
    /// <summary>
    /// Holds attributes of user object
    /// </summary>
    public class UserObject : GalnorenObject
    {
        /// <summary>
        /// Returns the object type
        /// </summary>
        /// <returns>object type</returns>
        protected override string GetObjectType()
        {
            // Users share the USER type with groups and group mappings.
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
            // A user is identified by Index alone. UserLogin is not part of the key.
            List<String> keys = new List<String>(1);
            keys.Add(ATTRIBUTE_Index);
            return keys;
        }

        /// <summary>
        /// Constructor - This object is created either from the Get or bulk
        /// </summary>
        /// <param name="iNodes">XML containing attributes</param>
        private UserObject(System.Xml.XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>
        /// Gets a user object for a given index
        /// </summary>
        /// <param name="iSystemCom">Class instance</param>
        /// <param name="iIndex">Index of user object to get</param>
        /// <param name="attributes">Attributes to get. IF Attributes is null all attributes are returned</param>
        /// <returns>User object</returns>
        public static UserObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // Unlike the group lookups, iIndex here is a uint, so it cannot go negative.
            Dictionary<String, String> key = new Dictionary<String, String>(1);
            key.Add(ATTRIBUTE_Index, iIndex.ToString());

            // OBJECT_SUBTYPE is never assigned, so null is passed as the subtype on every read of
            // a user.
            return GalnorenObject.GetInternal<UserObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, key, attributes);
        }

        /// <summary>
        /// Returns array of user objects which match a specified filter in bulk which include specified attributes
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user object is</param>
        /// <param name="iAttributes">Attributes to get</param>
        /// <param name="iFilter">Filter to limit which items are returned</param>
        /// <param name="iDoSync">Should the results of the get be synced to the xml repository</param>
        /// <returns>List of user objects</returns>
        public static List<UserObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            // The list is built fresh on every call, so an empty result gives an empty list rather
            // than null.
            List<UserObject> lst = new List<UserObject>();

            foreach (System.Xml.XmlNodeList nodes in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                lst.Add(new UserObject(nodes));
            } // foreach

            return lst;
        }

        /// <summary>
        /// Returns array of user objects in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user object is</param>
        /// <param name="iDoSync">Should the results of the get be synced to the xml repository</param>
        /// <returns>List of user objects</returns>
        public static List<UserObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        /// <summary>
        /// Returns array of user objects which match a specified filter in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user object is</param>
        /// <param name="iFilter">Filter to limit which items are returned</param>
        /// <returns>List of user objects</returns>
        public static List<UserObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // This overload never asks for a sync.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Returns array of user objects in bulk which includes specified attributes
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user object is</param>
        /// <param name="iAttributes">Attributes to get</param>
        /// <returns>List of user objects</returns>
        public static List<UserObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Returns array of user objects in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user object is</param>
        /// <returns>List of user objects</returns>
        public static List<UserObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Gets a list of all user  objects with names matching the specified regular expression
        /// </summary>
        /// <param name="iSystemCom">Storage center object where configuration object is</param>
        /// <param name="iFilter">Filter to apply</param>
        /// <returns>List of user objects where name matches the specified regular expression</returns>
        public static List<UserObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            List<UserObject> lst = new List<UserObject>();

            // No attribute list is passed and no sync is requested. The XMLFilter entries decide
            // which users are returned.
            foreach (System.Xml.XmlNodeList nodes in GalnorenObject.GetBulkInternalRegEx(iSystemCom, null, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                lst.Add(new UserObject(nodes));
            } // foreach

            return lst;
        }

        /// <summary>
        /// Determines WhoIAm.  This is valid when the current user being used is a LDAP user
        /// </summary>
        /// <param name="iSystemCom">Storage center object</param>
        /// <returns>User object for logged in user</returns>
        public static UserObject WhoAmI(StorageCenter iSystemCom)
        {
            // The server is asked about the signed-in user. No index or login is supplied by the
            // caller.
            XMLResult res = NorvaNorFactory.WhoAmI(iSystemCom);

            // A null result or an error code makes the method return null.
            if (res != null && res.ErrorCode == ErrorCode.NoError)
            {
                List<System.Xml.XmlNodeList> nodes = res.GetChildNodes(OBJECT_XML_KEY);
                // The loop returns on its first pass, so only the first MCUser element is used. If
                // there are no elements, execution falls through to return null.
                foreach (System.Xml.XmlNodeList node in nodes)
                {
                    return new UserObject(node);
                } // foreach
            }

            return null;
        }

        /// <summary>
        /// Determines if the currently logged in user is an admin.  This is valid when current user being used is a LDAP user
        /// </summary>
        /// <param name="iSystemCom">Storage center object</param>
        /// <returns>True if the logged in user is an admin, false otherwise</returns>
        public static bool AmIAdministrator(StorageCenter iSystemCom)
        {
            // If WhoAmI gives no user, the answer is false. It does not throw.
            UserObject currentUser = WhoAmI(iSystemCom);
            if (currentUser == null)
            {
                return false;
            }
            // This is an exact equality test. A privilege value that combines Admin with any other
            // bits does not count as administrator.
            return currentUser.UserPrivileges == UserPrivileges.Admin;
        }

        /// <summary>
        /// Deletes all alerts
        /// </summary>
        /// <param name="iSystemCom">Storage center object</param>
        /// <returns>True if the command is successful, false otherwise</returns>
        public bool DeleteAllAlerts(StorageCenter iSystemCom)
        {
            // This runs the server method on this user object. The result is only the true/false
            // success value that RunMethod returns.
            return RunMethod(iSystemCom, METHOD_DeleteAllAlerts);
        }


        /// <summary>
        /// Deletes the user object from the system
        /// </summary>
        /// <param name="iSystemCom">Storage center object</param>
        /// <returns>True if successful, false otherwise</returns>
        public bool DeleteObject(StorageCenter iSystemCom)
        {
            // The user is deleted through the generic delete inherited from the base class.
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// Deletes all user objects from the system
        /// </summary>
        /// <param name="iSystemCom">Storage center object</param>
        /// <returns>true if successful, false otherwise</returns>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            // Starts as true. If there are no users, nothing is deleted and the method returns
            // true.
            bool ret = true;
            // Every user is fetched with no filter. That includes the account used for this
            // session if the server lists it.
            List<UserObject> objs = GetBulk(iSystemCom);
            if (objs == null)
            {
                Logger.WriteError("Error getting user objects from system");
                return false;
            }

            foreach (UserObject obj in objs)
            {
                // The &= keeps the loop going after a failure. Every user is tried, and one
                // failure makes the result false.
                ret &= obj.DeleteObject(iSystemCom);
            } // foreach

            return ret;
        }

        /// <summary>
        /// Creates a new reduced access user object
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user will be created</param>
        /// <param name="iName">Name of user</param>
        /// <param name="iPassword">Password of user</param>
        /// <returns>new user object</returns>
        public static UserObject Create(StorageCenter iSystemCom, string iName, string iPassword)
        {
            // No privilege attribute is sent, so the server sets the new user's privileges.
            Dictionary<String, String> opts = new Dictionary<String, String>(2);
            opts.Add(ATTRIBUTE_UserLogin, iName);
            opts.Add(ATTRIBUTE_UserPassword, iPassword);

            return Create(iSystemCom, opts);
        }

        /// <summary>
        /// Creates a new user object with the specified privileges
        /// </summary>
        /// <param name="iSystemCom">Storage center object where user will be created</param>
        /// <param name="iName">Name of user</param>
        /// <param name="iPassword">Password of user</param>
        /// <param name="iUserPriv">Privileges of user, see UserPrivileges enum</param>
        /// <returns>new user object</returns>
        public static UserObject Create(StorageCenter iSystemCom, string iName, string iPassword, UserPrivileges iUserPriv)
        {
            Dictionary<String, String> opts = new Dictionary<String, String>(3);
            opts.Add(ATTRIBUTE_UserLogin, iName);
            opts.Add(ATTRIBUTE_UserPassword, iPassword);
            // The "d" format writes the enum's underlying number rather than its name. For
            // example, a member with value 3 is sent as "3".
            opts.Add(ATTRIBUTE_UserPrivileges, iUserPriv.ToString("d"));

            return Create(iSystemCom, opts);
        }

        /// <summary>
        /// Creates a new object from the specified name/value pairs
        /// </summary>
        /// <param name="iSystemCom">Storage center object</param>
        /// <param name="opts">Attribute name/value pairs of the new user</param>
        /// <returns>New user object</returns>
        private static UserObject Create(StorageCenter iSystemCom, Dictionary<String, String> opts)
        {
            // Only the type is passed here, with no subtype, matching the null OBJECT_SUBTYPE.
            XMLResult res = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, opts);
            UserObject obj = null;

            // A null result and an error code both end with a null return. Callers of both public
            // Create overloads must check for null.
            if (res != null && res.ErrorCode == ErrorCode.NoError)
            {
                List<System.Xml.XmlNodeList> nodes = res.GetChildNodes(OBJECT_XML_KEY);
                // Only the first MCUser element in the reply is used.
                if (nodes != null && nodes.Count > 0)
                {
                    obj = new UserObject(nodes[0]);
                }
            }

            return obj;
        }

        #region object attributes
        
        /// <summary>
        /// Administrative status of account
        /// </summary>
        public AdminStatus AdminStatus
        {
            get
            {
                // The cast does not check the value. A number the enum does not define is returned
                // as an unnamed AdminStatus value.
                return (AdminStatus)GetAttributeUInt(ATTRIBUTE_AdminStatus);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_AdminStatus, (UInt32)value);
            }
        }

        /// <summary>
        /// Department which user works in
        /// </summary>
        public string Department
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Department);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Department, value);
            }
        }

        /// <summary>
        /// User main email address
        /// </summary>
        public string Email1
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Email1);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Email1, value);
            }
        }

        /// <summary>
        /// User secondary email address
        /// </summary>
        public string Email2
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Email2);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Email2, value);
            }
        }

        /// <summary>
        /// User alternate email address
        /// </summary>
        public string Email3
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Email3);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Email3, value);
            }
        }

        /// <summary>
        /// Index of the user object
        /// </summary>
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// Location of user
        /// </summary>
        public string Location
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Location);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Location, value);
            }
        }

        /// <summary>
        /// User notes
        /// </summary>
        public string Notes
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Notes);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Notes, value);
            }
        }

        /// <summary>
        /// Current operational status
        /// </summary>
        public OperStatus OperStatus
        {
            get
            {
                // This is read-only here. As with AdminStatus, an undefined number passes through
                // the cast unchanged.
                return (OperStatus)GetAttributeUInt(ATTRIBUTE_OperStatus);
            }
        }

        /// <summary>
        /// User main pager number
        /// </summary>
        public string Pager1
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Pager1);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Pager1, value);
            }
        }

        /// <summary>
        /// User secondary pager number
        /// </summary>
        public string Pager2
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Pager2);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Pager2, value);
            }
        }

        /// <summary>
        /// User alternate pager number
        /// </summary>
        public string Pager3
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Pager3);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Pager3, value);
            }
        }

        /// <summary>
        /// User main phone number
        /// </summary>
        public string PhoneNumber1
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_PhoneNum1);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_PhoneNum1, value);
            }
        }

        /// <summary>
        /// User secondary phone number
        /// </summary>
        public string PhoneNumber2
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_PhoneNum2);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_PhoneNum2, value);
            }
        }

        /// <summary>
        /// User alternate phone number
        /// </summary>
        public string PhoneNumber3
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_PhoneNum3);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_PhoneNum3, value);
            }
        }

        /// <summary>
        /// Idle time before user is timed out
        /// </summary>
        public uint SessionTimeout
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SessionTimeout);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_SessionTimeout, value);
            }
        }

        /// <summary>
        /// Users desired system units of measure preferences
        /// </summary>
        public SysUnits SysUnits
        {
            get
            {
                // The cast does not check the value in either direction. Undefined numbers pass
                // through unchanged.
                return (SysUnits)GetAttributeUInt(ATTRIBUTE_SysUnits);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_SysUnits, (UInt32)value);
            }
        }

        /// <summary>
        /// User title
        /// </summary>
        public string Title
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Title);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Title, value);
            }
        }

        /// <summary>
        /// User language preference
        /// </summary>
        public string UserLanguage
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_UserLanguage);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_UserLanguage, value);
            }
        }

        /// <summary>
        /// User login
        /// </summary>
        public string UserLogin
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_UserLogin);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_UserLogin, value);
            }
        }

        /// <summary>
        /// User password
        /// </summary>
        public string UserPassword
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_UserPassword);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_UserPassword, value);
            }
        }

        /// <summary>
        /// Current user list of privileges
        /// </summary>
        public UserPrivileges UserPrivileges
        {
            get
            {
                // The raw number is cast without a check, so AmIAdministrator compares exactly
                // what the server returned.
                return (UserPrivileges)GetAttributeUInt(ATTRIBUTE_UserPrivileges);
            }
            set
            {
                // The enum is stored as its underlying number, the same form that Create writes
                // with "d".
                SetAttributeUInt(ATTRIBUTE_UserPrivileges, (UInt32)value);
            }
        }

        /// <summary>
        /// User real name
        /// </summary>
        public string UserRealName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_UserRealName);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_UserRealName, value);
            }
        }
       
        #endregion object attributes

        #region static attributes
        protected static readonly string OBJECT_TYPE = "USER";
        /// <summary>
        /// This field has no initializer and stays null. Users are addressed by type and XML key
        /// only.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        /// <summary>
        /// MCUser is the element name that WhoAmI, Create and every read look for in replies.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "MCUser";

        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly string ATTRIBUTE_Department = "Department";
        public static readonly string ATTRIBUTE_Email1 = "Email1";
        public static readonly string ATTRIBUTE_Email2 = "Email2";
        public static readonly string ATTRIBUTE_Email3 = "Email3";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Location = "Location";
        public static readonly string ATTRIBUTE_Notes = "Notes";
        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        public static readonly string ATTRIBUTE_Pager1 = "Pager1";
        public static readonly string ATTRIBUTE_Pager2 = "Pager2";
        public static readonly string ATTRIBUTE_Pager3 = "Pager3";
        public static readonly string ATTRIBUTE_PhoneNum1 = "PhoneNum1";
        public static readonly string ATTRIBUTE_PhoneNum2 = "PhoneNum2";
        public static readonly string ATTRIBUTE_PhoneNum3 = "PhoneNum3";
        public static readonly string ATTRIBUTE_SessionTimeout = "SessionTimeout";
        public static readonly string ATTRIBUTE_SysUnits = "SysUnits";
        public static readonly string ATTRIBUTE_Title = "Title";
        public static readonly string ATTRIBUTE_UserLanguage = "UserLanguage";
        public static readonly string ATTRIBUTE_UserLogin = "UserLogin";
        public static readonly string ATTRIBUTE_UserPassword = "UserPassword";
        public static readonly string ATTRIBUTE_UserPrivileges = "UserPrivileges";
        public static readonly string ATTRIBUTE_UserRealName = "UserRealName";

        /// <summary>
        /// This is the method name that DeleteAllAlerts sends to the server through RunMethod.
        /// </summary>
        public static readonly string METHOD_DeleteAllAlerts = "DeleteAllAlerts";
        #endregion static attributes
    } // UserObject
} // StorageCenterAPI.User

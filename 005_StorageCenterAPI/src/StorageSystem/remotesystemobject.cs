/*
 * Represents a remote system entry, keyed only by its system serial number, that records the
 * access level granted to that system. Static Get and GetBulk overloads query the storage center
 * through the GalnorenObject helpers and wrap each returned node list in an instance. DeleteObject
 * and DeleteAll remove entries, and DeleteAll works through a fresh full listing. Create sends the
 * serial and access level, then builds an instance from the matching element of the reply.
 * AccessLevel can be read and set as an enum stored as a number, while SystemSN is read-only.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.StorageSystem
{
    public class RemoteSystemObject : GalnorenObject
    {

        /// <summary>
        /// Type name and reply element name shared by queries, creation and deletion.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "REMOTESYSCONFIG";
        /// <summary>
        /// Not assigned, so the subtype sent with every call is null.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "RemoteSysConfig";

        #region Standard Galnoren Object Attributes
        public static readonly string ATTRIBUTE_AccessLevel = "AccessLevel";
        public static readonly string ATTRIBUTE_SystemSN = "SystemSN";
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
            // The serial number alone identifies an entry, so Get needs only one key.
            return new List<string>(1) { ATTRIBUTE_SystemSN };
        }

        private RemoteSystemObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        public static RemoteSystemObject Get(StorageCenter iSystemCom,
                                                    uint iSystemComSN,
                                                    params string[] attributes)
        {
            Dictionary<string, string> iKeys = new Dictionary<string, string>(1);
            iKeys.Add(ATTRIBUTE_SystemSN, iSystemComSN.ToString());
            return GalnorenObject.GetInternal<RemoteSystemObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, iKeys, attributes);
        }

        public static List<RemoteSystemObject> GetBulk(StorageCenter iSystemCom,
                                                    string[] iAttributes,
                                                    Dictionary<string, string> iFilter,
                                                    bool iDoAsync)
        {
            List<RemoteSystemObject> remSys = new List<RemoteSystemObject>();
            List<XmlNodeList> nodeList = GalnorenObject.GetBulkInternal(iSystemCom,
                                                 iAttributes,
                                                 iFilter,
                                                 iDoAsync,
                                                 OBJECT_TYPE,
                                                 OBJECT_SUBTYPE,
                                                 OBJECT_XML_KEY);
            foreach (XmlNodeList nodeCol in nodeList)
            {
                remSys.Add(new RemoteSystemObject(nodeCol));
            }
            return remSys;
        }

        public static List<RemoteSystemObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<RemoteSystemObject> GetBulk(StorageCenter iSystemCom,
                                                    Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<RemoteSystemObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<RemoteSystemObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        public bool DeleteObject(StorageCenter iSystemCom)
        {
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// Stops at the first failed delete and sets an error text on the StorageCenter; entries
        /// removed before that stay removed.
        /// </summary>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            List<RemoteSystemObject> objs = RemoteSystemObject.GetBulk(iSystemCom);
            if (objs == null)
            {
                return false;
            }

            foreach (RemoteSystemObject obj in objs)
            {
                if (!obj.DeleteObject(iSystemCom))
                {
                    iSystemCom.ErrorString = "Error deleting all remote system objects";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns null unless the reply has no error code and contains an element whose name
        /// matches OBJECT_XML_KEY, compared without regard to case; the first such element becomes
        /// the new object.
        /// </summary>
        public static RemoteSystemObject Create(StorageCenter iSystemCom, uint iSystemComSN, RemoteSystemAccessLevel iAccessLevel)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>(2);
            attributes.Add(ATTRIBUTE_SystemSN, Convert.ToString(iSystemComSN));
            // The access level is sent as the enum's integer value in text form.
            attributes.Add(ATTRIBUTE_AccessLevel, Convert.ToString((int)iAccessLevel));

            XMLResult r = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, attributes);
            RemoteSystemObject newObject = null;
            if ((r != null) && (r.ErrorCode == ErrorCode.NoError))
            {
                foreach (XmlNode n in r.GetNodes())
                {

                    if (String.Compare(n.Name, OBJECT_XML_KEY, true) == 0)
                    {
                        newObject = new RemoteSystemObject(n.ChildNodes);
                        break;
                    }
                }
            }

            return newObject;
        }

        #region Attributes-AccessLevel
        /// <summary>
        /// Stored as an unsigned number; the getter casts it back to the enum without checking that
        /// the value belongs to a named member.
        /// </summary>
        public RemoteSystemAccessLevel AccessLevel
        {
            get
            {
                return (RemoteSystemAccessLevel)GetAttributeUInt(ATTRIBUTE_AccessLevel);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_AccessLevel, (uint)value);
            }
        }
        #endregion //Attributes-AccessLevel

        #region Attributes-SystemSN
        public uint SystemSN
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SystemSN);
            }
        }
        #endregion //Attributes-SystemSN
    }

}

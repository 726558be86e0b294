/*
 * Represents a remote controller entry, keyed by a system serial and a controller hardware serial,
 * that holds the IP address and port used to reach it. Get and GetBulk query the storage center
 * through the GalnorenObject helpers and wrap each returned node list in an instance. DeleteObject
 * removes one entry, and DeleteAll fetches every entry and deletes them one by one. Create builds
 * a new entry from four attribute values and reads the created record back out of the reply.
 * IPAddress and IPPort have setters; the serial numbers are read-only.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.StorageSystem
{
    public class RemoteControllerObject : GalnorenObject
    {

        /// <summary>
        /// Type name used when querying, creating and deleting these entries; OBJECT_XML_KEY names
        /// the reply element that holds one entry.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "REMOTECONTROLLERCONFIG";
        /// <summary>
        /// Left unassigned, so the subtype passed everywhere is null.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "RemoteControllerConfig";

        #region Standard Galnoren Object Attributes
        public static readonly string ATTRIBUTE_HardwareSN = "HardwareSN";
        public static readonly string ATTRIBUTE_IPAddress = "IPAddress";
        public static readonly string ATTRIBUTE_IPPort = "IPPort";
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
            // System serial comes before hardware serial, the same order in which Get adds them as
            // keys.
            return new List<string>(2) { ATTRIBUTE_SystemSN, ATTRIBUTE_HardwareSN };
        }

        private RemoteControllerObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// iControllerSN is stored under the HardwareSN attribute, which ControllerSN later reads
        /// back.
        /// </summary>
        public static RemoteControllerObject Get(StorageCenter iSystemCom,
                                                    uint iSystemComSN,
                                                    uint iControllerSN,
                                                    params string[] attributes)
        {
            Dictionary<string, string> iKeys = new Dictionary<string, string>(2);
            iKeys.Add(ATTRIBUTE_SystemSN, iSystemComSN.ToString());
            iKeys.Add(ATTRIBUTE_HardwareSN, iControllerSN.ToString());
            return GalnorenObject.GetInternal<RemoteControllerObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, iKeys, attributes);
        }

        /// <summary>
        /// Main bulk query that the other overloads forward to. They pass null for any attribute
        /// list or filter they omit, and false for the async flag unless iDoAsync is given.
        /// </summary>
        public static List<RemoteControllerObject> GetBulk(StorageCenter iSystemCom,
                                                    string[] iAttributes,
                                                    Dictionary<string, string> iFilter,
                                                    bool iDoAsync)
        {
            List<RemoteControllerObject> remObjs = new List<RemoteControllerObject>();
            List<XmlNodeList> nodeList = GalnorenObject.GetBulkInternal(iSystemCom,
                                                 iAttributes,
                                                 iFilter,
                                                 iDoAsync,
                                                 OBJECT_TYPE,
                                                 OBJECT_SUBTYPE,
                                                 OBJECT_XML_KEY);
            foreach (XmlNodeList nodeCol in nodeList)
            {
                remObjs.Add(new RemoteControllerObject(nodeCol));
            }
            return remObjs;
        }

        public static List<RemoteControllerObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<RemoteControllerObject> GetBulk(StorageCenter iSystemCom,
                                                    Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<RemoteControllerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<RemoteControllerObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        public bool DeleteObject(StorageCenter iSystemCom)
        {
            // Deletion is handled by the base class.
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// Deletes every entry returned by a full GetBulk with the async flag false. It stops at
        /// the first failure and records an error text on the StorageCenter; entries deleted before
        /// that stay deleted, and later ones stay in place.
        /// </summary>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            List<RemoteControllerObject> objs = RemoteControllerObject.GetBulk(iSystemCom);
            if (objs == null)
            {
                return false;
            }

            foreach (RemoteControllerObject obj in objs)
            {
                if (!obj.DeleteObject(iSystemCom))
                {
                    iSystemCom.ErrorString = "Error deleting all remote controller objects";
                    return false;
                }
            }

            return true;
        }

        private static RemoteControllerObject Create(StorageCenter iSystemCom, uint iSystemComSN, uint iControllerSN, string iIPAddress, uint iIPPort)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>(4);
            attributes.Add(ATTRIBUTE_SystemSN, Convert.ToString(iSystemComSN));
            attributes.Add(ATTRIBUTE_HardwareSN, Convert.ToString(iControllerSN));
            attributes.Add(ATTRIBUTE_IPAddress, iIPAddress);
            attributes.Add(ATTRIBUTE_IPPort, Convert.ToString(iIPPort));

            // All four values, including the port, are sent as text; for example, port 3260 goes
            // out as "3260".
            XMLResult r = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, attributes);
            RemoteControllerObject newObject = null;
            // A null reply, any error code, or a reply with no matching element all lead to a null
            // return.
            if ((r != null) && (r.ErrorCode == ErrorCode.NoError))
            {
                foreach (XmlNode n in r.GetNodes())
                {

                    // Element names are compared without regard to case, and only the first match
                    // is used.
                    if (String.Compare(n.Name, OBJECT_XML_KEY, true) == 0)
                    {
                        newObject = new RemoteControllerObject(n.ChildNodes);
                        break;
                    }
                }
            }

            return newObject;
        }

        #region Attributes-HardwareSN
        public uint ControllerSN
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_HardwareSN);
            }
        }
        #endregion //Attributes-HardwareSN

        #region Attributes-IPAddress
        public string IPAddress
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_IPAddress);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_IPAddress, value);
            }
        }
        #endregion //Attributes-IPAddress

        #region Attributes-IPPort
        public uint IPPort
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_IPPort);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_IPPort, value);
            }
        }
        #endregion //Attributes-IPPort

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

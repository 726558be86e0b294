/*
 * Wraps one UPS record held by a storage system, built from the XML nodes that the base class
 * helpers return. Get looks up a single record by its UPS number, and every GetBulk overload
 * funnels into the full one, which turns each returned node list into one object. The Create
 * overloads chain from string to IPAddress to a packed uint; the uint form sends the create
 * request and wraps the first returned node. DeleteAll loads every record and deletes each one,
 * and the properties read attribute values by the name constants declared here.
 */
using System;
using System.Collections.Generic; // for lists and dictionaries
using System.Xml;                 // apis to deal with xml
using System.Net;

using StorageCenterAPI.XML;       // apis to parse csc xml results
using StorageCenterAPI.Logging;   // apis for log files

namespace StorageCenterAPI.Platform
{
    ///////////////////////////////////////////////////////////////////////////////
    public class PlatformUPSObject : GalnorenObject
    {
        // object static constants
        protected static readonly string OBJECT_TYPE = @"eCos";
        protected static readonly string OBJECT_SUBTYPE = @"PlatformUPS";
        /// <summary>
        /// The XML key is the subtype name, so result nodes are found under the same name that the
        /// request used.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>
        /// These names serve both as keys sent to the system and as the names read back from
        /// returned XML, so each string must match the system's attribute name exactly.
        /// </summary>
        public static readonly string ATTRIBUTE_BatteryLife = @"BatteryLife";
        public static readonly string ATTRIBUTE_IpAddress = @"IpAddress";
        public static readonly string ATTRIBUTE_LastUpdate = @"LastUpdate";
        public static readonly string ATTRIBUTE_ModelNumber = @"ModelNumber";
        public static readonly string ATTRIBUTE_Name = @"Name";
        public static readonly string ATTRIBUTE_NetworkIpAddress = @"NetworkIpAddress";
        public static readonly string ATTRIBUTE_RawStatus = @"RawStatus";
        public static readonly string ATTRIBUTE_SerialNumber = @"SerialNumber";
        public static readonly string ATTRIBUTE_Status = @"Status";
        public static readonly string ATTRIBUTE_UPS = @"UPS";

        ///////////////////////////////////////////////////////////////////////////////
        // get the object type
        protected override string GetObjectType()       { return OBJECT_TYPE; }
        protected override string GetObjectSubtype()    { return OBJECT_SUBTYPE; }
        ///////////////////////////////////////////////////////////////////////////////
        // get the object key attributes
        protected override List<string> GetKeyAttributes() {
            // UPS is the only key attribute; Get builds its index from this same constant.
            return new List<string>(1) {
                ATTRIBUTE_UPS
            };
        }
        ///////////////////////////////////////////////////////////////////////////////
        private PlatformUPSObject(XmlNodeList iNodes) : base(iNodes) { }
        ///////////////////////////////////////////////////////////////////////////////
        public static PlatformUPSObject Get(StorageCenter iSystemCom, uint iUPS, params string[] attributes) {
            // setup key index
            Dictionary<string, string> indexValues = new Dictionary<string, string>(1);
            // The UPS number goes into the index as a decimal string, so 3 becomes "3".
            indexValues.Add(ATTRIBUTE_UPS, Convert.ToString(iUPS));
            // get the object from the system
            return GetInternal<PlatformUPSObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, indexValues, attributes);
        }
        ///////////////////////////////////////////////////////////////////////////////
        public static List<PlatformUPSObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync) {
            // build the return list
            List<PlatformUPSObject> returnValue = new List<PlatformUPSObject>();
            // get the bulk nodes for the collection defined bellow
            List<XmlNodeList> nodeInfoList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // create individual objects
            foreach(XmlNodeList nodes in nodeInfoList) {
                // The constructor is private, so instances come only from these factory methods,
                // each wrapping one node list.
                PlatformUPSObject obj = new PlatformUPSObject(nodes); // create the item from the node list
                // add the object to the list
                returnValue.Add(obj);
            }

            return returnValue;
        }
        ///////////////////////////////////////////////////////////////////////////////
        public static List<PlatformUPSObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) {
            // This overload and the ones below pass null for whatever they leave out; all except
            // this one run synchronously.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        ///////////////////////////////////////////////////////////////////////////////
        public static List<PlatformUPSObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        ///////////////////////////////////////////////////////////////////////////////
        public static List<PlatformUPSObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        ///////////////////////////////////////////////////////////////////////////////
        public static List<PlatformUPSObject> GetBulk(StorageCenter iSystemCom) {
            return GetBulk(iSystemCom, null, null, false);
        }
        ///////////////////////////////////////////////////////////////////////////////
        public static PlatformUPSObject Create(StorageCenter iSystemCom, uint iIPAddress) {
            Dictionary<string, string> attributes = new Dictionary<string, string>(1);
            // The packed IPv4 value is sent as a decimal string, so 0x0A01A8C0 goes out as
            // "167880896".
            attributes.Add(ATTRIBUTE_NetworkIpAddress, Convert.ToString(iIPAddress));

            XMLResult cccResult = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, attributes);
            // Failure is reported by returning null rather than throwing; a nonzero ErrorCode on
            // the result counts as failure.
            if (cccResult == null || cccResult.ErrorCode != 0) {
                return null;
            }
            PlatformUPSObject returnValue = null;
            // Only the first returned node list is used; if none comes back, null is returned even
            // though the request succeeded.
            List<XmlNodeList> nodeList = cccResult.GetChildNodes(OBJECT_XML_KEY);
            if (nodeList != null && nodeList.Count > 0) {
                returnValue = new PlatformUPSObject(nodeList[0]);
            }

            return returnValue;
        }
        ///////////////////////////////////////////////////////////////////////////////
        public static PlatformUPSObject Create(StorageCenter iSystemCom, System.Net.IPAddress iIPAddress) {
            // Stays 0 until the conversion below succeeds; an address that cannot be packed is
            // reported as an error and is not passed on to the uint overload.
            uint formatedIPV4Addr = 0x0;
            // convert the address bytes into a uint the hard way
            try {
                // A null address throws here and is reported as an error below.
                byte[] ipaddbytes = iIPAddress.GetAddressBytes();
                System.Text.StringBuilder ipString = new System.Text.StringBuilder();
                foreach (byte curByte in ipaddbytes) {
                    ipString.Insert(0, string.Format("{0:x2}", curByte));
                }
                // Base-16 Convert.ToUInt32 accepts the 0x prefix, so adding it does not change the
                // parsed value.
                ipString.Insert(0, @"0x");
                // An IPv6 address yields 16 bytes, 32 hex digits, which overflows a uint; the
                // catch below reports that as an error.
                formatedIPV4Addr = Convert.ToUInt32(ipString.ToString(),16);
            }
            catch {
                // The error is recorded on the StorageCenter instance, so callers must read
                // ErrorCode and ErrorString there after a null return.
                iSystemCom.ErrorCode = 999;
                iSystemCom.ErrorString = @"Invalid IP address passed to PlatformUPSObject create";
                return null;
            }

            // Only a value that converted successfully reaches the overload that sends the
            // request.
            return Create(iSystemCom, formatedIPV4Addr);
        }
        ///////////////////////////////////////////////////////////////////////////////
        public static PlatformUPSObject Create(StorageCenter iSystemCom, string iIPAddress) {
            // convert the string into a iIPAddress object if its valid and use the one var below
            System.Net.IPAddress ipAddr;
            // TryParse returns false for null or malformed text. It also accepts IPv6 text, which
            // then fails in the IPAddress overload with the same error.
            if (System.Net.IPAddress.TryParse(iIPAddress, out ipAddr)) {
                return Create(iSystemCom, ipAddr);
            } else {
                // error the string passed in is not an ip address
                iSystemCom.ErrorCode = 999;
                // The message is identical to the one in the IPAddress overload, so callers cannot
                // tell which step rejected the input.
                iSystemCom.ErrorString = @"Invalid IP address passed to PlatformUPSObject create";
                return null;
            }
        }
        ///////////////////////////////////////////////////////////////////////////////
        public bool DeleteObject(StorageCenter iSystemCom) {
            // Deletion is handled by the base class for this object's own record.
            return DeleteObjectGeneric(iSystemCom);
        }
        ///////////////////////////////////////////////////////////////////////////////
        // get all UPS objects and delete them
        public static bool DeleteAll(StorageCenter iSystemCom) {
            bool totalSuccess = true;

            // The system is asked for all records with no filter or attribute list, synchronously.
            List<PlatformUPSObject> allUPSes = GetBulk(iSystemCom);
            // A null list is logged and treated as failure, while an empty list skips the loop and
            // returns true.
            if (allUPSes == null) {
                Logger.WriteError(@"Error getting UPS objects from system");
                return false;
            }
            foreach (PlatformUPSObject ups in allUPSes) {
                // The &= operator still calls DeleteObject for every record after a failure, so
                // all deletions are attempted and the result is false if any one fails.
                totalSuccess &= ups.DeleteObject(iSystemCom);
            }

            return totalSuccess;
        }
        ///////////////////////////////////////////////////////////////////////////////
        public uint BatteryLife {
            // Numeric attributes go through GetAttributeUInt, and text attributes through
            // GetAttributeString.
            get { return GetAttributeUInt(ATTRIBUTE_BatteryLife); }
        }
        ///////////////////////////////////////////////////////////////////////////////
        public string IPAddress {
            get { return GetAttributeString(ATTRIBUTE_IpAddress); }
        }
        ///////////////////////////////////////////////////////////////////////////////
        public string LastUpdate {
            get { return GetAttributeString(ATTRIBUTE_LastUpdate); }
        }
        ///////////////////////////////////////////////////////////////////////////////
        public string ModelNumber {
            get { return GetAttributeString(ATTRIBUTE_ModelNumber); }
        }
        ///////////////////////////////////////////////////////////////////////////////
        public string Name {
            get { return GetAttributeString(ATTRIBUTE_Name); }
        }
        ///////////////////////////////////////////////////////////////////////////////
        public uint NetworkIPAddress {
            get { return GetAttributeUInt(ATTRIBUTE_NetworkIpAddress); }
            // NetworkIPAddress and RawStatus are the only properties with setters; both write
            // through SetAttributeUInt in the base class.
            set { SetAttributeUInt(ATTRIBUTE_NetworkIpAddress, value); }
        }
        ///////////////////////////////////////////////////////////////////////////////
        public uint RawStatus {
            get { return GetAttributeUInt(ATTRIBUTE_RawStatus); }
            set { SetAttributeUInt(ATTRIBUTE_RawStatus, value); }
        }
        ///////////////////////////////////////////////////////////////////////////////
        public string SerialNumber {
            get { return GetAttributeString(ATTRIBUTE_SerialNumber); }
        }
        ///////////////////////////////////////////////////////////////////////////////
        public string Status {
            get { return GetAttributeString(ATTRIBUTE_Status); }
        }
        ///////////////////////////////////////////////////////////////////////////////
        public uint UPS {
            // This is the key value, the same number Get takes as iUPS.
            get { return GetAttributeUInt(ATTRIBUTE_UPS); }
        }
    }
}

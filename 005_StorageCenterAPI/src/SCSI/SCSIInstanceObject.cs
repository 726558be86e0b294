/*
 * Wraps one SCSI_INSTANCE record, read from the storage system as XML, in an object whose typed
 * properties look up attributes by name. Get fetches one record by its Instance number and GetBulk
 * fetches many, and both pass this class's type, subtype and XML key to the inherited GetInternal
 * or GetBulkInternal. The three overrides report the same type, subtype and key attribute to the
 * base class, so those constants and the specifier built in Get must stay in step. Rescan sends a
 * named method call through the inherited RunMethod.
 */
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.SCSI
{
    public class SCSIInstanceObject : GalnorenObject
    {
        #region Static Definitions

        /// <summary>
        /// Static definition: OBJECT_TYPE = SCSI_INSTANCE
        /// </summary>
        protected static readonly string OBJECT_TYPE = "SCSI_INSTANCE";
        /// <summary>
        /// Static definition: OBJECT_SUBTYPE (not set)
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        /// <summary>
        /// Static definition: OBJECT_XML_KEY = Instance
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "Instance";

        #region Attributes
        /// <summary>
        /// Static definition: ATTRIBUTE_Alias = Alias
        /// </summary>
        public static readonly string ATTRIBUTE_Alias = "Alias";
        /// <summary>
        /// Static definition: ATTRIBUTE_Instance = Instance
        /// </summary>
        public static readonly string ATTRIBUTE_Instance = "Instance";
        /// <summary>
        /// Static definition: ATTRIBUTE_Notifications = Notifications
        /// </summary>
        public static readonly string ATTRIBUTE_Notifications = "Notifications";
        /// <summary>
        /// Static definition: ATTRIBUTE_SWIndex = SWIndex
        /// </summary>
        public static readonly string ATTRIBUTE_SWIndex = "SWIndex";
        /// <summary>
        /// Static definition: ATTRIBUTE_VendorVersion = VendorVersion
        /// </summary>
        public static readonly string ATTRIBUTE_VendorVersion = "VendorVersion";

        #endregion

        #region Methods

        /// <summary>
        /// Static definition: METHOD_Rescan = Rescan
        /// </summary>
        public static readonly string METHOD_Rescan = "Rescan";

        #endregion

        #endregion

        #region Implementation

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            // OBJECT_SUBTYPE is never assigned, so this returns null, and Get and GetBulk pass the
            // same null onward.
            return OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            // Instance is the only key attribute, matching the single entry Get puts in its
            // specifier; a key added here must also be added there.
            return new List<string>(1){ATTRIBUTE_Instance};
        }

        #endregion

        /// <summary>
        /// Private, so outside code cannot construct one directly; GetBulk hands it the XML nodes
        /// of one record.
        /// </summary>
        private SCSIInstanceObject(XmlNodeList iNodes) : base(iNodes)
        {

        }

        public static SCSIInstanceObject Get(StorageCenter iSystemCom, uint iInstance, params string[] attributes)
        {
            Dictionary<string, string> tSpecifier = new Dictionary<string, string>(1);
            // The key is sent as decimal text, e.g. iInstance 3 becomes the pair Instance = "3".
            tSpecifier.Add(ATTRIBUTE_Instance, iInstance.ToString());
            // attributes may be empty, as params allows, and is handed on unchanged.
            return GetInternal<SCSIInstanceObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, tSpecifier, attributes);
        }

        public static List<SCSIInstanceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            List<SCSIInstanceObject> tResult = new List<SCSIInstanceObject>();
            List<XmlNodeList> tResultXmlNodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // Each XmlNodeList holds one record, and the loop wraps them in order, giving one
            // object per list; an empty result gives an empty list.
            foreach (XmlNodeList tNodeList in tResultXmlNodeLists)
            {
                tResult.Add(new SCSIInstanceObject(tNodeList));
            }
            return tResult;
        }

        /// <summary>
        /// The shorter overloads fill unused arguments with null and iDoSync with false, except
        /// this one, which passes the caller's flag. A bare null as the second argument fits both
        /// the filter and the attribute overloads, so a caller must cast it.
        /// </summary>
        public static List<SCSIInstanceObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        public static List<SCSIInstanceObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<SCSIInstanceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<SCSIInstanceObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        public bool Rescan(StorageCenter iSystemCom)
        {
            // Returns whatever RunMethod reports for the Rescan method name; this method reads
            // nothing back into the object.
            return RunMethod(iSystemCom, METHOD_Rescan);
        }

        public string Alias
        {
            get { return GetAttributeString(ATTRIBUTE_Alias);}
        }

        public uint Instance
        {
            get { return GetAttributeUInt(ATTRIBUTE_Instance);}
        }

        public bool Notifications
        {
            // Notifications is read through GetAttributeBool, while Instance and SWIndex use
            // GetAttributeUInt; changing a property's type means switching to the matching getter.
            get { return GetAttributeBool(ATTRIBUTE_Notifications);}
        }

        public uint SWIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_SWIndex);}
        }

        public string VendorVersion
        {
            get { return GetAttributeString(ATTRIBUTE_VendorVersion);}
        }
    }
}

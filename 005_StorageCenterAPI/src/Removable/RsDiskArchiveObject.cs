using System;
using System.Xml;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using System.Net.NetworkInformation;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Removable
{
    /// <summary>
    /// Client-side view of a disk archive on the array. Unlike the crypt key types, it is keyed by
    /// CreateSystemIndex together with CreateSystemUID. This class offers no Create method.
    /// </summary>
    public class RsDiskArchiveObject : GalnorenObject
    {
        /// <summary>
        /// objectType and objectSubtype are defined as class level static members as
        /// the variables used to create new objects are values that are know and not
        /// instance specific.  They are also carried into each object as this class
        /// is inherited from the GalnorenObject class.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "RSDISKARCHIVE";
        protected static readonly string OBJECT_SUBTYPE = null;
        /// <summary>
        /// The XML key's capitalisation differs from OBJECT_TYPE and must match the element name in
        /// the array's replies exactly.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "RSDiskArchive";

        /// <summary>
        /// GetObjectType()FromContents
        /// Simple overrides tell the base what values to use for this object
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// GetKeyAttributes
        /// For GalnorenObjects that use an attribute or set of attributes
        /// as the unique key, create the set of attributes to use as the
        /// key as strings and send along with the other identifiers.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            // The two attributes together form the unique key. Their order here matches the order
            // in which Get adds them.
            return new List<string>(2){
                ATTRIBUTE_CreateSystemIndex,
                ATTRIBUTE_CreateSystemUID
            };
        }


        #region Attribute names

        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_CreateSystemIndex = "CreateSystemIndex";
        public static readonly string ATTRIBUTE_CreateSystemUID = "CreateSystemUID";
        public static readonly string ATTRIBUTE_DiskSize = "DiskSize";
        public static readonly string ATTRIBUTE_Name = "Name";
        public static readonly string ATTRIBUTE_Purpose = "Purpose";

        #endregion

        /// <summary>
        /// Internal constructor called from bulk requests.
        /// </summary>
        private RsDiskArchiveObject(XmlNodeList iNodes) : base(iNodes) { }

        /// <summary>
        /// Get
        /// Gets and returns one object of the type RsDiskArchiveObject from the Storage Center if it exists.
        /// The numeric values of CreateSystemIndex and CreateSystemUID are used the to identify the object.
        /// If none exists null is returned.
        /// </summary>
        /// <param name = "attributes "> The comma delimted list of attributes to retrieve.</param>
        public static RsDiskArchiveObject Get(StorageCenter iSystemCom, uint iCreateSystemIndex, uint iCreateSystemUID, params string[] attributes)
        {
            // Both key values are required. Each is sent as its decimal string; for example, index
            // 3 and UID 70 become "3" and "70".
            Dictionary<string, string> keysToGet = new Dictionary<string, string>(2);
            keysToGet.Add(ATTRIBUTE_CreateSystemIndex, iCreateSystemIndex.ToString());
            keysToGet.Add(ATTRIBUTE_CreateSystemUID, iCreateSystemUID.ToString());

            // Unlike the other Get methods, this one passes the key dictionary, so the lookup
            // targets one specific archive.
            return GetInternal<RsDiskArchiveObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keysToGet, attributes);
        }

        /// <summary>
        /// GetBulk
        /// GetBulk will retrieve objects of type RsDiskArchiveObject from the StorageCenter specified by iSystemCom.
        /// If the iAttributes parameter is null, then the list of objects will be populated with the default attributes.
        /// If the iAttributes parameter contains attributes then the list of objects
        /// will only contain these attributes.
        /// If the iFilter parameter is null, then all retrieve all objects of type RsDiskArchiveObject.  If
        /// the Filter parameter contains parameters then bulk get will only retrieve objects that contain the specified
        /// attribute values.  Example - a Filter parameter with {"Id", "1"} would retrieve only objects where the
        /// attribute "Id" was equal to 1.
        /// The iDoAsync parameter is used to determine if the call will use the Blocking or Non-blocking form of the
        /// Rest web umbrella call.  The Non-blocking form should be used when possible
        /// </summary>
        ///
        /// <param name="iAttributes">An array of attributes to retrieve specified as strings.  If a null (empty) array
        /// is specified then the default attribute set is retrieve.
        /// </param>
        public static List<RsDiskArchiveObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes,
             Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // The returned list is never null. A failed call yields an empty list.
            List<RsDiskArchiveObject> retList = new List<RsDiskArchiveObject>();

            List<XmlNodeList> tempList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE,
                OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // A null bulk result is only logged, so a failure looks the same as finding no
            // archives.
            if (null == tempList)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (XmlNodeList nl in tempList)
                {
                    retList.Add(new RsDiskArchiveObject(nl));
                }
            }

            return retList;
        }

        /// <summary>
        ////	GetBulk
        ////	With/without attributes to include in Bulk Get, with/without Filter,
        ////	with/without Do Async
        /// </summary>
        public static List<RsDiskArchiveObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        public static List<RsDiskArchiveObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // The filter-only overload always uses the blocking form of the call.
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<RsDiskArchiveObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<RsDiskArchiveObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }


        /// <summary>
        /// DeleteObject
        /// Method to Delete object specified by current instance.
        /// </summary>
        /// <returns>
        /// 			true on success, false on error
        /// </returns>
        public bool DeleteObject(StorageCenter iSystemObj)
        {
            // The base identifies which archive to delete using the key attributes listed in
            // GetKeyAttributes.
            return DeleteObjectGeneric(iSystemObj);
        }
        #region Accessors for object properties

        public uint CountValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_CountValue); }
        }

        public uint CreateSystemIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_CreateSystemIndex); }
        }

        public uint CreateSystemUID
        {
            get { return GetAttributeUInt(ATTRIBUTE_CreateSystemUID); }
        }

        public long DiskSize
        {
            // DiskSize is read as a long, unlike the uint counters, so sizes above the uint range
            // are kept intact.
            get { return GetAttributeLong(ATTRIBUTE_DiskSize); }
        }

        public string Name
        {
            get { return GetAttributeString(ATTRIBUTE_Name); }
            // Changes only the local attribute value. Nothing in this class sends it to the array.
            set { SetAttributeString(ATTRIBUTE_Name, value); }
        }

        public uint Purpose
        {
            get { return GetAttributeUInt(ATTRIBUTE_Purpose); }
        }


        #endregion
    }

}

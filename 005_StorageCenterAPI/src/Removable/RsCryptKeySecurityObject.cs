using System;
using System.Xml;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using System.Net.NetworkInformation;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Removable
{
    /// <summary>
    /// Client-side view of the array's crypt key security object. Like the key control, it has no
    /// key attributes and is identified by type alone.
    /// </summary>
    public class RsCryptKeySecurityObject : GalnorenObject
    {

        /// <summary>
        /// objectType and objectSubtype are defined as class level static members as
        /// the variables used to create new objects are values that are know and not
        /// instance specific.  They are also carried into each object as this class
        /// is inherited from the GalnorenObject class.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "CRYPTKEYSECURITY";
        /// <summary>
        /// A null subtype goes unchanged to the get, bulk get and create calls.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = null;
        protected static readonly string OBJECT_XML_KEY = "CryptKeySecurity";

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
            // No key attributes, so deleting an instance depends on how the base identifies an
            // object when this list is empty.
            return new List<string>(0);
        }


        #region Attribute names

        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_RemoteSystem = "RemoteSystem";
        public static readonly string ATTRIBUTE_SecurityKey = "SecurityKey";

        #endregion

        /// <summary>
        /// Internal constructor called from bulk requests.
        /// </summary>
        private RsCryptKeySecurityObject(XmlNodeList iNodes) : base(iNodes) { }

        /// <summary>
        /// Get
        /// Gets and returns one object of the type RsCryptKeySecurityObject from the Storage Center if it exists.
        /// If none exists null is returned.
        /// </summary>
        /// <param name = "attributes "> The comma delimted list of attributes to retrieve.</param>
        public static RsCryptKeySecurityObject Get(StorageCenter iSystemCom, params string[] attributes)
        {
            // Sends no key values, so it always asks for the type's single or first object.
            return GetInternal<RsCryptKeySecurityObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, null, attributes);
        }

        /// <summary>
        /// GetBulk
        /// GetBulk will retrieve objects of type RsCryptKeySecurityObject from the StorageCenter specified by iSystemCom.
        /// If the iAttributes parameter is null, then the list of objects will be populated with the default attributes.
        /// If the iAttributes parameter contains attributes then the list of objects
        /// will only contain these attributes.
        /// If the iFilter parameter is null, then all retrieve all objects of type RsCryptKeySecurityObject.  If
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
        public static List<RsCryptKeySecurityObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes,
             Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // Callers get an empty list, never null, when nothing comes back.
            List<RsCryptKeySecurityObject> retList = new List<RsCryptKeySecurityObject>();

            List<XmlNodeList> tempList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE,
                OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // A null result is logged and otherwise treated the same as zero matches.
            if (null == tempList)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (XmlNodeList nl in tempList)
                {
                    // One object is built per XmlNodeList returned by the bulk call.
                    retList.Add(new RsCryptKeySecurityObject(nl));
                }
            }

            return retList;
        }

        /// <summary>
        ////	GetBulk
        ////	With/without attributes to include in Bulk Get, with/without Filter,
        ////	with/without Do Async
        /// </summary>
        public static List<RsCryptKeySecurityObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        public static List<RsCryptKeySecurityObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // The filter-only overload always uses the blocking form of the call.
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<RsCryptKeySecurityObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<RsCryptKeySecurityObject> GetBulk(StorageCenter iSystemCom)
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
            return DeleteObjectGeneric(iSystemObj);
        }

        /// <summary>
        /// Create
        /// Create a new RsCryptKeySecurityObject.
        /// </summary>
        public static RsCryptKeySecurityObject Create(StorageCenter iSystemObj, long remoteSystem,
              string securityKey)
        {
            Dictionary<string, string> argsToObjectFactory = new Dictionary<string, string>();

            // remoteSystem is a long here, but the RemoteSystem property reads the value back as a
            // uint.
            argsToObjectFactory.Add(ATTRIBUTE_RemoteSystem, Convert.ToString(remoteSystem));
            // securityKey is added as given, with no check. A null value is passed straight to the
            // factory.
            argsToObjectFactory.Add(ATTRIBUTE_SecurityKey, securityKey);

            XMLResult xmlResult = NorvaNorFactory.CreateObject(iSystemObj, OBJECT_TYPE, OBJECT_SUBTYPE, argsToObjectFactory);

            RsCryptKeySecurityObject retValue = null;
            // Returns null on a null result or a nonzero ErrorCode. Callers must check for null.
            if (xmlResult != null && xmlResult.ErrorCode == 0)
            {
                List<XmlNodeList> childNodeList = xmlResult.GetChildNodes(OBJECT_XML_KEY);

                if (childNodeList != null && childNodeList.Count > 0)
                {
                    // Only the first node set returned under the XML key is used.
                    retValue = new RsCryptKeySecurityObject(childNodeList[0]);
                }
            }

            return retValue;
        }

        #region Accessors for object properties

        public uint CountValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_CountValue); }
        }

        public uint RemoteSystem
        {
            get { return GetAttributeUInt(ATTRIBUTE_RemoteSystem); }
        }

        public string SecurityKey
        {
            get { return GetAttributeString(ATTRIBUTE_SecurityKey); }
            // Changes the local attribute value through SetAttributeString. Nothing in this class
            // sends it to the array.
            set { SetAttributeString(ATTRIBUTE_SecurityKey, value); }
        }


        #endregion
    }

}

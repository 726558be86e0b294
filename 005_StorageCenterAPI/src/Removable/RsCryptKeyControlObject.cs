using System;
using System.Xml;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using System.Net.NetworkInformation;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Removable
{
    /// <summary>
    /// Client-side view of the array's crypt key control object. It has no key attributes, so Get
    /// sends no key values and identifies the object by type alone.
    /// </summary>
    public class RsCryptKeyControlObject : GalnorenObject
    {
        /// <summary>
        /// objectType and objectSubtype are defined as class level static members as
        /// the variables used to create new objects are values that are know and not
        /// instance specific.  They are also carried into each object as this class
        /// is inherited from the GalnorenObject class.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "RSCRYPTKEYCONTROL";
        /// <summary>
        /// A null subtype is passed unchanged to every base call (get, bulk get, create), so all
        /// requests carry only the type.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = null;
        protected static readonly string OBJECT_XML_KEY = "CryptKeyControl";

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
            // An empty key list means the object is addressed by type alone. Adding names here
            // would change how DeleteObjectGeneric and the method calls identify the instance.
            return new List<string>(0);
        }


        #region Attribute names

        public static readonly string ATTRIBUTE_CompressionType = "CompressionType";
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_DecodeCount = "DecodeCount";
        public static readonly string ATTRIBUTE_EncodeCount = "EncodeCount";
        public static readonly string ATTRIBUTE_EncryptionKey = "EncryptionKey";
        public static readonly string ATTRIBUTE_EncryptionType = "EncryptionType";
        public static readonly string ATTRIBUTE_LastDecode = "LastDecode";
        public static readonly string ATTRIBUTE_LastEncode = "LastEncode";
        public static readonly string ATTRIBUTE_LastRemoteFetch = "LastRemoteFetch";
        public static readonly string ATTRIBUTE_OriginalSystem = "OriginalSystem";
        public static readonly string ATTRIBUTE_OrigSysUID = "OrigSysUID";
        public static readonly string ATTRIBUTE_RemoteFetchCount = "RemoteFetchCount";

        #endregion

        /// <summary>
        /// Internal constructor called from bulk requests.
        /// </summary>
        private RsCryptKeyControlObject(XmlNodeList iNodes) : base(iNodes) { }

        /// <summary>
        /// Get
        /// Gets and returns one object of the type RsCryptKeyControlObject from the Storage Center if it exists.
        /// If none exists null is returned.
        /// </summary>
        /// <param name = "attributes "> The comma delimted list of attributes to retrieve.</param>
        public static RsCryptKeyControlObject Get(StorageCenter iSystemCom, params string[] attributes)
        {
            // Passes null for the key dictionary because this type has no key attributes. The base
            // decides which match is returned when several exist.
            return GetInternal<RsCryptKeyControlObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, null, attributes);
        }

        /// <summary>
        /// GetBulk
        /// GetBulk will retrieve objects of type RsCryptKeyControlObject from the StorageCenter specified by iSystemCom.
        /// If the iAttributes parameter is null, then the list of objects will be populated with the default attributes.
        /// If the iAttributes parameter contains attributes then the list of objects
        /// will only contain these attributes.
        /// If the iFilter parameter is null, then all retrieve all objects of type RsCryptKeyControlObject.  If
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
        public static List<RsCryptKeyControlObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes,
             Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // Starts with an empty list so callers always get a list back, never null, even when
            // the bulk call fails.
            List<RsCryptKeyControlObject> retList = new List<RsCryptKeyControlObject>();

            List<XmlNodeList> tempList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE,
                OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // A null result from GetBulkInternal is only logged. The caller cannot tell it apart
            // from a query that matched nothing.
            if (null == tempList)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (XmlNodeList nl in tempList)
                {
                    // Each XmlNodeList holds the attribute nodes of one object, so the list count
                    // equals the number of objects returned.
                    retList.Add(new RsCryptKeyControlObject(nl));
                }
            }

            return retList;
        }

        /// <summary>
        ////	GetBulk
        ////	With/without attributes to include in Bulk Get, with/without Filter,
        ////	with/without Do Async
        /// </summary>
        public static List<RsCryptKeyControlObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        public static List<RsCryptKeyControlObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // The filter-only overload always uses the blocking form of the call.
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<RsCryptKeyControlObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<RsCryptKeyControlObject> GetBulk(StorageCenter iSystemCom)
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
        /// Create a new RsCryptKeyControlObject.
        /// </summary>
        public static RsCryptKeyControlObject Create(StorageCenter iSystemObj, long originalSystem,
              EncryptionType encryptionType)
        {
            Dictionary<string, string> argsToObjectFactory = new Dictionary<string, string>();

            // Attribute values go to the factory as strings. For example, originalSystem 12 is
            // sent as "12".
            argsToObjectFactory.Add(ATTRIBUTE_OriginalSystem, Convert.ToString(originalSystem));
            // The enum is sent as its numeric value, not its name, so the enum's numbers must stay
            // in step with the values the array expects.
            argsToObjectFactory.Add(ATTRIBUTE_EncryptionType, Convert.ToString((int)encryptionType));

            XMLResult xmlResult = NorvaNorFactory.CreateObject(iSystemObj, OBJECT_TYPE, OBJECT_SUBTYPE, argsToObjectFactory);

            RsCryptKeyControlObject retValue = null;
            // Both a null result and a nonzero ErrorCode end with null being returned. No
            // exception reaches the caller.
            if (xmlResult != null && xmlResult.ErrorCode == 0)
            {
                List<XmlNodeList> childNodeList = xmlResult.GetChildNodes(OBJECT_XML_KEY);

                // Only the first returned node set becomes the new object. Any others are ignored.
                if (childNodeList != null && childNodeList.Count > 0)
                {
                    retValue = new RsCryptKeyControlObject(childNodeList[0]);
                }
            }

            return retValue;
        }

        #region Method Calls
        /// <summary>
        /// The name of the server-side method is sent as a string, so it must match the array's
        /// method name exactly.
        /// </summary>
        public static readonly string METHOD_GenRandomKey = "GenRandomKey";
        /// <summary>
        /// Asks the array to generate a new random key for this instance. Returns the success flag
        /// from RunMethod. The instance's cached attributes, such as EncryptionKey, are not
        /// refreshed here.
        /// </summary>
        public bool GenRandomKey(StorageCenter iSystemObj)
        {
            return RunMethod(iSystemObj, METHOD_GenRandomKey);
        }



        #endregion
        #region Accessors for object properties

        public CompressionType CompressionType
        {
            // The uint read from the array is cast to the enum without a range check, so an
            // unknown value produces an undefined enum member.
            get { return (CompressionType)GetAttributeUInt(ATTRIBUTE_CompressionType); }
            set { SetAttributeUInt(ATTRIBUTE_CompressionType, (uint)value); }
        }

        public uint CountValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_CountValue); }
        }

        public uint DecodeCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_DecodeCount); }
        }

        public uint EncodeCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_EncodeCount); }
        }

        public string EncryptionKey
        {
            get { return GetAttributeString(ATTRIBUTE_EncryptionKey); }
        }

        public EncryptionType EncryptionType
        {
            get { return (EncryptionType)GetAttributeUInt(ATTRIBUTE_EncryptionType); }
            set { SetAttributeUInt(ATTRIBUTE_EncryptionType, (uint)value); }
        }

        public string LastDecode
        {
            get { return GetAttributeString(ATTRIBUTE_LastDecode); }
        }

        public string LastEncode
        {
            get { return GetAttributeString(ATTRIBUTE_LastEncode); }
        }

        public string LastRemoteFetch
        {
            get { return GetAttributeString(ATTRIBUTE_LastRemoteFetch); }
        }

        /// <summary>
        /// Create takes originalSystem as a long, but this property reads it back as a uint.
        /// </summary>
        public uint OriginalSystem
        {
            get { return GetAttributeUInt(ATTRIBUTE_OriginalSystem); }
        }

        public uint OrigSysUID
        {
            get { return GetAttributeUInt(ATTRIBUTE_OrigSysUID); }
        }

        public uint RemoteFetchCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_RemoteFetchCount); }
        }


        #endregion
    }

}

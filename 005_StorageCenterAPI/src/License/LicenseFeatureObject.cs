using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.License
{
    /// <summary>
    /// License Feature API object
    /// </summary>
    public class LicenseFeatureObject : GalnorenObject
    {
        /// <summary>
        /// Type name sent to the management interface for every query on this class; GetObjectType
        /// returns it so base-class operations address the same object kind.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "LICENSEFEATURE";
        /// <summary>
        /// Never assigned, so it stays null: licence features have no subtype, unlike the
        /// JBOD_MANAGER objects.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        /// <summary>
        /// Element name the bulk and single queries look for in the XML response.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "LicenseFeature";

        // Attributes
        public static readonly string ATTRIBUTE_Attr1 = "Attr1";
        public static readonly string ATTRIBUTE_Attr2 = "Attr2";
        public static readonly string ATTRIBUTE_Attr3 = "Attr3";
        public static readonly string ATTRIBUTE_Attr4 = "Attr4";
        public static readonly string ATTRIBUTE_Attr5 = "Attr5";
        public static readonly string ATTRIBUTE_Attr6 = "Attr6";
        public static readonly string ATTRIBUTE_Enabled = "Enabled";
        public static readonly string ATTRIBUTE_ExpireDate = "ExpireDate";
        public static readonly string ATTRIBUTE_Feature = "Feature";
        public static readonly string ATTRIBUTE_Name = "Name";

        protected override string GetObjectType() { return OBJECT_TYPE; }

        protected override string GetObjectSubtype() { return OBJECT_SUBTYPE; }

        /// <summary>
        /// Feature alone identifies a licence feature, which is why Feature has no setter while the
        /// other attributes do.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Feature };
        }

        private LicenseFeatureObject(XmlNodeList iNodes)
            : base(iNodes)
        { }

        /// <summary>
        /// Get one LicenseFeatureObject identified by its feature attribute.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter system communication object</param>
        /// <param name="iFeature">feature attribute of LicenseFeatureObject</param>
        /// <param name="attributes">optional list of attributes to collect - default try to get all available attributes</param>
        /// <exception cref="GalnorenAPIException">On unrecoverable error</exception>
        /// <exception cref="GalnorenAPIDataException">LicenseFeatureObject request failed due to an API related reason</exception>
        /// <returns>The associated LicenseFeatureObject object or null</returns>
        public static LicenseFeatureObject Get(StorageCenter iSystemCom, uint iFeature, params string[] attributes)
        {
            // Capacity of one matches the single key attribute; the filter must name exactly the
            // key so the query selects one record.
            var filter = new Dictionary<string, string>(1);
            // Key values go over the wire as decimal text, e.g. feature 12 becomes "12".
            filter.Add(ATTRIBUTE_Feature, System.Convert.ToString(iFeature));

            // The documented return allows null, so callers must check the result before using it.
            return GetInternal<LicenseFeatureObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Get a previously unloaded list of LicenseFeatureObject objects.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter system communication object</param>
        /// <param name="iAttributes">optional list of attributes to collect - default try to get all available attributes</param>
        /// <param name="iFilter">optional filter to apply to command request - default empty</param>
        /// <param name="iDoAsync">execute query in parallel if true</param>
        /// <exception cref="GalnorenAPIException">On unrecoverable error</exception>
        /// <exception cref="GalnorenAPIDataException">LicenseFeatureObject request failed due to an API related reason</exception>
        /// <returns>Requested list of LicenseFeatureObject objects</returns>
        public static List<LicenseFeatureObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            var list = new List<LicenseFeatureObject>();

            // Each response is the node list of one feature; an empty response list gives an empty
            // list, not null.
            var responses = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (var nodes in responses)
            {
                list.Add(new LicenseFeatureObject(nodes));
            }

            return list;
        }
        /// <summary>
        /// Passing null attributes and filter asks for all attributes of every feature.
        /// </summary>
        public static List<LicenseFeatureObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
        /// <summary>
        /// Filtered and attribute-limited overloads always run the query sequentially.
        /// </summary>
        public static List<LicenseFeatureObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
        public static List<LicenseFeatureObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
        public static List<LicenseFeatureObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }

        // Properties
        public uint Attr1
        {
            get { return GetAttributeUInt(ATTRIBUTE_Attr1); }
            set { SetAttributeUInt(ATTRIBUTE_Attr1, value); }
        }
        public uint Attr2
        {
            get { return GetAttributeUInt(ATTRIBUTE_Attr2); }
            set { SetAttributeUInt(ATTRIBUTE_Attr2, value); }
        }
        public string Attr3
        {
            get { return GetAttributeString(ATTRIBUTE_Attr3); }
            set { SetAttributeString(ATTRIBUTE_Attr3, value); }
        }
        public string Attr4
        {
            get { return GetAttributeString(ATTRIBUTE_Attr4); }
            set { SetAttributeString(ATTRIBUTE_Attr4, value); }
        }
        public uint Attr5
        {
            get { return GetAttributeUInt(ATTRIBUTE_Attr5); }
            set { SetAttributeUInt(ATTRIBUTE_Attr5, value); }
        }
        public uint Attr6
        {
            get { return GetAttributeUInt(ATTRIBUTE_Attr6); }
            set { SetAttributeUInt(ATTRIBUTE_Attr6, value); }
        }
        public bool Enabled
        {
            // Stored as 1 for true and 0 for false; the last argument false is the result for any
            // other value.
            get { return GetAttributeBool(ATTRIBUTE_Enabled, 1u, 0u, false); }
            set { SetAttributeBool(ATTRIBUTE_Enabled, value, 1u, 0u); }
        }
        /// <summary>
        /// Kept as a raw unsigned number; no date conversion is applied here.
        /// </summary>
        public uint ExpireDate
        {
            get { return GetAttributeUInt(ATTRIBUTE_ExpireDate); }
            set { SetAttributeUInt(ATTRIBUTE_ExpireDate, value); }
        }
        public uint Feature
        {
            get { return GetAttributeUInt(ATTRIBUTE_Feature); }
        }
        public string Name
        {
            get { return GetAttributeString(ATTRIBUTE_Name); }
            set { SetAttributeString(ATTRIBUTE_Name, value); }
        }
    }
}

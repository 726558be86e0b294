using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.License
{
    /// <summary>
    /// License API object
    /// </summary>
    public class LicenseObject : GalnorenObject
    {
        /// <summary>
        /// Type name sent to the management interface for licence records; GetObjectType returns it
        /// so base-class operations address the same object kind.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "LICENSE";
        /// <summary>
        /// Never assigned, so it stays null: licence records have no subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        /// <summary>
        /// Element name expected in the XML response; note it differs from the type name.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "LicenseObject";

        // Attributes
        public static readonly string ATTRIBUTE_Company = "Company";
        public static readonly string ATTRIBUTE_Date = "Date";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_License = "License";
        public static readonly string ATTRIBUTE_Model = "Model";
        public static readonly string ATTRIBUTE_Notes = "Notes";
        public static readonly string ATTRIBUTE_ProductId = "ProductId";

        protected override string GetObjectType() { return OBJECT_TYPE; }

        protected override string GetObjectSubtype() { return OBJECT_SUBTYPE; }

        /// <summary>
        /// Index alone identifies a licence record, which is why Index has no setter while the
        /// other attributes do.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        private LicenseObject(XmlNodeList iNodes)
            : base(iNodes)
        { }

        /// <summary>
        /// Get one LicenseObject identified by its key attribute.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter system communication object</param>
        /// <param name="iIndex">index attribute of LicenseObject</param>
        /// <param name="attributes">optional list of attributes to collect - default try to get all available attributes</param>
        /// <exception cref="GalnorenAPIException">On unrecoverable error</exception>
        /// <exception cref="GalnorenAPIDataException">LicenseObject request failed due to an API related reason</exception>
        /// <returns>The associated LicenseObject object or null</returns>
        public static LicenseObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            var filter = new Dictionary<string, string>(1);
            // The index is sent as decimal text, e.g. index 3 becomes "3".
            filter.Add(ATTRIBUTE_Index, System.Convert.ToString(iIndex));

            // Returns null when no record matches, per the documented return value.
            return GetInternal<LicenseObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Get a previously unloaded list of LicenseObject objects.
        /// </summary>
        /// <param name="iSystemCom">StorageCenter system communication object</param>
        /// <param name="iAttributes">optional list of attributes to collect - default try to get all available attributes</param>
        /// <param name="iFilter">optional filter to apply to command request - default empty</param>
        /// <param name="iDoAsync">execute query in parallel if true</param>
        /// <exception cref="GalnorenAPIException">On unrecoverable error</exception>
        /// <exception cref="GalnorenAPIDataException">LicenseObject request failed due to an API related reason</exception>
        /// <returns>Requested list of LicenseObject objects</returns>
        public static List<LicenseObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            var list = new List<LicenseObject>();

            // One LicenseObject is built per response node list, in the order the responses
            // arrive.
            var responses = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (var nodes in responses)
            {
                list.Add(new LicenseObject(nodes));
            }

            return list;
        }
        /// <summary>
        /// Only this overload and the full one can run the query in parallel; the others pass
        /// false.
        /// </summary>
        public static List<LicenseObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
        public static List<LicenseObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
        public static List<LicenseObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
        public static List<LicenseObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }

        // Properties
        public string Company
        {
            get { return GetAttributeString(ATTRIBUTE_Company); }
            set { SetAttributeString(ATTRIBUTE_Company, value); }
        }
        /// <summary>
        /// The date is kept as the raw string from the interface, with no parsing.
        /// </summary>
        public string Date
        {
            get { return GetAttributeString(ATTRIBUTE_Date); }
            set { SetAttributeString(ATTRIBUTE_Date, value); }
        }
        public uint Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }
        public string License
        {
            get { return GetAttributeString(ATTRIBUTE_License); }
            set { SetAttributeString(ATTRIBUTE_License, value); }
        }
        public string Model
        {
            get { return GetAttributeString(ATTRIBUTE_Model); }
            set { SetAttributeString(ATTRIBUTE_Model, value); }
        }
        public string Notes
        {
            get { return GetAttributeString(ATTRIBUTE_Notes); }
            set { SetAttributeString(ATTRIBUTE_Notes, value); }
        }
        /// <summary>
        /// Property is spelled ProductID while the attribute name keeps the interface's spelling
        /// ProductId.
        /// </summary>
        public string ProductID
        {
            get { return GetAttributeString(ATTRIBUTE_ProductId); }
            set { SetAttributeString(ATTRIBUTE_ProductId, value); }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.SCUpgrade
{
    /// <summary>
    /// A class to represent an upgrade version object.
    /// </summary>
    public class SCUpgradeVersion : GalnorenObject
    {
        #region Definitions
        // Definitions should always be immediately after all class variables.

        // Representation of object type defined in GetObjectType()
        protected const String OBJECT_TYPE = "SCUGLOBAL";

        // Representation of object subtype defined in GetObjectSubtype()
        protected const String OBJECT_SUBTYPE = null;

        // Based on object type, this definition must be defined on all types.
        protected const String OBJECT_XML_KEY = "Global";

        /// <summary>
        /// Index is the field that Get filters on.
        /// </summary>
        protected const String ATTRIBUTE_Index = "Index";
        protected const String ATTRIBUTE_ComponentId = "ComponentId";
        protected const String ATTRIBUTE_Version = "Version";
        protected const String ATTRIBUTE_FileName = "FileName";
        protected const String ATTRIBUTE_Signature = "Signature";
        protected const String ATTRIBUTE_FileSize = "FileSize";
        protected const String ATTRIBUTE_Description = "Description";
        protected const String ATTRIBUTE_ComponentIntAttr = "ComponentIntAttr";
        protected const String ATTRIBUTE_ComponentTextAttr = "ComponentTextAttr";
        protected const String ATTRIBUTE_Status = "Status";
        protected const String ATTRIBUTE_ComponentFileNum = "ComponentFileNum";
        protected const String ATTRIBUTE_MarkForDelete = "ResetType";

        // New keys may need to be added here for each object subtype.
        protected override String GetObjectType()
        {
            // Shares the SCUGLOBAL type with SCUpgradeGlobal. The "Global" XML key picks which
            // child nodes become versions.
            return OBJECT_TYPE;
        }
        protected override String GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        // List of keys that can be used to specify the object.
        protected override List<String> GetKeyAttributes()
        {
            // No key attributes are declared. Get still filters on Index through its own
            // dictionary.
            return new List<string>(1);
        }

        /// <summary>
        /// This should never be called directly rather thru the Get(SCServerObject iServer, Dictionary &lt; String, String &gt; iFilter) which
        /// constructs the attributes specific to this object.
        /// </summary>
        private SCUpgradeVersion(XmlNodeList iNodes)
            : base(iNodes)
        { }
        #endregion
        #region GetMethods
        /// <summary>
        /// Gets the object in the system.  The storage center object is used to get the system communication class
        /// and the index is used to specify the object.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iIndex">Specifies the index of the object.</param>
        /// <returns>SCUpgradeVersion on success, null on failure.</returns>
        public static SCUpgradeVersion Get(StorageCenter iSystemCom, int iIndex, params String[] attributes)
        {
            // The signed index becomes decimal text, so -1 becomes "-1".
            Dictionary<String, String> filter = new Dictionary<String, String>(1);
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());

            // Returns null when the system reports failure or nothing matches.
            return GetInternal<SCUpgradeVersion>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }


        /// <summary>
        /// Will return all the SCUpgradeVersions that meet the filter and required attributes.
        /// This method will return the objects in the storage center and if iAttributes is null, all attributes of each object.
        /// This method will not synchronize the objects.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iAttributes">Specifies the attributes that are required within the objects.</param>
        /// <param name="iFilter">Specifies the conditions that one object must match.</param>
        /// <returns>A list of SCUpgradeVersions on success, null on failure.</returns>
        public static List<SCUpgradeVersion> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter)
        {
            List<SCUpgradeVersion> objects = new List<SCUpgradeVersion>();
            // Sync is always off here. A null filter returns every version entry.
            List<XmlNodeList> listResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList node in listResults)
            {
                objects.Add(new SCUpgradeVersion(node));
            }
            return objects;
        }
        #endregion
    }
}

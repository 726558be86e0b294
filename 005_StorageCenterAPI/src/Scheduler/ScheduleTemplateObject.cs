using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Scheduler
{
    /// <summary>
    /// A class to represent a schedule template object.
    /// </summary>
    public class ScheduleTemplateObject : GalnorenObject
    {
        // Representation of object type defined in GetObjectType()
        protected static readonly String OBJECT_TYPE = "TEMPLATE";

        // Representation of object subtype defined in GetObjectSubtype()
        protected static readonly String OBJECT_SUBTYPE;

        // Based on object type, this definition must be defined on all types.
        protected static readonly String OBJECT_XML_KEY = "MCSchedTemplate";

        // The list of valid attributes specific to an object that could be set
        public static readonly String ATTRIBUTE_Index = "Index";
        /// <summary>
        /// Name is the only attribute Create sends. Index is not sent; it is read back from the
        /// object the system returns.
        /// </summary>
        public static readonly String ATTRIBUTE_Name = "Name";
        public static readonly String ATTRIBUTE_Notes = "Notes";
        #region GetMethods
        // New keys may need to be added here for each object subtype.
        protected override String GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override String GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        // List of keys that can be used to specify the object.
        protected override List<String> GetKeyAttributes()
        {
            // Index is the only key, so it alone identifies a template to the base class, for
            // example when DeleteObjectGeneric deletes it.
            List<String> validAttributes = new List<string>(1);
            validAttributes.Add(ATTRIBUTE_Index);
            return validAttributes;
        }

        /// <summary>
        /// This should never be called directly rather thru the Get(SCServerObject iServer, Dictionary &lt; String, String &gt; iFilter) which
        /// constructs the attributes specific to this object.
        /// </summary>
        private ScheduleTemplateObject(XmlNodeList iNodes)
            : base(iNodes)
        { }

        /// <summary>
        /// Gets the object in the system.  The storage center object is used to get the system communication class
        /// and the index is used to specify the object.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iIndex">Specifies the index of the object.</param>
        /// <returns>ScheduleTemplateObject on success, null on failure.</returns>
        public static ScheduleTemplateObject Get(StorageCenter iSystemCom, UInt32 iIndex, params String[] attributes)
        {
            // The filter holds just the key. Passing no extra attributes leaves the choice of
            // fields to GetInternal.
            Dictionary<String, String> filter = new Dictionary<String, String>(1);
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());

            // Returns null when the system reports failure or no template has this index.
            return GetInternal<ScheduleTemplateObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }


        /// <summary>
        /// Will return all the scheduletemplateObjects that meet the filter and required attributes.
        /// This method will return the objects in the storage center and if iAttributes is null, all attributes of each object.
        /// If iDoSync is true it will also synchronize all objects that do not meet the required attributes.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iAttributes">Specifies the attributes that are required within the objects.</param>
        /// <param name="iFilter">Specifies the conditions that one object must match.</param>
        /// <param name="iDoSync">Specifies if any planned attributes are to be synchronized in each of the objects.</param>
        /// <returns>A list of scheduletemplateObjects on success, null on failure.</returns>
        public static List<ScheduleTemplateObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, Boolean iDoSync)
        {
            // One wrapper is made per returned node list, in the order the system gives them. An
            // empty result gives an empty list.
            List<ScheduleTemplateObject> objects = new List<ScheduleTemplateObject>();
            List<XmlNodeList> listResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList node in listResults)
            {
                objects.Add(new ScheduleTemplateObject(node));
            }
            return objects;
        }

        /// <summary>
        /// Will return all the scheduletemplateObjects that meet the filter and required attributes.
        /// This method will use default attributes defined in each object.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iDoSync">Specifies if all planned attributes are to be synchronized in each of the objects.</param>
        /// <returns>A list of scheduletemplateObjects on success, null on failure.</returns>
        public static List<ScheduleTemplateObject> GetBulk(StorageCenter iSystemCom, Boolean iDoSync)
        {
            // No attribute list and no filter, so every template is returned with the default
            // attributes.
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        /// <summary>
        /// Will return all the scheduletemplateObjects that meet the filter and required attributes.
        /// This method will use default attributes defined in each object and will not do a full synchronization.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iFilter">Specifies the conditions that one object must match.</param>
        /// <returns>A list of scheduletemplateObjects on success, null on failure.</returns>
        public static List<ScheduleTemplateObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            // Sync is always off here. Only the objects that pass the filter are returned.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Will return all the scheduletemplateObjects that meet the required attributes.
        /// This method will not do a full synchronization and will include no filters.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iAttributes">Specifies the attributes that are required within the objects.</param>
        /// <returns>A list of scheduletemplateObjects on success, null on failure.</returns>
        public static List<ScheduleTemplateObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            // No filter and no sync. Only the named attributes are asked for.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Will return all the scheduletemplateObjects.
        /// This method will use default attributes defined in each object and will not do a full synchronization and will include no filters.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>A list of scheduletemplateObjects on success, null on failure.</returns>
        public static List<ScheduleTemplateObject> GetBulk(StorageCenter iSystemCom)
        {
            // This is the overload DeleteAll uses to find every template.
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Creates the specific object in the storage center using the attributes specified.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iName">Specifies the name of the template.</param>
        /// <returns>ScheduleTemplateObject on success, null on failure.</returns>
        public static ScheduleTemplateObject Create(StorageCenter iSystemCom, String iName)
        {
            // Only the name goes into the create request. Index and Notes are left for the system
            // to fill in or for a later change.
            Dictionary<String, String> attr = new Dictionary<String, String>(1);
            attr.Add(ATTRIBUTE_Name, iName);

            XMLResult result = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, attr);
            ScheduleTemplateObject newObj = null;

            // Success needs both a parsed reply and the OK code. Anything else leaves newObj null.
            if (result != null && result.ErrorCode == ErrorCode.NoError) // RemErrOK
            {
                // Only the first returned node list is wrapped. Any further entries with the same
                // key are ignored.
                List<XmlNodeList> returnedObjects = result.GetChildNodes(OBJECT_XML_KEY);
                if (returnedObjects != null && returnedObjects.Count > 0)
                {
                    newObj = new ScheduleTemplateObject(returnedObjects[0]);
                }
            }
            return newObj;
        }

        /// <summary>
        /// Will remove the specific objects from the system which should universally be handled in the same manner.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>True on success false on failure.</returns>
        public bool DeleteObject(StorageCenter iSystemCom)
        {
            return DeleteObjectGeneric(iSystemCom);
        }


        /// <summary>
        /// Deletes all schedule template objects.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>True on success, false on failure.</returns>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            bool success = true;

            // Fetches every template with default attributes and no filter. Each one then deletes
            // itself by its Index key.
            List<ScheduleTemplateObject> objList = GetBulk(iSystemCom);
            // A null list means the fetch failed, so nothing is deleted and the call reports
            // failure.
            if (objList == null)
            {
                Logger.WriteError("Error getting schedule objects from system");
                return false;
            }

            foreach (ScheduleTemplateObject obj in objList)
            {
                // &= does not stop at a failure, so every template is still tried. One failed
                // delete makes the whole result false. An empty list returns true.
                success &= obj.DeleteObject(iSystemCom);
            }

            return success;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The index of the schedule template.
        /// </summary>
        public UInt32 Index
        {
            get
            {
                // Read-only because Index is the key attribute, and changing it would point the
                // wrapper at another object.
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// The name of this schedule template.
        /// </summary>
        public String Name
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
            set
            {
                // Sets the attribute on this wrapper through the base class. Only the base class
                // controls when it reaches the system.
                SetAttributeString(ATTRIBUTE_Name, value);
            }
        }

        /// <summary>
        /// The notes for the object.
        /// </summary>
        public String Notes
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Notes);
            }
            set
            {
                // Notes is never sent by Create, so it can only be set afterwards through this
                // property.
                SetAttributeString(ATTRIBUTE_Notes, value);
            }
        }
        #endregion
    }
}

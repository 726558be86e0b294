using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Scheduler
{
    /// <summary>
    /// A class to represent a schedule object.
    /// </summary>
    public class ScheduleXMLObject : GalnorenObject
    {
        // Representation of object type defined in GetObjectType()
        protected static readonly String OBJECT_TYPE = "SCHEDXML";

        // Representation of object subtype defined in GetObjectSubtype()
        protected static readonly String OBJECT_SUBTYPE;

        // Based on object type, this definition must be defined on all types.
        protected static readonly String OBJECT_XML_KEY = "MCSchedXml";

        // The list of valid attributes specific to an object that could be set
        public static readonly String ATTRIBUTE_GuiField1 = "GuiField1";
        /// <summary>
        /// The two GUI fields are plain strings that Create passes through unchanged.
        /// </summary>
        public static readonly String ATTRIBUTE_GuiField2 = "GuiField2";
        /// <summary>
        /// NoDelete and OwnerUserId are not among the attributes Create sends.
        /// </summary>
        public static readonly String ATTRIBUTE_NoDelete = "NoDelete";
        public static readonly String ATTRIBUTE_ObjectGroup = "ObjectGroup";
        public static readonly String ATTRIBUTE_OwnerUserId = "OwnerUserId";
        public static readonly String ATTRIBUTE_Priority = "Priority";
        /// <summary>
        /// ScheduleIndex is the key. Unlike the template, the caller chooses it at creation.
        /// </summary>
        public static readonly String ATTRIBUTE_ScheduleIndex = "ScheduleIndex";
        public static readonly String ATTRIBUTE_ScheduleXml = "ScheduleXml";
        public static readonly String ATTRIBUTE_SystemGroup = "SystemGroup";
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
            // ScheduleIndex alone identifies a schedule, so Get and DeleteObjectGeneric depend on
            // it being set.
            List<String> validAttributes = new List<string>(1);
            validAttributes.Add(ATTRIBUTE_ScheduleIndex);
            return validAttributes;
        }

        /// <summary>
        /// This should never be called directly rather thru the Get(SCServerObject iServer, Dictionary &lt; String, String &gt; iFilter) which
        /// constructs the attributes specific to this object.
        /// </summary>
        private ScheduleXMLObject(XmlNodeList iNodes)
            : base(iNodes)
        { }

        /// <summary>
        /// Gets the object in the system.  The storage center object is used to get the system communication class
        /// and the schedule index is used to specify the object.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iScheduleIndex">Specifies the schedule index of the object.</param>
        /// <returns>ScheduleXMLObject on success, null on failure.</returns>
        public static ScheduleXMLObject Get(StorageCenter iSystemCom, UInt32 iScheduleIndex, params String[] attributes)
        {
            // The filter holds just the schedule index, turned into decimal text.
            Dictionary<String, String> filter = new Dictionary<String, String>(1);
            filter.Add(ATTRIBUTE_ScheduleIndex, iScheduleIndex.ToString());

            // Returns null when the system reports failure or no schedule has this index.
            return GetInternal<ScheduleXMLObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }


        /// <summary>
        /// Will return all the scheduleXMLObjects that meet the filter and required attributes.
        /// This method will return the objects in the storage center and if iAttributes is null, all attributes of each object.
        /// If iDoSync is true it will also synchronize all objects that do not meet the required attributes.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iAttributes">Specifies the attributes that are required within the objects.</param>
        /// <param name="iFilter">Specifies the conditions that one object must match.</param>
        /// <param name="iDoSync">Specifies if any planned attributes are to be synchronized in each of the objects.</param>
        /// <returns>A list of scheduleXMLObjects on success, null on failure.</returns>
        public static List<ScheduleXMLObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, Boolean iDoSync)
        {
            // One wrapper is made per returned node list, in the order the system gives them. An
            // empty result gives an empty list.
            List<ScheduleXMLObject> objects = new List<ScheduleXMLObject>();
            List<XmlNodeList> listResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList node in listResults)
            {
                objects.Add(new ScheduleXMLObject(node));
            }
            return objects;
        }

        /// <summary>
        /// Will return all the scheduleXMLObjects that meet the filter and required attributes.
        /// This method will use default attributes defined in each object.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iDoSync">Specifies if all planned attributes are to be synchronized in each of the objects.</param>
        /// <returns>A list of scheduleXMLObjects on success, null on failure.</returns>
        public static List<ScheduleXMLObject> GetBulk(StorageCenter iSystemCom, Boolean iDoSync)
        {
            // No attribute list and no filter, so every schedule is returned with the default
            // attributes.
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        /// <summary>
        /// Will return all the scheduleXMLObjects that meet the filter and required attributes.
        /// This method will use default attributes defined in each object and will not do a full synchronization.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iFilter">Specifies the conditions that one object must match.</param>
        /// <returns>A list of scheduleXMLObjects on success, null on failure.</returns>
        public static List<ScheduleXMLObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            // Sync is always off here. Only the objects that pass the filter are returned.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Will return all the scheduleXMLObjects that meet the required attributes.
        /// This method will not do a full synchronization and will include no filters.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iAttributes">Specifies the attributes that are required within the objects.</param>
        /// <returns>A list of scheduleXMLObjects on success, null on failure.</returns>
        public static List<ScheduleXMLObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            // No filter and no sync. Only the named attributes are asked for.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Will return all the scheduleXMLObjects.
        /// This method will use default attributes defined in each object and will not do a full synchronization and will include no filters.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>A list of scheduleXMLObjects on success, null on failure.</returns>
        public static List<ScheduleXMLObject> GetBulk(StorageCenter iSystemCom)
        {
            // This is the overload DeleteAll uses to find every schedule.
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Creates the specific object in the storage center using the attributes specified.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>ScheduleXMLObject on success, null on failure.</returns>
        public static ScheduleXMLObject Create(StorageCenter iSystemCom, UInt32 iScheduleIndex, String iXML, String iGUI1, String iGUI2, UInt32 iObjectGroup, UInt32 iSystemComGroup, UInt32 iPriority)
        {
            // The capacity of 7 matches the seven attributes added below. Dictionary.Add throws on
            // a duplicate key, so each attribute may appear only once.
            Dictionary<String, String> attr = new Dictionary<String, String>(7);
            // The schedule XML string is sent as given; nothing here parses or checks it.
            attr.Add(ATTRIBUTE_ScheduleXml, iXML);
            // Numbers are sent as invariant decimal text, so 42 becomes "42".
            attr.Add(ATTRIBUTE_ScheduleIndex, Convert.ToString(iScheduleIndex));
            attr.Add(ATTRIBUTE_GuiField1, iGUI1);
            attr.Add(ATTRIBUTE_GuiField2, iGUI2);
            attr.Add(ATTRIBUTE_ObjectGroup, Convert.ToString(iObjectGroup));
            // iSystemComGroup is stored under SystemGroup.
            attr.Add(ATTRIBUTE_SystemGroup, Convert.ToString(iSystemComGroup));
            attr.Add(ATTRIBUTE_Priority, Convert.ToString(iPriority));


            XMLResult result = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, attr);
            ScheduleXMLObject newObj = null;

            // Success needs both a parsed reply and the OK code. Anything else leaves newObj null.
            if (result != null && result.ErrorCode == ErrorCode.NoError) // RemErrOK
            {
                // Only the first returned node list is wrapped. Any further entries with the same
                // key are ignored.
                List<XmlNodeList> returnedObjects = result.GetChildNodes(OBJECT_XML_KEY);
                if (returnedObjects != null && returnedObjects.Count > 0)
                {
                    newObj = new ScheduleXMLObject(returnedObjects[0]);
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
        /// Deletes all schedule objects.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>True on success, false on failure.</returns>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            bool success = true;

            // Fetches every schedule with default attributes and no filter. Each one then deletes
            // itself by its ScheduleIndex key.
            List<ScheduleXMLObject> objList = GetBulk(iSystemCom);
            // A null list means the fetch failed, so nothing is deleted and the call reports
            // failure.
            if (objList == null)
            {
                Logger.WriteError("Error getting schedule XML objects from system");
                return false;
            }

            foreach (ScheduleXMLObject obj in objList)
            {
                // &= does not stop at a failure, so every schedule is still tried. One failed
                // delete makes the whole result false. An empty list returns true.
                success &= obj.DeleteObject(iSystemCom);
            }

            return success;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The first user-defined GUI field of the schedule.
        /// </summary>
        public String GUIField1
        {
            set
            {
                SetAttributeString(ATTRIBUTE_GuiField1, value);
            }
            get
            {
                return GetAttributeString(ATTRIBUTE_GuiField1);
            }
        }

        /// <summary>
        /// The second user-defined GUI field of the schedule.
        /// </summary>
        public String GUIField2
        {
            set
            {
                SetAttributeString(ATTRIBUTE_GuiField2, value);
            }
            get
            {
                return GetAttributeString(ATTRIBUTE_GuiField2);
            }
        }

        /// <summary>
        /// Indicates whether or not the schedule can be deleted.
        /// </summary>
        public bool NoDelete
        {
            set
            {
                // Stored as 1 for true and 0 for false.
                SetAttributeBool(ATTRIBUTE_NoDelete, value, 1, 0);
            }
            get
            {
                // A value that is missing, or that is neither 1 nor 0, reads as false by default.
                return GetAttributeBool(ATTRIBUTE_NoDelete, 1, 0, false);
            }
        }

        /// <summary>
        /// Object group that this schedule applies to.
        /// </summary>
        public uint ObjectGroup
        {
            set
            {
                SetAttributeUInt(ATTRIBUTE_ObjectGroup, value);
            }
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ObjectGroup);
            }
        }

        /// <summary>
        /// Unique User Index of the owner of this schedule.
        /// </summary>
        public UInt32 OwnerUserID
        {
            set
            {
                SetAttributeUInt(ATTRIBUTE_OwnerUserId, value);
            }
            get
            {
                return GetAttributeUInt(ATTRIBUTE_OwnerUserId);
            }
        }

        /// <summary>
        /// The priority in which to run overlapping schedules.
        /// </summary>
        public UInt32 Priority
        {
            set
            {
                SetAttributeUInt(ATTRIBUTE_Priority, value);
            }
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Priority);
            }
        }

        /// <summary>
        /// The unique index of the schedule.
        /// </summary>
        public UInt32 ScheduleIndex
        {
            get
            {
                // Read-only because ScheduleIndex is the key attribute.
                return GetAttributeUInt(ATTRIBUTE_ScheduleIndex);
            }
        }

        /// <summary>
        /// The XML string for the schedule.
        /// </summary>
        public String ScheduleXML
        {
            set
            {
                // Replaces the whole schedule XML string.
                SetAttributeString(ATTRIBUTE_ScheduleXml, value);
            }
            get
            {
                return GetAttributeString(ATTRIBUTE_ScheduleXml);
            }
        }

        /// <summary>
        /// System Group that this schedule applies to.
        /// </summary>
        public UInt32 SystemGroup
        {
            set
            {
                SetAttributeUInt(ATTRIBUTE_SystemGroup, value);
            }
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SystemGroup);
            }
        }
        #endregion
    }
}

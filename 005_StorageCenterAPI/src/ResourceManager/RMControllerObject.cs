using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;


namespace StorageCenterAPI.ResourceManager
{
    /// <summary>
    /// A class to represent a Resource Manager Controller object.
    /// </summary>
    public class RMControllerObject : GalnorenObject
    {
        #region Definitions
        // Definitions should always be immediately after all class variables.

        // Representation of object type defined in GetObjectType()
        protected static readonly String OBJECT_TYPE = "RMCONTROLLER";

        // Representation of object subtype defined in GetObjectSubtype()
        protected static readonly String OBJECT_SUBTYPE;
      
        // Based on object type, this definition must be defined on all types.
        protected static readonly String OBJECT_XML_KEY = "RMController";

        /// <summary>
        /// Most of these attributes are read-only properties. InitState, LocalPortCondition and
        /// UserStatus also have setters.
        /// </summary>
        public static readonly String ATTRIBUTE_CacheDest = "CacheDest";
        public static readonly String ATTRIBUTE_CacheSource = "CacheSource";
        public static readonly String ATTRIBUTE_Controller = "Controller";
        public static readonly String ATTRIBUTE_DiskCondition = "DiskCondition";
        public static readonly String ATTRIBUTE_Index = "Index";
        public static readonly String ATTRIBUTE_InitState = "InitState";
        public static readonly String ATTRIBUTE_LocalPortCondition = "LocalPortCondition";
        public static readonly String ATTRIBUTE_UserStatus = "UserStatus";

        /// <summary>
        /// These method names are sent to the system as given by RunMethod.
        /// </summary>
        public static readonly String METHOD_Revert = "Revert";
        public static readonly String METHOD_Shutdown = "Shutdown";
        public static readonly String METHOD_ShutdownReset = "ShutdownReset";
        #endregion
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
            List<String> validAttributes = new List<string>(1);
            // Index is the only key. Shutdown and Reset match controllers on it after rereading.
            validAttributes.Add(ATTRIBUTE_Index);
            return validAttributes;
        }

        /// <summary>
        /// This should never be called directly rather thru the Get(SCServerObject iServer, Dictionary &lt; String, String &gt; iFilter) which
        /// constructs the attributes specific to this object.
        /// </summary>
        private RMControllerObject(XmlNodeList iNodes)
            : base(iNodes)
        { }

        /// <summary>
        /// Gets the object in the system.  The storage center object is used to get the system communication class
        /// and the index is used to specify the object.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iIndex">Specifies the index of the object.</param>
        /// <returns>RMController on success, null on failure.</returns>
        public static RMControllerObject Get(StorageCenter iSystemCom, UInt32 iIndex, params String[] attributes)
        {
            Dictionary<String, String> filter = new Dictionary<String, String>(1);
            // The filter holds just the key, as decimal text.
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());

            return GetInternal<RMControllerObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }


        /// <summary>
        /// Will return all the RMControllerObject instances that meet the filter and required attributes.
        /// This method will return the objects in the storage center and if iAttributes is null, all attributes of each object.
        /// If iDoSync is true it will also synchronize all objects that do not meet the required attributes.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iAttributes">Specifies the attributes that are required within the objects.</param>
        /// <param name="iFilter">Specifies the conditions that one object must match.</param>
        /// <param name="iDoSync">Specifies if any planned attributes are to be synchronized in each of the objects.</param>
        /// <returns>A list of RMControllerObject instances on success, null on failure.</returns>
        public static List<RMControllerObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, Boolean iDoSync)
        {
            List<RMControllerObject> objects = new List<RMControllerObject>();
            // One wrapper is made per returned node list, in the order the system gives them.
            List<XmlNodeList> listResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList node in listResults)
            {
                objects.Add(new RMControllerObject(node));
            }
            return objects;
        }

        /// <summary>
        /// Will return all the RMControllerObject instances that meet the filter and required attributes.
        /// This method will use default attributes defined in each object.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iDoSync">Specifies if all planned attributes are to be synchronized in each of the objects.</param>
        /// <returns>A list of RMControllerObject instances on success, null on failure.</returns>
        public static List<RMControllerObject> GetBulk(StorageCenter iSystemCom, Boolean iDoSync)
        {
            // No attribute list and no filter, so every controller is returned with the default
            // attributes.
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        /// <summary>
        /// Will return all the RMControllerObject instances that meet the filter and required attributes.
        /// This method will use default attributes defined in each object and will not do a full synchronization.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iFilter">Specifies the conditions that one object must match.</param>
        /// <returns>A list of RMControllerObject instances on success, null on failure.</returns>
        public static List<RMControllerObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            // Sync is always off here. Only the controllers that pass the filter are returned.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Will return all the RMControllerObject istances that meet the required attributes.
        /// This method will not do a full synchronization and will include no filters.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iAttributes">Specifies the attributes that are required within the objects.</param>
        /// <returns>A list of RMControllerObject instances on success, null on failure.</returns>
        public static List<RMControllerObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            // No filter and no sync. Only the named attributes are asked for.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Will return all the RMControllerObject instances.
        /// This method will use default attributes defined in each object and will not do a full synchronization and will include no filters.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>A list of RMControllerObject instances on success, null on failure.</returns>
        public static List<RMControllerObject> GetBulk(StorageCenter iSystemCom)
        {
            // Shutdown, Reset and RevertControllers all use this overload to reread every
            // controller.
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Used to revert the controller back to fully functional controller operation.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>True on success false on failure.</returns>
        public Boolean Revert(StorageCenter iSystemCom)
        {
            // The result is RunMethod's success flag for this controller alone.
            return RunMethod(iSystemCom, METHOD_Revert);
        }

        /// <summary>
        /// Used to force the controller to shutdown.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>True on success false on failure.</returns>
        public Boolean Shutdown(StorageCenter iSystemCom)
        {
            Dictionary<String, String> attributes = new Dictionary<String, String>(1);
            attributes.Add(ATTRIBUTE_Index, Convert.ToString(Index));

            // RunMethod's result is not used. Success is judged by the state read back below.
            RunMethod(iSystemCom, METHOD_Shutdown);

            try
            {
                // A fresh read of every controller is needed because this wrapper's own InitState
                // is not updated by the method call.
                foreach (RMControllerObject shutDownCtlr in GetBulk(iSystemCom))
                {
                    // Matches on the Index key. If no controller matches, the loop ends and false
                    // is returned.
                    if (shutDownCtlr.Index == Index)
                    {
                        // Only the Shutdown init state counts as success.
                        return ((shutDownCtlr.InitState == InitState.Shutdown));
                    }
                }
            }
            catch
            {
                // An exception while rereading counts as success.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used to shutdown and schedule the controller for reset.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>True on success false on failure.</returns>
        public Boolean Reset(StorageCenter iSystemCom)
        {
            Dictionary<String, String> attributes = new Dictionary<String, String>(1);
            attributes.Add(ATTRIBUTE_Index, Convert.ToString(Index));

            // RunMethod's result is not used. Success is judged by the state read back below.
            RunMethod(iSystemCom, METHOD_ShutdownReset);

            try
            {
                foreach (RMControllerObject resetCtlr in GetBulk(iSystemCom))
                {
                    if (resetCtlr.Index == Index)
                    {
                        // Any state other than Active counts as success, since a controller that
                        // is resetting may pass through several states.
                        return !(resetCtlr.InitState == InitState.Active);
                    }
                }
            }
            catch
            {
                // An exception while rereading counts as success.
                return true;
            }
            // Reached only when no controller with this Index was returned.
            return false;
        }

        /// <summary>
        /// Revert all of the controllers in the system to fully functional controllers.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <returns>True on success, false on failure.</returns>
        public static Boolean RevertControllers(StorageCenter iSystemCom)
        {
            Boolean success = false;

            // A null list leaves success false, so nothing is reverted.
            List<RMControllerObject> listControllers = GetBulk(iSystemCom);
            if (listControllers != null)
            {
                // Starts at true, so an empty controller list counts as success.
                success = true;
                foreach (RMControllerObject controller in listControllers)
                {
                    // &= does not stop at a failure, so every controller is still tried. One
                    // failed revert makes the whole result false.
                    success &= controller.Revert(iSystemCom);
                }
            }

            return success;
        }
        #endregion

        #region Properties


        /// <summary>
        /// Cache&#160;Destination
        /// </summary>
        public UInt32 CacheDestination
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CacheDest);
            }
        }

        /// <summary>
        /// Cache&#160;Source
        /// </summary>
        public UInt32 CacheSource
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CacheSource);
            }
        }

        /// <summary>
        /// Controller
        /// </summary>
        public UInt32 Controller
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Controller);
            }
        }

        /// <summary>
        /// Disk&#160;Condition
        /// </summary>
        public DiskCondition DiskCondition
        {
            get
            {
                return (DiskCondition)(int)GetAttributeUInt(ATTRIBUTE_DiskCondition);
            }
        }

        /// <summary>
        /// Index
        /// </summary>
        public Int32 Index
        {
            get
            {
                // A signed Int32, while Get takes a UInt32 index.
                return GetAttributeInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// Init&#160;State
        /// </summary>
        public InitState InitState
        {
            set
            {
                // The enum is cast through int to uint before it is stored.
                SetAttributeUInt(ATTRIBUTE_InitState, (uint)(int)value);
            }
            get
            {
                // A stored value above Int32.MaxValue turns negative when cast to int, before it
                // becomes the enum.
                return (InitState)(int)GetAttributeUInt(ATTRIBUTE_InitState);
            }
        }

        /// <summary>
        /// Local&#160;Port&#160;Condition
        /// </summary>
        public LocalPortCondition LocalPortCondition
        {
            set
            {
                SetAttributeUInt(ATTRIBUTE_LocalPortCondition, (uint)(int)value);
            }
            get
            {
                return (LocalPortCondition)(int)GetAttributeUInt(ATTRIBUTE_LocalPortCondition);
            }
        }

        /// <summary>
        /// User&#160;Status
        /// </summary>
        public UserStatus UserStatus
        {
            set
            {
                SetAttributeUInt(ATTRIBUTE_UserStatus, (uint)(int)value);
            }
            get
            {
                return (UserStatus)(int)GetAttributeUInt(ATTRIBUTE_UserStatus);
            }
        }


        #endregion
    }
}

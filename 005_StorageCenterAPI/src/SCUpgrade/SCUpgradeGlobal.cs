using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.SCUpgrade
{
    /// <summary>
    /// Represents the global software update settings and status of the storage center.
    /// </summary>
    public class SCUpgradeGlobal : GalnorenObject
    {
        #region Definitions
        // Definitions should always be immediately after all class variables.

        // Representation of object type defined in GetObjectType()
        protected const String OBJECT_TYPE = "SCUGLOBAL";

        // Representation of object subtype defined in GetObjectSubtype()
        protected const String OBJECT_SUBTYPE = null;

        // Based on object type, this definition must be defined on all types.
        protected const String OBJECT_XML_KEY = "SCUGlobal";

        /// <summary>
        /// These method names are sent to the system as given by RunMethod; the case must match.
        /// </summary>
        public static readonly String METHOD_Check = "Check";
        public static readonly String METHOD_Clean = "Clean";
        public static readonly String METHOD_ApplyUpdate = "ApplyUpdate";
        public static readonly String METHOD_ProcessManifest = "ProcessManifest";

        protected const String ATTRIBUTE_UpdateAdminStatus = "UpdateAdminStatus";
        protected const String ATTRIBUTE_UpdateUsePhoneHome = "UpdateUsePhoneHome";
        protected const String ATTRIBUTE_UpdateMode = "UpdateMode";
        protected const String ATTRIBUTE_UpdateInProgress = "UpdateInProgress";
        protected const String ATTRIBUTE_NumberOfSteps = "NumberOfSteps";
        protected const String ATTRIBUTE_CurrentUpdateState = "CurrentUpdateState";
        protected const String ATTRIBUTE_LastCheckTime = "LastCheckTime";
        protected const String ATTRIBUTE_IsManual = "IsManual";
        protected const String ATTRIBUTE_AltSCUpdateIPAddr = "AltSCUpdateIPAddr";
        protected const String ATTRIBUTE_UseAltSCUpdateIPAddr = "UseAltSCUpdateIPAddr";
        protected const String ATTRIBUTE_AltSCUpdateIPPort = "AltSCUpdateIPPort";
        protected const String ATTRIBUTE_ResetType = "ResetType";


        // New keys may need to be added here for each object subtype.
        protected override String GetObjectType()
        {
            // This type and its XML key are different from those of SCUpgradeVersion, although
            // both read the same type string.
            return OBJECT_TYPE;
        }
        protected override String GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        // List of keys that can be used to specify the object.
        protected override List<String> GetKeyAttributes()
        {
            // SC Update Global doesnt have ids.
            List<String> validAttributes = new List<string>();
            // No keys, so the system holds a single global update object that needs no filter to
            // find it.
            return validAttributes;
        }

        /// <summary>
        /// This should never be called directly rather thru the Get(SCServerObject iServer, Dictionary &lt; String, String &gt; iFilter) which
        /// constructs the attributes specific to this object.
        /// </summary>
        private SCUpgradeGlobal(XmlNodeList iNodes)
            : base(iNodes)
        { }
        #endregion
        #region GetMethods
        /// <summary>
        /// Gets the object in the system.  The storage center object is used to get the system communication class.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="attributes">Specifies the attributes to retrieve.</param>
        /// <returns>SCUpgradeGlobal on success, null on failure.</returns>
        public static SCUpgradeGlobal Get(StorageCenter iSystemCom, params String[] attributes)
        {
            // A null filter works because there is only one object of this type.
            return GetInternal<SCUpgradeGlobal>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, null, attributes);
        }


        /// <summary>
        /// Will return all the SCUpgradeGlobals that meet the filter and required attributes.
        /// This method will return the objects in the storage center and if iAttributes is null, all attributes of each object.
        /// This method will not synchronize the objects.
        /// </summary>
        /// <param name="iSystemCom">Specifies the storage center object.</param>
        /// <param name="iAttributes">Specifies the attributes that are required within the objects.</param>
        /// <param name="iFilter">Specifies the conditions that one object must match.</param>
        /// <returns>A list of SCUpgradeGlobals on success, null on failure.</returns>
        private static List<SCUpgradeGlobal> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter)
        {
            List<SCUpgradeGlobal> objects = new List<SCUpgradeGlobal>();
            // Sync is always off for this object.
            List<XmlNodeList> listResults = GetBulkInternal(iSystemCom, iAttributes, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList node in listResults)
            {
                objects.Add(new SCUpgradeGlobal(node));
            }
            return objects;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Each update step runs on the system with no arguments. The result is RunMethod's success
        /// flag.
        /// </summary>
        public bool Check(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_Check, null);
        }

        public bool Clean(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_Clean, null);
        }

        /// <summary>
        /// Starts the ProcessManifest step.
        /// </summary>
        public bool ProcessManifest(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_ProcessManifest, null);
        }

        /// <summary>
        /// Starts ApplyUpdate.
        /// </summary>
        public bool ApplyUpdate(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_ApplyUpdate, null);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Keeps track of the auto upgrade admin state.
        /// </summary>
        public AdminStatus UpdateAdminStatus
        {
            set
            {
                // The enum is cast through int to uint, so only non-negative enum values map
                // straight through.
                SetAttributeUInt(ATTRIBUTE_UpdateAdminStatus, (uint)(int)value);
            }
            get
            {
                // A stored value above Int32.MaxValue turns negative when cast to int, before it
                // becomes the enum.
                return (AdminStatus)(int)GetAttributeUInt(ATTRIBUTE_UpdateAdminStatus);
            }
        }

        /// <summary>
        /// Indicates whether to use Phone Home to download update images.
        /// </summary>
        public AdminStatus UpdateUsePhoneHome
        {
            set
            {
                SetAttributeUInt(ATTRIBUTE_UpdateUsePhoneHome, (uint)(int)value);
            }
            get
            {
                return (AdminStatus)(int)GetAttributeUInt(ATTRIBUTE_UpdateUsePhoneHome);
            }
        }

        /// <summary>
        /// Indicates whether the software upgrade must be run in manual mode or automatic mode.
        /// </summary>
        public UpgradeMode UpdateMode
        {
            set
            {
                SetAttributeUInt(ATTRIBUTE_UpdateMode, (uint)(int)value);
            }
            get
            {
                // The same uint to int to enum conversion as the other enum properties.
                return (UpgradeMode)(int)GetAttributeUInt(ATTRIBUTE_UpdateMode);
            }
        }

        /// <summary>
        /// Indicates whether an upgrade has already started.
        /// </summary>
        public bool UpdateInProgress
        {
            get
            {
                // Read-only. 1 means true; a missing value or any other value reads as false.
                return GetAttributeBool(ATTRIBUTE_UpdateInProgress, 1, 0, false);
            }
        }

        /// <summary>
        /// Contains the number of steps needed to complete the upgrade.
        /// </summary>
        public UInt32 NumberOfSteps
        {
            get
            {
                // Read-only count reported by the system.
                return GetAttributeUInt(ATTRIBUTE_NumberOfSteps);
            }
        }

        /// <summary>
        /// Indicates the state of the current update.
        /// </summary>
        public UpgradeState CurrentUpdateState
        {
            get
            {
                // Read-only state reported by the system. An undefined number still casts to an
                // enum value without error.
                return (UpgradeState)(int)GetAttributeUInt(ATTRIBUTE_CurrentUpdateState);
            }
        }

        /// <summary>
        /// Indicates the last date time automatic upgrade doing a check.
        /// </summary>
        public DateTime LastCheckTime
        {
            get
            {
                // The stored value is a timestamp string that TimestampToDate turns into a
                // DateTime.
                return TimestampToDate(GetAttributeString(ATTRIBUTE_LastCheckTime));
            }
        }

        /// <summary>
        /// Indicates whether the software upgrade was initiated manually.
        /// </summary>
        public Boolean IsManual
        {
            set
            {
                // Stored as 1 for true and 0 for false.
                SetAttributeBool(ATTRIBUTE_IsManual, value, 1, 0);
            }
            get
            {
                return GetAttributeBool(ATTRIBUTE_IsManual, 1, 0, false);
            }
        }


        /// <summary>
        /// Indicates whether the use alternate SC update IP address to download update image.
        /// </summary>
        public Boolean UseAltSCUpdateIPAddr
        {
            set
            {
                SetAttributeBool(ATTRIBUTE_UseAltSCUpdateIPAddr, value, 1, 0);
            }
            get
            {
                // 1 means true; a missing value or any other value reads as false.
                return GetAttributeBool(ATTRIBUTE_UseAltSCUpdateIPAddr, 1, 0, false);
            }
        }


        /// <summary>
        /// Alternate SC update IP address to get update image.
        /// </summary>
        public String AltSCUpdateIPAddr
        {
            set
            {
                // Kept as a plain string; nothing here checks its format.
                SetAttributeString(ATTRIBUTE_AltSCUpdateIPAddr, value);
            }
            get
            {
                return GetAttributeString(ATTRIBUTE_AltSCUpdateIPAddr);
            }
        }

        /// <summary>
        /// Alternate SC update IP port to get update image.
        /// </summary>
        public int AltSCUpdateIPPort
        {
            set
            {
                // A signed int, unlike the unsigned numeric attributes elsewhere in this class.
                SetAttributeInt(ATTRIBUTE_AltSCUpdateIPPort, value);
            }
            get
            {
                return GetAttributeInt(ATTRIBUTE_AltSCUpdateIPPort);
            }
        }

        /// <summary>
        /// Indicates the reset type needed to finish the upgrade.
        /// </summary>
        public UpgradeResetType ResetType
        {
            get
            {
                // Read-only reset kind needed to finish the update, converted through int like the
                // other enums.
                return (UpgradeResetType)(int)GetAttributeUInt(ATTRIBUTE_ResetType);
            }
        }
        #endregion
    }
}

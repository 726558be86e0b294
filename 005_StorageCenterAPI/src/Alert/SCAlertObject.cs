using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Alert
{
    /// <summary>
    /// Client view of a single raised alert, addressed by the pair (ControllerIndex, Index).
    /// </summary>
    public class SCAlertObject : GalnorenObject
    {
        /// <summary>
        /// This is the only method that can be run on an alert.
        /// </summary>
        public static readonly string METHOD_Acknowledge = "Acknowledge";

        public const string OBJECT_TYPE = "ALERTOBJECT";
        public const string OBJECT_SUBTYPE = null;
        public const string OBJECT_XML_KEY = "Alert";

        public const string ATTRIBUTE_ControllerIndex = "ControllerIndex";
        public const string ATTRIBUTE_Index = "Index";
        public const string ATTRIBUTE_Type = "Type";
        public const string ATTRIBUTE_Status = "Status";
        public const string ATTRIBUTE_SubsystemId = "SubsystemId";
        public const string ATTRIBUTE_TableIndex = "TableIndex";
        public const string ATTRIBUTE_CATableName = "CATableName";
        public const string ATTRIBUTE_ManagedObject = "ManagedObject";
        public const string ATTRIBUTE_Definition = "Definition";
        public const string ATTRIBUTE_Message = "Message";
        public const string ATTRIBUTE_RootCauseAlert = "RootCauseAlert";
        public const string ATTRIBUTE_RootCauseObject = "RootCauseObject";
        public const string ATTRIBUTE_TriggerCount = "TriggerCount";
        public const string ATTRIBUTE_Category = "Category";
        public const string ATTRIBUTE_User = "User";
        public const string ATTRIBUTE_DefIndex = "DefIndex";
        public const string ATTRIBUTE_ObjectName = "ObjectName";
        public const string ATTRIBUTE_NormalizeTime = "NormalizeTime";
        public const string ATTRIBUTE_Acknowledged = "Acknowledged";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return null;
        }

        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(2) { ATTRIBUTE_ControllerIndex, ATTRIBUTE_Index };
        }

        private SCAlertObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>
        /// The index is taken as int but sent as decimal text, while the Index property reads it
        /// back as uint.
        /// </summary>
        public static SCAlertObject Get(StorageCenter iSystemCom, uint iController, int iIndex, params String[] attributes)
        {
            Dictionary<String, String> xml_key = new Dictionary<string, string>(2);
            xml_key.Add(ATTRIBUTE_ControllerIndex, Convert.ToString(iController));
            xml_key.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));
            return GetInternal<SCAlertObject>(iSystemCom, OBJECT_TYPE, null, OBJECT_XML_KEY, xml_key, attributes);
        }

        public static List<SCAlertObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<string, string> iFilter)
        {
            List<SCAlertObject> objects = new List<SCAlertObject>();
            // Bulk reads here are always synchronous.
            List<XmlNodeList> node_lists = GetBulkInternal(iSystemCom, iAttributes, iFilter, false, OBJECT_TYPE, null, OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in node_lists)
            {
                objects.Add(new SCAlertObject(nodes));
            }
            return objects;
        }

        public static List<SCAlertObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter);
        }

        public static List<SCAlertObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null);
        }

        public static List<SCAlertObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null);
        }

        public static List<SCAlertObject> GetBulkRegEx(StorageCenter iSystemCom, List<StorageCenterAPI.XML.XMLFilter> iFilter)
        {
            List<SCAlertObject> objects = new List<SCAlertObject>();
            // The attribute list is always null here, so the attribute choice is left to
            // GetBulkInternalRegEx.
            List<XmlNodeList> node_lists = GetBulkInternalRegEx(iSystemCom, null, iFilter, false, OBJECT_TYPE, null, OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in node_lists)
            {
                objects.Add(new SCAlertObject(nodes));
            }
            return objects;
        }

        /// <summary>
        /// Reports whether the command succeeded. The Acknowledged attribute cached on this object
        /// is not re-read afterwards.
        /// </summary>
        public bool Acknowledge(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_Acknowledge);
        }

        /// <summary>
        /// ControllerIndex of this alert
        /// </summary>
        public uint ControllerIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_ControllerIndex); }
        }

        /// <summary>
        /// The Alert index of this alert
        /// </summary>
        public uint Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }

        /// <summary>
        /// Type of Alert that this is
        /// </summary>
        public AlertType Type
        {
            get { return (AlertType)GetAttributeUInt(ATTRIBUTE_Type); }
        }

        /// <summary>
        /// Status of this alert
        /// </summary>
        public AlertStatus Status
        {
            get { return (AlertStatus)GetAttributeUInt(ATTRIBUTE_Status); }
        }

        /// <summary>
        /// SubsystemID of the subsystem that this alert occurred on
        /// </summary>
        public uint SubsystemID
        {
            get { return GetAttributeUInt(ATTRIBUTE_SubsystemId); }
        }

        /// <summary>
        /// Reference to the CATable that this alert is for
        /// </summary>
        public uint TableIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_TableIndex); }
        }

        /// <summary>
        /// Reference to the CATable for the alert
        /// </summary>
        public string CATableName
        {
            get { return GetAttributeString(ATTRIBUTE_CATableName); }
        }

        /// <summary>
        /// Name of the Managed Object for the alert
        /// </summary>
        public string ManagedObject
        {
            get { return GetAttributeString(ATTRIBUTE_ManagedObject); }
        }

        /// <summary>
        /// Definition of this alert
        /// </summary>
        public string Definition
        {
            get { return GetAttributeString(ATTRIBUTE_Definition); }
        }

        /// <summary>
        /// Message for the alert
        /// </summary>
        public string Message
        {
            get { return GetAttributeString(ATTRIBUTE_Message); }
        }

        /// <summary>
        /// Reference to the root cause alert for this alert
        /// </summary>
        public string RootCauseAlert
        {
            get { return GetAttributeString(ATTRIBUTE_RootCauseAlert); }
        }

        /// <summary>
        /// Reference to the root cause object for this alert
        /// </summary>
        public string RootCauseObject
        {
            get { return GetAttributeString(ATTRIBUTE_RootCauseObject); }
        }

        /// <summary>
        /// Number of times this alert has been triggered
        /// </summary>
        public uint TriggerCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_TriggerCount); }
        }

        /// <summary>
        /// Types of users that can be set to receive this alert
        /// </summary>
        public uint User
        {
            // Returned as a raw uint, unlike SCAlertDefinition.User, which is typed as
            // UserPrivileges.
            get { return GetAttributeUInt(ATTRIBUTE_User); }
        }

        /// <summary>
        /// The Alert Definition index
        /// </summary>
        public uint DefIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_DefIndex); }
        }

        /// <summary>
        /// Name of the object that triggered the alert
        /// </summary>
        public string ObjectName
        {
            get { return GetAttributeString(ATTRIBUTE_ObjectName); }
        }

        /// <summary>
        /// Normalized time
        /// </summary>
        public string NormalizeTime
        {
            // Returned as the raw string with no date parsing.
            get { return GetAttributeString(ATTRIBUTE_NormalizeTime); }
        }

        /// <summary>
        /// Category type for this alert
        /// </summary>
        public AlertCategory Category
        {
            get { return (AlertCategory)GetAttributeUInt(ATTRIBUTE_Category); }
        }

        /// <summary>
        /// Acknowledged flag, true if it has been acknowledged, false if not
        /// </summary>
        public Boolean Acknowleged
        {
            // Reads and writes the same Acknowledged attribute. The setter changes only the value
            // held by this object.
            get { return GetAttributeBool(ATTRIBUTE_Acknowledged, 1, 0); }
            set { SetAttributeBool(ATTRIBUTE_Acknowledged, value, 1, 0); }
        }
    }
}

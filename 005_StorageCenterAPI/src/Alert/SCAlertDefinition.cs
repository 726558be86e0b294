/*
 * Represents one alert definition record read from a Storage Center, sent as object type
 * ALERTDEFINITION and read back under the Definition XML element. Get asks for a single record by
 * its three-part key. GetBulk and GetBulkRegEx ask for many records and wrap each returned
 * XmlNodeList in a new instance. The properties then read and write the named attributes through
 * the base class's typed getters and setters.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.User;

namespace StorageCenterAPI.Alert
{
    public class SCAlertDefinition : GalnorenObject
    {
        /// <summary>
        /// These three values are passed into every fetch call in this class, so they decide which
        /// object type is requested and which XML element is parsed.
        /// </summary>
        protected const string OBJECT_TYPE = "ALERTDEFINITION";
        protected const string OBJECT_SUBTYPE = null;
        protected const string OBJECT_XML_KEY = "Definition";

        /// <summary>
        /// The attribute names are public, so callers can pass the same strings in attribute arrays
        /// and filter dictionaries that the properties below use for lookup.
        /// </summary>
        public const string ATTRIBUTE_SubsystemId = "SubsystemId";
        public const string ATTRIBUTE_TableIndex = "TableIndex";
        public const string ATTRIBUTE_Index = "Index";
        public const string ATTRIBUTE_CATableName = "CATableName";
        public const string ATTRIBUTE_Name = "Name";
        public const string ATTRIBUTE_AdminStatus = "AdminStatus";
        public const string ATTRIBUTE_Severity = "Severity";
        public const string ATTRIBUTE_DebounceTime = "DebounceTime";
        public const string ATTRIBUTE_AttrId = "AttrId";
        public const string ATTRIBUTE_Options = "Options";
        public const string ATTRIBUTE_User = "User";
        public const string ATTRIBUTE_RootCauseAdminStatus = "RootCauseAdminStatus";
        public const string ATTRIBUTE_Category = "Category";
        public const string ATTRIBUTE_StatsTrigger = "StatsTrigger";
        public const string ATTRIBUTE_StatsClear = "StatsClear";
        public const string ATTRIBUTE_Type = "Type";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return null;
        }

        /// <summary>
        /// Together, these three attributes identify one definition. A new list is built on each
        /// call, so a caller that changes the returned list does not affect later calls.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(3) { ATTRIBUTE_SubsystemId, ATTRIBUTE_TableIndex, ATTRIBUTE_Index };
        }

        /// <summary>
        /// The constructor is private, so instances come only from the node lists returned by the
        /// static fetch methods.
        /// </summary>
        private SCAlertDefinition(XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>
        /// The key dictionary holds the three numbers as decimal strings. For example, subsystem 4,
        /// table 2 and index 7 give {SubsystemId:"4", TableIndex:"2", Index:"7"}. Any attribute
        /// names passed in go to GetInternal unchanged.
        /// </summary>
        public static SCAlertDefinition Get(StorageCenter iSystemCom, uint iSubsystem, int iTable, int iIndex, params String[] attributes)
        {
            Dictionary<String, String> xml_key = new Dictionary<string, string>(3);
            xml_key.Add(ATTRIBUTE_SubsystemId, Convert.ToString(iSubsystem));
            xml_key.Add(ATTRIBUTE_TableIndex, Convert.ToString(iTable));
            xml_key.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));
            return GetInternal<SCAlertDefinition>(iSystemCom, OBJECT_TYPE, null, OBJECT_XML_KEY, xml_key, attributes);
        }

        /// <summary>
        /// Each XmlNodeList in the result becomes one object, in the order returned. If no node
        /// lists come back, the result is an empty list. The asynchronous flag is always false for
        /// this type.
        /// </summary>
        public static List<SCAlertDefinition> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<string, string> iFilter)
        {
            List<SCAlertDefinition> objects = new List<SCAlertDefinition>();
            List<XmlNodeList> node_lists = GetBulkInternal(iSystemCom, iAttributes, iFilter, false, OBJECT_TYPE, null, OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in node_lists)
            {
                objects.Add(new SCAlertDefinition(nodes));
            }
            return objects;
        }

        /// <summary>
        /// Each shorter overload passes null for the argument it omits. It then relies on the
        /// three-argument form above.
        /// </summary>
        public static List<SCAlertDefinition> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter);
        }

        public static List<SCAlertDefinition> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null);
        }

        public static List<SCAlertDefinition> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null);
        }

        /// <summary>
        /// The attribute list passed here is always null, so this method offers no way to choose
        /// which attributes to request.
        /// </summary>
        public static List<SCAlertDefinition> GetBulkRegEx(StorageCenter iSystemCom, List<StorageCenterAPI.XML.XMLFilter> iFilter)
        {
            List<SCAlertDefinition> objects = new List<SCAlertDefinition>();
            List<XmlNodeList> node_lists = GetBulkInternalRegEx(iSystemCom, null, iFilter, false, OBJECT_TYPE, null, OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in node_lists)
            {
                objects.Add(new SCAlertDefinition(nodes));
            }
            return objects;
        }

        /// <summary>
        /// The text is the table name, a colon, then the definition name. For example, CATableName
        /// "Disk" and Name "Failed" give "Disk:Failed".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}:{1}", this.CATableName, this.Name);
        }

        public uint SubsystemId
        {
            get { return GetAttributeUInt(ATTRIBUTE_SubsystemId); }
            set { SetAttributeUInt(ATTRIBUTE_SubsystemId, value); }
        }

        public uint TableIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_TableIndex); }
            set { SetAttributeUInt(ATTRIBUTE_TableIndex, value); }
        }

        public uint Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
            set { SetAttributeUInt(ATTRIBUTE_Index, value); }
        }

        public string CATableName
        {
            get { return GetAttributeString(ATTRIBUTE_CATableName); }
            set { SetAttributeString(ATTRIBUTE_CATableName, value); }
        }

        public string Name
        {
            get { return GetAttributeString(ATTRIBUTE_Name); }
            set { SetAttributeString(ATTRIBUTE_Name, value); }
        }

        /// <summary>
        /// The enum-typed properties store raw unsigned numbers. Each getter casts without
        /// checking, so a number with no named enum member still comes back as that enum type.
        /// </summary>
        public AdminStatus AdminStatus
        {
            get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_AdminStatus); }
            set { SetAttributeUInt(ATTRIBUTE_AdminStatus, (uint)value); }
        }

        public SCAlertStatus Severity
        {
            get { return (SCAlertStatus)GetAttributeUInt(ATTRIBUTE_Severity); }
            set { SetAttributeUInt(ATTRIBUTE_Severity, (uint)value); }
        }

        public uint DebounceTime
        {
            get { return GetAttributeUInt(ATTRIBUTE_DebounceTime); }
            set { SetAttributeUInt(ATTRIBUTE_DebounceTime, value); }
        }

        public uint AttrId
        {
            get { return GetAttributeUInt(ATTRIBUTE_AttrId); }
            set { SetAttributeUInt(ATTRIBUTE_AttrId, value); }
        }

        public string Options
        {
            get { return GetAttributeString(ATTRIBUTE_Options); }
            set { SetAttributeString(ATTRIBUTE_Options, value); }
        }

        /// <summary>
        /// User is stored as a number and exposed as UserPrivileges. The setter writes the enum's
        /// underlying value back as a uint.
        /// </summary>
        public UserPrivileges User
        {
            get { return (UserPrivileges)GetAttributeUInt(ATTRIBUTE_User); }
            set { SetAttributeUInt(ATTRIBUTE_User, (uint)value); }
        }

        public AdminStatus RootCauseAdminStatus
        {
            get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_RootCauseAdminStatus); }
            set { SetAttributeUInt(ATTRIBUTE_RootCauseAdminStatus, (uint)value); }
        }

        public AlertCategory Category
        {
            get { return (AlertCategory)GetAttributeUInt(ATTRIBUTE_Category); }
            set { SetAttributeUInt(ATTRIBUTE_Category, (uint)value); }
        }

        public uint StatsTrigger
        {
            get { return GetAttributeUInt(ATTRIBUTE_StatsTrigger); }
            set { SetAttributeUInt(ATTRIBUTE_StatsTrigger, value); }
        }

        public uint StatsClear
        {
            get { return GetAttributeUInt(ATTRIBUTE_StatsClear); }
            set { SetAttributeUInt(ATTRIBUTE_StatsClear, value); }
        }

        /// <summary>
        /// Type uses SCAlertType, the same cast-on-read and uint-on-write pattern as the other enum
        /// properties.
        /// </summary>
        public SCAlertType Type
        {
            get { return (SCAlertType)GetAttributeUInt(ATTRIBUTE_Type); }
            set { SetAttributeUInt(ATTRIBUTE_Type, (uint)value); }
        }
    }
}

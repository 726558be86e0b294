/*
 * Wraps one iSCSI local personality record that the storage center returns as XML, and fetches
 * such records by index or in bulk. The static Get passes a one-entry Index filter to the
 * inherited GetInternal. GetBulk turns every XmlNodeList from GetBulkInternal into its own
 * instance. The GetBulk overloads all funnel into the four-argument version, filling gaps with
 * null filters, null attribute lists or a synchronous call. Each property reads or writes one
 * named attribute through the base class helpers, casting to an enum where the property type needs
 * one. The type and subtype strings reach the base class through the overrides.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Instances hold the attribute data parsed from their XmlNodeList. Every property getter reads
    /// from that data rather than issuing a new query.
    /// </summary>
    public class ISCSILocalPersonalityObject : GalnorenObject
    {
        #region Internal Object Type Strings

        /// <summary>
        /// This type string is passed to GetInternal and GetBulkInternal, and the base class reads
        /// it back through GetObjectType. A change here changes which object type every query
        /// names.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "ISCSILOCALPERSONALITY";
        protected static readonly string OBJECT_SUBTYPE = "";
        /// <summary>
        /// This is the XML element key handed to both fetch helpers together with the type and
        /// subtype. It must stay in step with OBJECT_TYPE, because all three travel together on
        /// every request.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "ISCSILocalPersonality";

        #endregion

        #region Attribute Strings
        /// <summary>
        /// These attribute names are public so callers can build GetBulk filter dictionaries and
        /// attribute arrays. Those then use exactly the strings the properties below read and
        /// write.
        /// </summary>
        public static readonly string ATTRIBUTE_ActivateEnd = "ActivateEnd";
        public static readonly string ATTRIBUTE_ActivateStart = "ActivateStart";
        public static readonly string ATTRIBUTE_ActivateState = "ActivateState";
        public static readonly string ATTRIBUTE_AttachedTransportPortControllerId = "AttachedTransportPortControllerId";
        public static readonly string ATTRIBUTE_AttachedTransportPortIndex = "AttachedTransportPortIndex";
        public static readonly string ATTRIBUTE_CachedAttachedPortControllerId = "CachedAttachedPortControllerId";
        public static readonly string ATTRIBUTE_CachedAttachedPortIndex = "CachedAttachedPortIndex";
        public static readonly string ATTRIBUTE_CountValue = "CountValue";
        public static readonly string ATTRIBUTE_DeactivateEnd = "DeactivateEnd";
        public static readonly string ATTRIBUTE_DeactivateStart = "DeactivateStart";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LastTransportPortControllerId = "LastTransportPortControllerId";
        public static readonly string ATTRIBUTE_LastTransportPortIndex = "LastTransportPortIndex";
        public static readonly string ATTRIBUTE_MapZoneCount = "MapZoneCount";
        public static readonly string ATTRIBUTE_Name = "Name";
        public static readonly string ATTRIBUTE_PersonalityGroup = "PersonalityGroup";
        public static readonly string ATTRIBUTE_PortName = "PortName";
        public static readonly string ATTRIBUTE_PortStatusIgnore = "PortStatusIgnore";
        public static readonly string ATTRIBUTE_Priority = "Priority";
        public static readonly string ATTRIBUTE_ProtocolType = "ProtocolType";
        public static readonly string ATTRIBUTE_RequiredNetwork = "RequiredNetwork";
        public static readonly string ATTRIBUTE_RequiredPortControllerId = "RequiredPortControllerId";
        public static readonly string ATTRIBUTE_RequiredPortIndex = "RequiredPortIndex";
        public static readonly string ATTRIBUTE_Role = "Role";
        public static readonly string ATTRIBUTE_RunCommandControllerId = "RunCommandControllerId";
        public static readonly string ATTRIBUTE_RunCommandPortControllerId = "RunCommandPortControllerId";
        public static readonly string ATTRIBUTE_RunCommandPortIndex = "RunCommandPortIndex";
        public static readonly string ATTRIBUTE_ServerVisibilityPortGroup = "ServerVisibilityPortGroup";
        public static readonly string ATTRIBUTE_Style = "Style";
        public static readonly string ATTRIBUTE_TransportPurpose = "TransportPurpose";
        public static readonly string ATTRIBUTE_UserPreferredControllerId = "UserPreferredControllerId";
        public static readonly string ATTRIBUTE_UserPreferredPortControllerId = "UserPreferredPortControllerId";
        public static readonly string ATTRIBUTE_UserPreferredPortGroup = "UserPreferredPortGroup";
        public static readonly string ATTRIBUTE_UserPreferredPortIndex = "UserPreferredPortIndex";

        #endregion

        #region Method strings

        public static readonly string METHOD_Activate = "Activate";
        public static readonly string METHOD_AttachToPort = "AttachToPort";
        public static readonly string METHOD_Deactivate = "Deactivate";
        public static readonly string METHOD_DetachFromPort = "DetachFromPort";
        public static readonly string METHOD_FlushIo = "FlushIo";
        public static readonly string METHOD_HoldIo = "HoldIo";
        public static readonly string METHOD_InformAttach = "InformAttach";
        public static readonly string METHOD_ReleaseIo = "ReleaseIo";

        #endregion

        #region overrides

        /// <summary>
        /// Supplies the type string to the base class. It returns the same constant the static
        /// fetch methods pass explicitly.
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
        /// Index is the single key attribute, matching the filter key that Get builds. A new list
        /// is created on every call, so a caller that changes the returned list cannot alter what
        /// later calls return.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Index };
        }
        #endregion

        #region Constructors

        /// <summary>
        /// The constructor is private, so outside code cannot create instances with new. Instances
        /// come from the static getters, which supply node lists that were already fetched.
        /// </summary>
        private ISCSILocalPersonalityObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #endregion

        #region Get Methods

        /// <summary>
        /// Looks up one record by its Index value. Any extra attribute names in attributes go to
        /// GetInternal unchanged, together with this class's type, subtype and XML key.
        /// </summary>
        public static ISCSILocalPersonalityObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            // The index is sent as decimal text. For example, iIndex 7 produces the filter entry
            // Index → "7".
            filter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<ISCSILocalPersonalityObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// This is the overload that does the work; every other GetBulk overload calls it. Null
        /// attributes or a null filter are passed straight to GetBulkInternal. iDoAsync is also
        /// forwarded unchanged.
        /// </summary>
        public static List<ISCSILocalPersonalityObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<ISCSILocalPersonalityObject> objects = new List<ISCSILocalPersonalityObject>();

            List<XmlNodeList> objectsNodesList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // When GetBulkInternal yields null, the method logs at verbose level and returns an
            // empty list instead of null. Callers can therefore always iterate the result.
            if (objectsNodesList == null)
            {
                Logging.Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                // Each XmlNodeList becomes one object, in the order GetBulkInternal produced them.
                // Three node lists, for example, yield a three-element list.
                foreach (XmlNodeList nodes in objectsNodesList)
                {
                    objects.Add(new ISCSILocalPersonalityObject(nodes));
                }
            }
            return objects;
        }

        /// <summary>
        /// Fetches every record with no filter and no attribute list. The caller chooses whether
        /// the fetch is asynchronous.
        /// </summary>
        public static List<ISCSILocalPersonalityObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Applies only a filter, and the fetch is synchronous. A filter such as Name → "x" uses
        /// the attribute constants above as keys.
        /// </summary>
        public static List<ISCSILocalPersonalityObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<ISCSILocalPersonalityObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }

        public static List<ISCSILocalPersonalityObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<ISCSILocalPersonalityObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion

        #region Getters/Setters

        /// <summary>
        /// The raw attribute text is returned unparsed. Any parsing of this value is left to the
        /// caller.
        /// </summary>
        public string ActivateEnd
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ActivateEnd);
            }
        }

        public string ActivateStart
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ActivateStart);
            }
        }

        /// <summary>
        /// This getter and the other read-only uint getters have no setter, so these attributes can
        /// only be read through this class.
        /// </summary>
        public uint ActivateState
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ActivateState);
            }
        }

        public uint AttachedTransportPortControllerId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_AttachedTransportPortControllerId);
            }
        }

        public uint AttachedTransportPortIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_AttachedTransportPortIndex);
            }
        }

        public uint CachedAttachedPortControllerId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CachedAttachedPortControllerId);
            }
        }

        public uint CachedAttachedPortIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CachedAttachedPortIndex);
            }
        }

        public uint CountValue
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }

        public string DeactivateEnd
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_DeactivateEnd);
            }
        }

        public string DeactivateStart
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_DeactivateStart);
            }
        }

        /// <summary>
        /// Index is the key attribute and has no setter. It is the value Get filters on.
        /// </summary>
        public UInt32 Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// Writable uint properties hand the new value to SetAttributeUInt under the same attribute
        /// name their getter reads.
        /// </summary>
        public uint LastTransportPortControllerId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_LastTransportPortControllerId);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_LastTransportPortControllerId, value);
            }
        }

        public uint LastTransportPortIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_LastTransportPortIndex);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_LastTransportPortIndex, value);
            }
        }

        public uint MapZoneCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_MapZoneCount);
            }
        }

        public string Name
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_Name, value);
            }
        }

        public uint PersonalityGroup
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_PersonalityGroup);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PersonalityGroup, value);
            }
        }

        public string PortName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_PortName);
            }
            set
            {
                SetAttributeString(ATTRIBUTE_PortName, value);
            }
        }

        public uint PortStatusIgnore
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_PortStatusIgnore);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_PortStatusIgnore, value);
            }
        }

        public uint Priority
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Priority);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Priority, value);
            }
        }

        /// <summary>
        /// The stored uint is cast through int to the enum. The enum member therefore equals the
        /// stored number; for example, a stored 2 gives the member whose value is 2.
        /// </summary>
        public ProtocolTransportType ProtocolType
        {
            get
            {
                return (ProtocolTransportType)(int)GetAttributeUInt(ATTRIBUTE_ProtocolType);
            }
        }

        /// <summary>
        /// The getter and setter convert in opposite directions through int. Setting a member and
        /// then reading it back returns the same member.
        /// </summary>
        public RequiredNetwork RequiredNetwork
        {
            get
            {
                return (RequiredNetwork)(int)GetAttributeUInt(ATTRIBUTE_RequiredNetwork);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_RequiredNetwork, (uint)(int)value);
            }
        }

        public uint RequiredPortControllerId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_RequiredPortControllerId);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_RequiredPortControllerId, value);
            }
        }

        public uint RequiredPortIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_RequiredPortIndex);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_RequiredPortIndex, value);
            }
        }

        public uint Role
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Role);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Role, value);
            }
        }

        public uint RunCommandControllerId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_RunCommandControllerId);
            }
        }

        public uint RunCommandPortControllerId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_RunCommandPortControllerId);
            }
        }

        public uint RunCommandPortIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_RunCommandPortIndex);
            }
        }

        public uint ServerVisibilityPortGroup
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ServerVisibilityPortGroup);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_ServerVisibilityPortGroup, value);
            }
        }

        public uint Style
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Style);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_Style, value);
            }
        }

        /// <summary>
        /// The cast spells out the namespace-qualified enum type. This keeps the cast pointing at
        /// the enum rather than at this property, which has the same name.
        /// </summary>
        public TransportPurpose TransportPurpose
        {
            get
            {
                return (StorageCenterAPI.TransportPurpose)(int)GetAttributeUInt(ATTRIBUTE_TransportPurpose);
            }
        }

        public uint UserPreferredControllerId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_UserPreferredControllerId);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_UserPreferredControllerId, value);
            }
        }

        public uint UserPreferredPortControllerId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_UserPreferredPortControllerId);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_UserPreferredPortControllerId, value);
            }
        }

        public uint UserPreferredPortGroup
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_UserPreferredPortGroup);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_UserPreferredPortGroup, value);
            }
        }

        /// <summary>
        /// Like the other UserPreferred properties, this is a read-write uint. The setter writes
        /// the value under the same attribute name the getter reads.
        /// </summary>
        public uint UserPreferredPortIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_UserPreferredPortIndex);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_UserPreferredPortIndex, value);
            }
        }

        #endregion
    }
}

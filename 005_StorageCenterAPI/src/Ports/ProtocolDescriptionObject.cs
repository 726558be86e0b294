/*
 * Wraps the "PROTOCOLDESCRIPTION" record for one protocol type, keyed by ProtocolType alone. Get
 * and GetBulk fetch records through the GalnorenObject static helpers and wrap each XmlNodeList in
 * an instance, and the properties then read or write named attributes. The sixteen
 * ConvertIpAddress slots, the count and the key are read-only. The port-failure, refresh-delay and
 * transport-mode settings have setters. TransportMode is stored as an unsigned integer and cast to
 * and from its enum.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI;

namespace StorageCenterAPI.Ports
{
    public class ProtocolDescriptionObject : GalnorenObject
    {
        #region Constants
        /// <summary>
        /// Type string passed to both fetch helpers and returned by GetObjectType.
        /// </summary>
        protected static readonly String OBJECT_TYPE = "PROTOCOLDESCRIPTION";
        /// <summary>
        /// Has no initializer, so by the language default it is null and is passed as null to both
        /// fetch helpers.
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE;
        protected static readonly String OBJECT_XML_KEY = "ProtocolDescription";

        /// <summary>
        /// Sixteen numbered names, declared in string order (1, then 10 to 16, then 2 to 9) rather
        /// than numeric order. The matching properties below follow the same order, so a new slot
        /// needs placing by that rule to keep the two lists aligned.
        /// </summary>
        public static readonly String ATTRIBUTE_ConvertIpAddress1 = "ConvertIpAddress1";
        public static readonly String ATTRIBUTE_ConvertIpAddress10 = "ConvertIpAddress10";
        public static readonly String ATTRIBUTE_ConvertIpAddress11 = "ConvertIpAddress11";
        public static readonly String ATTRIBUTE_ConvertIpAddress12 = "ConvertIpAddress12";
        public static readonly String ATTRIBUTE_ConvertIpAddress13 = "ConvertIpAddress13";
        public static readonly String ATTRIBUTE_ConvertIpAddress14 = "ConvertIpAddress14";
        public static readonly String ATTRIBUTE_ConvertIpAddress15 = "ConvertIpAddress15";
        public static readonly String ATTRIBUTE_ConvertIpAddress16 = "ConvertIpAddress16";
        public static readonly String ATTRIBUTE_ConvertIpAddress2 = "ConvertIpAddress2";
        public static readonly String ATTRIBUTE_ConvertIpAddress3 = "ConvertIpAddress3";
        public static readonly String ATTRIBUTE_ConvertIpAddress4 = "ConvertIpAddress4";
        public static readonly String ATTRIBUTE_ConvertIpAddress5 = "ConvertIpAddress5";
        public static readonly String ATTRIBUTE_ConvertIpAddress6 = "ConvertIpAddress6";
        public static readonly String ATTRIBUTE_ConvertIpAddress7 = "ConvertIpAddress7";
        public static readonly String ATTRIBUTE_ConvertIpAddress8 = "ConvertIpAddress8";
        public static readonly String ATTRIBUTE_ConvertIpAddress9 = "ConvertIpAddress9";
        /// <summary>
        /// Names for the count, the port-failure and refresh settings, the key and the transport
        /// mode. Each one is looked up exactly as spelled here.
        /// </summary>
        public static readonly String ATTRIBUTE_CountValue = "CountValue";
        public static readonly String ATTRIBUTE_PortFailureBehavior = "PortFailureBehavior";
        public static readonly String ATTRIBUTE_PortFailureHysteresisDelay = "PortFailureHysteresisDelay";
        public static readonly String ATTRIBUTE_ProtocolType = "ProtocolType";
        public static readonly String ATTRIBUTE_RefreshCachedInfoDelay = "RefreshCachedInfoDelay";
        public static readonly String ATTRIBUTE_TransportMode = "TransportMode"; 

        /// <summary>
        /// Operation names held as plain strings, each equal to its field suffix.
        /// </summary>
        public static readonly String METHOD_Convert = "Convert";
        public static readonly String METHOD_ConvertIsAllowed = "ConvertIsAllowed";
        public static readonly String METHOD_ForceConvert = "ForceConvert";
        #endregion Constants

        /// <summary>
        /// The overrides return the same constants that the static fetch methods pass explicitly,
        /// so the base class's instance code and the fetch path agree on type and subtype.
        /// </summary>
        protected override string GetObjectType()
        {
            return ProtocolDescriptionObject.OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return ProtocolDescriptionObject.OBJECT_SUBTYPE;
        }

        /// <summary>
        /// ProtocolType is the sole key, and Get builds a one-entry dictionary under the same name.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ProtocolDescriptionObject.ATTRIBUTE_ProtocolType };
        }

        /// <summary>
        /// Private, so instances exist only as results of Get or GetBulk, each over one record's
        /// node list.
        /// </summary>
        private ProtocolDescriptionObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        public static ProtocolDescriptionObject Get(StorageCenter iSystemCom, UInt32 iProtocolType, params string[] attributes)
        {
            // For example, protocol type 3 gives the key ProtocolType="3". Extra attribute names
            // are forwarded unchanged, and leaving them out forwards an empty array.
            Dictionary<string, string> key = new Dictionary<string, string>(1);
            key.Add(ProtocolDescriptionObject.ATTRIBUTE_ProtocolType, iProtocolType.ToString());

            return GalnorenObject.GetInternal<ProtocolDescriptionObject>(iSystemCom, ProtocolDescriptionObject.OBJECT_TYPE, ProtocolDescriptionObject.OBJECT_SUBTYPE, ProtocolDescriptionObject.OBJECT_XML_KEY, key, attributes);
        }
        /// <summary>
        /// Full form that the shorter overloads forward to. It produces one instance per returned
        /// XmlNodeList, in the order they came back.
        /// </summary>
        public static List<ProtocolDescriptionObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter
            ,bool iDoAsync)
        {
            List<ProtocolDescriptionObject> retObjects = new List<ProtocolDescriptionObject>();

            List<XmlNodeList> nodeLists = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync
                , OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            //Verify that our node list is not null
            if (nodeLists == null)
            {
                // A null result is logged and the empty list is returned, which looks the same to
                // callers as a query with no matches.
                Logging.Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (XmlNodeList nodeItem in nodeLists)
                {
                    retObjects.Add(new ProtocolDescriptionObject(nodeItem));
                }
            }

            return retObjects;
        }
        #region OverloadedGetBulk
        /// <summary>
        /// Defaults used by these overloads: null attribute list, null filter and synchronous
        /// querying unless the flag is given.
        /// </summary>
        public static List<ProtocolDescriptionObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        public static List<ProtocolDescriptionObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<ProtocolDescriptionObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }
        public static List<ProtocolDescriptionObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<ProtocolDescriptionObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion OverloadedGetBulk

        #region ObjectProperties
        /// <summary>
        /// Each address slot is read-only and returns the attribute as stored, as a string. The
        /// other fifteen slots follow the same pattern.
        /// </summary>
        public string ConvertIpAddress1
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress1); }
        }

        public string ConvertIpAddress10
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress10); }
        }

        public string ConvertIpAddress11
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress11); }
        }

        public string ConvertIpAddress12
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress12); }
        }

        public string ConvertIpAddress13
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress13); }
        }

        public string ConvertIpAddress14
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress14); }
        }

        public string ConvertIpAddress15
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress15); }
        }

        public string ConvertIpAddress16
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress16); }
        }

        public string ConvertIpAddress2
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress2); }
        }

        public string ConvertIpAddress3
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress3); }
        }

        public string ConvertIpAddress4
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress4); }
        }

        public string ConvertIpAddress5
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress5); }
        }

        public string ConvertIpAddress6
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress6); }
        }

        public string ConvertIpAddress7
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress7); }
        }

        public string ConvertIpAddress8
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress8); }
        }

        public string ConvertIpAddress9
        {
            get { return GetAttributeString(ProtocolDescriptionObject.ATTRIBUTE_ConvertIpAddress9); }
        }

        /// <summary>
        /// Read-only count taken from the record.
        /// </summary>
        public UInt32 CountValue
        {
            get { return GetAttributeUInt(ProtocolDescriptionObject.ATTRIBUTE_CountValue); }
        }

        /// <summary>
        /// Writable setting, stored under its attribute name with SetAttributeUInt. The same
        /// applies to the hysteresis delay and the refresh delay below.
        /// </summary>
        public UInt32 PortFailureBehavior
        {
            get { return GetAttributeUInt(ProtocolDescriptionObject.ATTRIBUTE_PortFailureBehavior); }
            set { SetAttributeUInt(ProtocolDescriptionObject.ATTRIBUTE_PortFailureBehavior, value); }
        }

        public UInt32 PortFailureHysteresisDelay
        {
            get { return GetAttributeUInt(ProtocolDescriptionObject.ATTRIBUTE_PortFailureHysteresisDelay); }
            set { SetAttributeUInt(ProtocolDescriptionObject.ATTRIBUTE_PortFailureHysteresisDelay, value); }
        }

        /// <summary>
        /// Key attribute, read-only.
        /// </summary>
        public UInt32 ProtocolType
        {
            get { return GetAttributeUInt(ProtocolDescriptionObject.ATTRIBUTE_ProtocolType); }
        }

        public UInt32 RefreshCachedInfoDelay
        {
            get { return GetAttributeUInt(ProtocolDescriptionObject.ATTRIBUTE_RefreshCachedInfoDelay); }
            set { SetAttributeUInt(ProtocolDescriptionObject.ATTRIBUTE_RefreshCachedInfoDelay, value); }
        }

        public TransportMode TransportMode
        {
            // Casting to the enum does not check the value, so a stored number with no matching
            // TransportMode member still comes back as that number. The setter casts the member
            // back to uint.
            get { return (TransportMode)GetAttributeUInt(ProtocolDescriptionObject.ATTRIBUTE_TransportMode); }
            set { SetAttributeUInt(ProtocolDescriptionObject.ATTRIBUTE_TransportMode, (uint)value); }
        } 
        #endregion ObjectProperties
    }
}

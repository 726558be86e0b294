/*
 * Wraps one "PORTGROUP" record from a StorageCenter as a typed object. Its properties read and
 * write named attributes through the GalnorenObject base. Get fetches one record by the composite
 * key of GroupId and ProtocolType. GetBulk fetches many records, optionally narrowed by attribute
 * names and a filter, and wraps each returned XmlNodeList in a new instance. The three type
 * constants are passed explicitly into the static base helpers and are also returned by the
 * overrides, so both paths must keep using the same values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI;

namespace StorageCenterAPI.Ports
{
    public class PortGroupObject : GalnorenObject
    {
        /// <summary>
        /// Returns the same constant that the static fetch methods pass explicitly, so base-class
        /// code calling this override sees the type the record was fetched under.
        /// </summary>
        protected override string GetObjectType()
        {
            return PortGroupObject.OBJECT_TYPE;
        }
        protected override string GetObjectSubtype()
        {
            return PortGroupObject.OBJECT_SUBTYPE;
        }
        #region CONSTANTS
        /// <summary>
        /// The subtype below stays null and is passed through unchanged to GetInternal and
        /// GetBulkInternal.
        /// </summary>
        protected static readonly String OBJECT_TYPE = "PORTGROUP";
        protected static readonly String OBJECT_SUBTYPE = null;
        protected static readonly String OBJECT_XML_KEY = "PortGroup";


        /// <summary>
        /// Each property getter and setter looks its value up by one of these strings, so changing
        /// a constant changes which attribute that property reads or writes.
        /// </summary>
        public static readonly String ATTRIBUTE_CountValue = "CountValue";
        public static readonly String ATTRIBUTE_FaultDomain = "FaultDomain";
        public static readonly String ATTRIBUTE_GroupId = "GroupId";
        public static readonly String ATTRIBUTE_IpAddress = "IpAddress";
        public static readonly String ATTRIBUTE_IpGateway = "IpGateway";
        public static readonly String ATTRIBUTE_IpSubnetMask = "IpSubnetMask";
        public static readonly String ATTRIBUTE_Name = "Name";
        public static readonly String ATTRIBUTE_Notes = "Notes";
        public static readonly String ATTRIBUTE_ProtocolType = "ProtocolType";
        #endregion CONSTANTS

        /// <summary>
        /// GroupId and ProtocolType together identify a port group. Get builds its key dictionary
        /// from the same two names, so both places must change together.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(2)
            {
                 ATTRIBUTE_GroupId
                ,ATTRIBUTE_ProtocolType
            };
        }

        /// <summary>
        /// Private, so instances come only from Get and GetBulk, each built from the nodes of one
        /// returned record.
        /// </summary>
        private PortGroupObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        public static PortGroupObject Get(StorageCenter iSystemCom, UInt32 iGroupId, UInt32 iProtocolType, params string[] attributes)
        {
            // Both ids become decimal strings for the key; for example group 7 and protocol 2 give
            // GroupId="7" and ProtocolType="2". Calling without attribute names passes an empty
            // params array.
            Dictionary<string, string> key = new Dictionary<string, string>(2);
            key.Add(PortGroupObject.ATTRIBUTE_GroupId, iGroupId.ToString());
            key.Add(PortGroupObject.ATTRIBUTE_ProtocolType, iProtocolType.ToString());

            return GalnorenObject.GetInternal<PortGroupObject>(iSystemCom, PortGroupObject.OBJECT_TYPE, PortGroupObject.OBJECT_SUBTYPE, PortGroupObject.OBJECT_XML_KEY, key, attributes);
        }

        /// <summary>
        /// This is the full form that every shorter overload forwards to, and it builds the result
        /// in the order of the returned node lists.
        /// </summary>
        public static List<PortGroupObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter
            ,bool iDoAsync)
        {
            List<PortGroupObject> retObjects = new List<PortGroupObject>();

            List<XmlNodeList> nodeLists = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync
                , OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            //Verify that our node list is not null
            if (nodeLists == null)
            {
                // A null result is only logged, and the method returns an empty list, so callers
                // cannot tell it apart from a query that matched nothing.
                Logging.Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach (XmlNodeList nodeItem in nodeLists)
                {
                    retObjects.Add(new PortGroupObject(nodeItem));
                }
            }

            return retObjects;
        }

        #region OverloadedGetBulk
        /// <summary>
        /// The shorter overloads fill missing arguments with null attributes, a null filter and
        /// synchronous querying.
        /// </summary>
        public static List<PortGroupObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        public static List<PortGroupObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<PortGroupObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }
        public static List<PortGroupObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<PortGroupObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion OverloadedGetBulk

        #region ObjectProperties
        /// <summary>
        /// Read-only on this object: the value can only come from the fetched record.
        /// </summary>
        public UInt32 CountValue
        {
            get { return GetAttributeUInt(PortGroupObject.ATTRIBUTE_CountValue); }
        }

        /// <summary>
        /// Writable attribute, stored with SetAttributeUInt under the FaultDomain name.
        /// </summary>
        public UInt32 FaultDomain
        {
            get { return GetAttributeUInt(PortGroupObject.ATTRIBUTE_FaultDomain); }
            set { SetAttributeUInt(PortGroupObject.ATTRIBUTE_FaultDomain, value); }
        }

        /// <summary>
        /// Both key attributes, GroupId here and ProtocolType below, have getters only.
        /// </summary>
        public UInt32 GroupId
        {
            get { return GetAttributeUInt(PortGroupObject.ATTRIBUTE_GroupId); }
        }

        /// <summary>
        /// The string settings from here through Notes each have a getter and a setter over the
        /// matching attribute name.
        /// </summary>
        public string IpAddress
        {
            get { return GetAttributeString(PortGroupObject.ATTRIBUTE_IpAddress); }
            set { SetAttributeString(PortGroupObject.ATTRIBUTE_IpAddress,value); }
        }

        public string IpGateway
        {
            get { return GetAttributeString(PortGroupObject.ATTRIBUTE_IpGateway); }
            set { SetAttributeString(PortGroupObject.ATTRIBUTE_IpGateway, value); }
        }

        public string IpSubnetMask
        {
            get { return GetAttributeString(PortGroupObject.ATTRIBUTE_IpSubnetMask); }
            set { SetAttributeString(PortGroupObject.ATTRIBUTE_IpSubnetMask, value); }
        }

        public string Name
        {
            get { return GetAttributeString(PortGroupObject.ATTRIBUTE_Name); }
            set { SetAttributeString(PortGroupObject.ATTRIBUTE_Name, value); }
        }

        public string Notes
        {
            get { return GetAttributeString(PortGroupObject.ATTRIBUTE_Notes); }
            set { SetAttributeString(PortGroupObject.ATTRIBUTE_Notes, value); }
        }

        /// <summary>
        /// Key attribute, read-only, returned as the stored unsigned integer.
        /// </summary>
        public UInt32 ProtocolType
        {
            get { return GetAttributeUInt(PortGroupObject.ATTRIBUTE_ProtocolType); }
        }
        #endregion ObjectProperties
    }
}

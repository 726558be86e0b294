/*
 * Fetches one kind of "IPC" record, subtype "IPCSCSIDevice", from a StorageCenter and exposes its
 * attributes as typed properties. Get turns a single index into a one-entry filter and passes it,
 * with the type, subtype and XML key, to the base class's GetInternal. GetBulk asks
 * GetBulkInternal for raw XML node lists and wraps each one in a new instance. The short GetBulk
 * overloads fill in null attributes, a null filter and a synchronous call. Each property reads its
 * attribute as an unsigned integer, casting to an enum where needed, and AdminStatus can also be
 * written back.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Virtualization
{
    public class IPCLocalDeviceObject : GalnorenObject
    {
        /// <summary>
        /// "IPC" alone does not pick out these records, since connection records in this namespace
        /// use the same type; the subtype below tells them apart.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "IPC";
        protected static readonly string OBJECT_XML_KEY = "IPCSCSIDevice";
        /// <summary>
        /// The subtype and the XML key hold the same text, and both are passed on every retrieval
        /// call.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = "IPCSCSIDevice";
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        protected override List<string> GetKeyAttributes()
        {
            // Index is the only key attribute, matching the single filter entry that Get builds.
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        /// <summary>
        /// The constructor is private, so code outside the class gets instances through Get or
        /// GetBulk.
        /// </summary>
        private IPCLocalDeviceObject(XmlNodeList iNodes) : base(iNodes) { }

        #region " Constants "

        #region Attributes

        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        /** @attribute AdminStatus
        * @memberof IPCLocalDeviceObject
        *	AdminStatus		Admin Status */
        public static readonly string ATTRIBUTE_Index = "Index";
        /** @attribute Index
        * @memberof IPCLocalDeviceObject
        *	uint			Index */
        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        /** @attribute OperStatus
        * @memberof IPCLocalDeviceObject
        *	OperStatus		Operation Status */

        #endregion

        #endregion

        #region " Object Instance Accessor/Modifier API "
        #region " External Retrieval "

        public static IPCLocalDeviceObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            // The index goes in as its decimal text, so index 7 becomes the filter entry "Index" =
            // "7".
            filter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));
            return GetInternal<IPCLocalDeviceObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        public static List<IPCLocalDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<IPCLocalDeviceObject> objs = new List<IPCLocalDeviceObject>();
            // Null attributes or a null filter from the overloads are passed through unchanged.
            // Each returned node list becomes one object, so no matches gives an empty list.
            List<XmlNodeList> objNodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in objNodeList)
            {
                objs.Add(new IPCLocalDeviceObject(nodes));
            }
            return objs;
        }
        /// <summary>
        /// Every overload calls the four-argument GetBulk and runs synchronously unless iDoAsync is
        /// passed.
        /// </summary>
        public static List<IPCLocalDeviceObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
        public static List<IPCLocalDeviceObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
        public static List<IPCLocalDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
        public static List<IPCLocalDeviceObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }

        #endregion

        #region " External Modification "


        #endregion

        #region " External Processes "


        #endregion

        #region " Accessors "

        /** @value_attribute AdminStatus
        * @memberof IPCLocalDeviceObject
        * @This property represents the value of the mapped "AdminStatus" attribute.
        *	AdminStatus		Admin Status */
        public AdminStatus AdminStatus { get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_AdminStatus); } set { SetAttributeUInt(ATTRIBUTE_AdminStatus, (uint)value); } }

        /** @value_attribute Index
        * @memberof IPCLocalDeviceObject
        * @This property represents the value of the mapped "Index" attribute.
        *	uint			Index */
        public uint Index { get { return GetAttributeUInt(ATTRIBUTE_Index); } }

        /** @value_attribute OperStatus
        * @memberof IPCLocalDeviceObject
        * @This property represents the value of the mapped "OperStatus" attribute.
        *	OperStatus		Operation Status */
        public OperStatus OperStatus { get { return (OperStatus)GetAttributeUInt(ATTRIBUTE_OperStatus); } }
        #endregion
        #endregion
    }
}

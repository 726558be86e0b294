using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Virtualization
{
    /// <summary>
    /// A view of one remote messaging device, keyed by Index. AdminStatus, ControllerId and PathId
    /// can be set, while Index, OperStatus and SystemSN are read-only.
    /// </summary>
    public class IPCRemoteDeviceObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "IPC";
        /// <summary>
        /// The subtype is what tells remote devices apart from local ones under the same "IPC"
        /// type.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = "IPCSCSIRemDevice";
        protected static readonly string OBJECT_XML_KEY = "IPCSCSIRemDevice";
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
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        /// <summary>
        /// Private, so remote devices are built only from XML nodes returned by the array.
        /// </summary>
        private IPCRemoteDeviceObject(XmlNodeList iNodes) : base(iNodes) { }

        #region " Constants "

        #region Attributes

        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        /** @attribute AdminStatus
        * @memberof IPCRemoteDeviceObject
        *	AdminStatus		Admin Status */
        public static readonly string ATTRIBUTE_ControllerId = "ControllerId";
        /** @attribute ControllerId
        * @memberof IPCRemoteDeviceObject
        *	uint			Controller ID */
        public static readonly string ATTRIBUTE_Index = "Index";
        /** @attribute Index
        * @memberof IPCRemoteDeviceObject
        *	uint			Index */
        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        /** @attribute OperStatus
        * @memberof IPCRemoteDeviceObject
        *	OperStatus		Operation Status */
        public static readonly string ATTRIBUTE_PathId = "PathId";
        /** @attribute PathId
        * @memberof IPCRemoteDeviceObject
        *	uint			Path ID */
        public static readonly string ATTRIBUTE_SystemSN = "SystemSN";
        /** @attribute SystemSN
        * @memberof IPCRemoteDeviceObject
        *	uint			System Serial Number */

        #endregion

        #endregion

        #region " Object Instance Accessor/Modifier API "
        #region " External Retrieval "

        public static IPCRemoteDeviceObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // The single key is the index, sent as decimal text.
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));
            return GetInternal<IPCRemoteDeviceObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        /// <summary>
        /// The list is always non-null, with one device per returned node list.
        /// </summary>
        public static List<IPCRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<IPCRemoteDeviceObject> objs = new List<IPCRemoteDeviceObject>();
            List<XmlNodeList> objNodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in objNodeList)
            {
                objs.Add(new IPCRemoteDeviceObject(nodes));
            }
            return objs;
        }
        /// <summary>
        /// Only this overload lets the caller choose async; the rest fix it at false.
        /// </summary>
        public static List<IPCRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
        public static List<IPCRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
        public static List<IPCRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
        public static List<IPCRemoteDeviceObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }

        #endregion

        #region " External Modification "


        #endregion

        #region " External Processes "


        #endregion

        #region " Accessors "

        /** @value_attribute AdminStatus
        * @memberof IPCRemoteDeviceObject
        * @This property represents the value of the mapped "AdminStatus" attribute.
        *	AdminStatus		Admin Status */
        public AdminStatus AdminStatus { get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_AdminStatus); } set { SetAttributeUInt(ATTRIBUTE_AdminStatus, (uint)value); } }

        /** @value_attribute ControllerId
        * @memberof IPCRemoteDeviceObject
        * @This property represents the value of the mapped "ControllerId" attribute.
        *	uint			Controller ID */
        public uint ControllerID { get { return GetAttributeUInt(ATTRIBUTE_ControllerId); } set { SetAttributeUInt(ATTRIBUTE_ControllerId, value); } }

        /** @value_attribute Index
        * @memberof IPCRemoteDeviceObject
        * @This property represents the value of the mapped "Index" attribute.
        *	uint			Index */
        public uint Index { get { return GetAttributeUInt(ATTRIBUTE_Index); } }

        /** @value_attribute OperStatus
        * @memberof IPCRemoteDeviceObject
        * @This property represents the value of the mapped "OperStatus" attribute.
        *	OperStatus		Operation Status */
        public OperStatus OperStatus { get { return (OperStatus)GetAttributeUInt(ATTRIBUTE_OperStatus); } }

        /** @value_attribute PathId
        * @memberof IPCRemoteDeviceObject
        * @This property represents the value of the mapped "PathId" attribute.
        *	uint			Path ID */
        public uint PathID { get { return GetAttributeUInt(ATTRIBUTE_PathId); } set { SetAttributeUInt(ATTRIBUTE_PathId, value); } }

        /** @value_attribute SystemSN
        * @memberof IPCRemoteDeviceObject
        * @This property represents the value of the mapped "SystemSN" attribute.
        *	uint			System Serial Number */
        public uint SystemSN { get { return GetAttributeUInt(ATTRIBUTE_SystemSN); } }

        #endregion
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Virtualization
{
    /// <summary>
    /// A read-only view of one messaging path, keyed by four attributes: Source, Destination, Type
    /// and Inst.
    /// </summary>
    public class IPCConfigPathObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "IPCPATH";
        /// <summary>
        /// Here the XML key is the same as the type, all upper case, unlike the destination view.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "IPCPATH";
        protected static readonly string OBJECT_SUBTYPE = null;
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// The order of these keys matches the filter built in Get. A path is unique only when all
        /// four are given.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(4) { ATTRIBUTE_Source, ATTRIBUTE_Destination, ATTRIBUTE_Type, ATTRIBUTE_Inst };
        }

        /// <summary>
        /// Private, so paths are built only from XML nodes returned by the array.
        /// </summary>
        private IPCConfigPathObject(XmlNodeList iNodes) : base(iNodes) { }

        #region " Constants "

        #region Attributes

        /// <summary>
        /// ConnState is read as a raw string, while AdminStatus, DevType and OpState are cast from
        /// uint to their enums.
        /// </summary>
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        /** @attribute AdminStatus
        * @memberof IPCConfigPathObject
        *	AdminStatus		Admin Status */
        public static readonly string ATTRIBUTE_ConnState = "ConnState";
        /** @attribute ConnState
        * @memberof IPCConfigPathObject
        *	string			Connection State */
        public static readonly string ATTRIBUTE_Destination = "Destination";
        /** @attribute Destination
        * @memberof IPCConfigPathObject
        *	uint			Destination */
        public static readonly string ATTRIBUTE_DevType = "DevType";
        /** @attribute DevType
        * @memberof IPCConfigPathObject
        *	IPCDeviceType		Device Type */
        public static readonly string ATTRIBUTE_HbMaxCnt = "HbMaxCnt";
        /** @attribute HbMaxCnt
        * @memberof IPCConfigPathObject
        *	uint			Heartbeat Max Count */
        public static readonly string ATTRIBUTE_HbMissing = "HbMissing";
        /** @attribute HbMissing
        * @memberof IPCConfigPathObject
        *	uint			Heartbeats Missing */
        public static readonly string ATTRIBUTE_HbPeriod = "HbPeriod";
        /** @attribute HbPeriod
        * @memberof IPCConfigPathObject
        *	uint			Heartbeat Period */
        public static readonly string ATTRIBUTE_HbRecv = "HbRecv";
        /** @attribute HbRecv
        * @memberof IPCConfigPathObject
        *	uint			Heartbeats Received */
        public static readonly string ATTRIBUTE_HbSent = "HbSent";
        /** @attribute HbSent
        * @memberof IPCConfigPathObject
        *	uint			Heartbeats Sent */
        public static readonly string ATTRIBUTE_Inst = "Inst";
        /** @attribute Inst
        * @memberof IPCConfigPathObject
        *	uint			Instance */
        public static readonly string ATTRIBUTE_MsgRecv = "MsgRecv";
        /** @attribute MsgRecv
        * @memberof IPCConfigPathObject
        *	uint			Messages Received */
        public static readonly string ATTRIBUTE_MsgSent = "MsgSent";
        /** @attribute MsgSent
        * @memberof IPCConfigPathObject
        *	uint			Messages Sent */
        public static readonly string ATTRIBUTE_OpState = "OpState";
        /** @attribute OpState
        * @memberof IPCConfigPathObject
        *	IPCOperState		Operation State */
        public static readonly string ATTRIBUTE_SegMsgRecv = "SegMsgRecv";
        /** @attribute SegMsgRecv
        * @memberof IPCConfigPathObject
        *	uint			Segmented Messages Received */
        public static readonly string ATTRIBUTE_SegMsgSent = "SegMsgSent";
        /** @attribute SegMsgSent
        * @memberof IPCConfigPathObject
        *	uint			Segmented Messages Sent */
        public static readonly string ATTRIBUTE_SegRecv = "SegRecv";
        /** @attribute SegRecv
        * @memberof IPCConfigPathObject
        *	uint			Segments Received */
        public static readonly string ATTRIBUTE_SegSent = "SegSent";
        /** @attribute SegSent
        * @memberof IPCConfigPathObject
        *	uint			Segments Sent */
        public static readonly string ATTRIBUTE_Source = "Source";
        /** @attribute Source
        * @memberof IPCConfigPathObject
        *	uint			Source */
        public static readonly string ATTRIBUTE_Type = "Type";
        /** @attribute Type
        * @memberof IPCConfigPathObject
        *	uint			Type */

        #endregion

        #endregion

        #region " Object Instance Accessor/Modifier API "

        #region " External Retrieval "

        public static IPCConfigPathObject Get(StorageCenter iSystemCom, uint iSource, uint iDestination, uint iType,
            uint iInstance, params string[] attributes)
        {
            // The capacity of four matches the key count. Each key is sent as decimal text, for
            // example instance 0 becomes "0".
            Dictionary<string, string> filter = new Dictionary<string, string>(4);
            filter.Add(ATTRIBUTE_Source, Convert.ToString(iSource));
            filter.Add(ATTRIBUTE_Destination, Convert.ToString(iDestination));
            filter.Add(ATTRIBUTE_Type, Convert.ToString(iType));
            filter.Add(ATTRIBUTE_Inst, Convert.ToString(iInstance));
            // The filter carries every key attribute, so at most one path is meant to match.
            return GetInternal<IPCConfigPathObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        /// <summary>
        /// The result list is always non-null. It holds one path per returned node list.
        /// </summary>
        public static List<IPCConfigPathObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<IPCConfigPathObject> objs = new List<IPCConfigPathObject>();
            List<XmlNodeList> objNodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in objNodeList)
            {
                objs.Add(new IPCConfigPathObject(nodes));
            }
            return objs;
        }
        /// <summary>
        /// Only this overload lets the caller choose async; the rest fix it at false.
        /// </summary>
        public static List<IPCConfigPathObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
        public static List<IPCConfigPathObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
        public static List<IPCConfigPathObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
        public static List<IPCConfigPathObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }

        #endregion

        #region " External Modification "


        #endregion

        #region " External Processes "


        #endregion

        #region " Accessors "

        /** @value_attribute AdminStatus
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "AdminStatus" attribute.
        *	AdminStatus		Admin Status */
        public AdminStatus AdminStatus { get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_AdminStatus); } }

        /** @value_attribute ConnState
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "ConnState" attribute.
        *	string			Connection State */
        public string ConnectionState { get { return GetAttributeString(ATTRIBUTE_ConnState); } }

        /** @value_attribute Destination
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "Destination" attribute.
        *	uint			Destination */
        public uint Destination { get { return GetAttributeUInt(ATTRIBUTE_Destination); } }

        /** @value_attribute DevType
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "DevType" attribute.
        *	IPCDeviceType		Device Type */
        public IPCDeviceType DeviceType { get { return (IPCDeviceType)GetAttributeUInt(ATTRIBUTE_DevType); } }

        /** @value_attribute HbMaxCnt
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "HbMaxCnt" attribute.
        *	uint			Heartbeat Max Count */
        public uint HeartbeatMaxCount { get { return GetAttributeUInt(ATTRIBUTE_HbMaxCnt); } }

        /** @value_attribute HbMissing
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "HbMissing" attribute.
        *	uint			Heartbeats Missing */
        public uint HeartbeatMissing { get { return GetAttributeUInt(ATTRIBUTE_HbMissing); } }

        /** @value_attribute HbPeriod
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "HbPeriod" attribute.
        *	uint			Heartbeat Period */
        public uint HeartbeatPeriod { get { return GetAttributeUInt(ATTRIBUTE_HbPeriod); } }

        /** @value_attribute HbRecv
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "HbRecv" attribute.
        *	uint			Heartbeats Received */
        public uint HeartbeatReceive { get { return GetAttributeUInt(ATTRIBUTE_HbRecv); } }

        /** @value_attribute HbSent
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "HbSent" attribute.
        *	uint			Heartbeats Sent */
        public uint HeartbeatSent { get { return GetAttributeUInt(ATTRIBUTE_HbSent); } }

        /** @value_attribute Inst
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "Inst" attribute.
        *	uint			Instance */
        public uint Instance { get { return GetAttributeUInt(ATTRIBUTE_Inst); } }

        /** @value_attribute MsgRecv
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "MsgRecv" attribute.
        *	uint			Messages Received */
        public uint MessagesReceived { get { return GetAttributeUInt(ATTRIBUTE_MsgRecv); } }

        /** @value_attribute MsgSent
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "MsgSent" attribute.
        *	uint			Messages Sent */
        public uint MessagesSent { get { return GetAttributeUInt(ATTRIBUTE_MsgSent); } }

        /** @value_attribute OpState
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "OpState" attribute.
        *	IPCOperState		Operation State */
        public IPCOperState OperState { get { return (IPCOperState)GetAttributeUInt(ATTRIBUTE_OpState); } }

        /** @value_attribute SegMsgRecv
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "SegMsgRecv" attribute.
        *	uint			Segmented Messages Received */
        public uint SegmentedMessagesReceived { get { return GetAttributeUInt(ATTRIBUTE_SegMsgRecv); } }

        /** @value_attribute SegMsgSent
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "SegMsgSent" attribute.
        *	uint			Segmented Messages Sent */
        public uint SegmentedMessagesSent { get { return GetAttributeUInt(ATTRIBUTE_SegMsgSent); } }

        /** @value_attribute SegRecv
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "SegRecv" attribute.
        *	uint			Segments Received */
        public uint SegmentsReceived { get { return GetAttributeUInt(ATTRIBUTE_SegRecv); } }

        /** @value_attribute SegSent
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "SegSent" attribute.
        *	uint			Segments Sent */
        public uint SegmentsSent { get { return GetAttributeUInt(ATTRIBUTE_SegSent); } }

        /** @value_attribute Source
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "Source" attribute.
        *	uint			Source */
        public uint Source { get { return GetAttributeUInt(ATTRIBUTE_Source); } }

        /** @value_attribute Type
        * @memberof IPCConfigPathObject
        * @This property represents the value of the mapped "Type" attribute.
        *	uint			Type */
        public uint Type { get { return GetAttributeUInt(ATTRIBUTE_Type); } }
        #endregion
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Virtualization
{
    /// <summary>
    /// A read-only view of one connection between applications, keyed by Source, Destination,
    /// SrcAppId, DestAppId and Instance.
    /// </summary>
    public class IPCConfigConnectionObject : GalnorenObject
    {
        /// <summary>
        /// It shares the type "IPC" with the device views, so the subtype is what selects
        /// connections. Dropping OBJECT_SUBTYPE would mix other IPC objects into the results.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "IPC";
        protected static readonly string OBJECT_SUBTYPE = "IPCConnection";
        protected static readonly string OBJECT_XML_KEY = "IPCConnection";
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// Five keys are needed for a unique connection. The order matches the parameters and the
        /// filter of Get.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(5) { ATTRIBUTE_Source, ATTRIBUTE_Destination, ATTRIBUTE_SrcAppId, ATTRIBUTE_DestAppId, ATTRIBUTE_Instance };
        }

        /// <summary>
        /// Private, so connections are built only from XML nodes returned by the array.
        /// </summary>
        private IPCConfigConnectionObject(XmlNodeList iNodes) : base(iNodes) { }

        #region " Constants "

        #region Attributes

        /// <summary>
        /// DestApp and SourceApp are cast to IPCApp, while DestAppId and SrcAppId stay raw uints.
        /// The Id forms are the ones used as keys.
        /// </summary>
        public static readonly string ATTRIBUTE_Bandwidth = "Bandwidth";
        /** @attribute Bandwidth
        * @memberof IPCConfigConnectionObject
        *	uint			Bandwidth */
        public static readonly string ATTRIBUTE_Blocked = "Blocked";
        /** @attribute Blocked
        * @memberof IPCConfigConnectionObject
        *	uint			Blocked */
        public static readonly string ATTRIBUTE_DestApp = "DestApp";
        /** @attribute DestApp
        * @memberof IPCConfigConnectionObject
        *	IPCApp		Destination Application */
        public static readonly string ATTRIBUTE_DestAppId = "DestAppId";
        /** @attribute DestAppId
        * @memberof IPCConfigConnectionObject
        *	uint			Destination Application ID */
        public static readonly string ATTRIBUTE_Destination = "Destination";
        /** @attribute Destination
        * @memberof IPCConfigConnectionObject
        *	uint			Destination */
        public static readonly string ATTRIBUTE_Instance = "Instance";
        /** @attribute Instance
        * @memberof IPCConfigConnectionObject
        *	uint			Instance */
        public static readonly string ATTRIBUTE_Outstanding = "Outstanding";
        /** @attribute Outstanding
        * @memberof IPCConfigConnectionObject
        *	uint			Outstanding */
        public static readonly string ATTRIBUTE_Privacy = "Privacy";
        /** @attribute Privacy
        * @memberof IPCConfigConnectionObject
        *	uint			Privacy */
        public static readonly string ATTRIBUTE_ReceiveQ = "ReceiveQ";
        /** @attribute ReceiveQ
        * @memberof IPCConfigConnectionObject
        *	uint			Receive Queue */
        public static readonly string ATTRIBUTE_Reply = "Reply";
        /** @attribute Reply
        * @memberof IPCConfigConnectionObject
        *	uint			Reply */
        public static readonly string ATTRIBUTE_Send = "Send";
        /** @attribute Send
        * @memberof IPCConfigConnectionObject
        *	uint			Send */
        public static readonly string ATTRIBUTE_Source = "Source";
        /** @attribute Source
        * @memberof IPCConfigConnectionObject
        *	uint			Source */
        public static readonly string ATTRIBUTE_SourceApp = "SourceApp";
        /** @attribute SourceApp
        * @memberof IPCConfigConnectionObject
        *	IPCApp		Source Application */
        public static readonly string ATTRIBUTE_SrcAppId = "SrcAppId";
        /** @attribute SrcAppId
        * @memberof IPCConfigConnectionObject
        *	uint			Source Application ID */
        public static readonly string ATTRIBUTE_State = "State";
        /** @attribute State
        * @memberof IPCConfigConnectionObject
        *	IPCConnectionState		State */

        #endregion

        #endregion

        #region " Object Instance Accessor/Modifier API "
        #region " External Retrieval "

        public static IPCConfigConnectionObject Get(StorageCenter iSystemCom, uint iSource, uint iDestination, uint iSrcAppID, uint iDstAppID, uint iInstance, params string[] attributes)
        {
            // The capacity of five matches the keys below, and each value is sent as decimal text.
            Dictionary<string, string> filter = new Dictionary<string, string>(5);
            filter.Add(ATTRIBUTE_Source, Convert.ToString(iSource));
            filter.Add(ATTRIBUTE_Destination, Convert.ToString(iDestination));
            filter.Add(ATTRIBUTE_SrcAppId, Convert.ToString(iSrcAppID));
            filter.Add(ATTRIBUTE_DestAppId, Convert.ToString(iDstAppID));
            filter.Add(ATTRIBUTE_Instance, Convert.ToString(iInstance));
            // The application IDs are passed here, not the IPCApp enums.
            return GetInternal<IPCConfigConnectionObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        /// <summary>
        /// The list is always non-null. It is empty when the array returns nothing.
        /// </summary>
        public static List<IPCConfigConnectionObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<IPCConfigConnectionObject> objs = new List<IPCConfigConnectionObject>();
            List<XmlNodeList> objNodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in objNodeList)
            {
                objs.Add(new IPCConfigConnectionObject(nodes));
            }
            return objs;
        }
        /// <summary>
        /// Only this overload lets the caller choose async; the rest fix it at false.
        /// </summary>
        public static List<IPCConfigConnectionObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
        public static List<IPCConfigConnectionObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
        public static List<IPCConfigConnectionObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
        public static List<IPCConfigConnectionObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }

        #endregion

        #region " External Modification "


        #endregion

        #region " External Processes "


        #endregion

        #region " Accessors "

        /** @value_attribute Bandwidth
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "Bandwidth" attribute.
        *	uint			Bandwidth */
        public uint Bandwidth { get { return GetAttributeUInt(ATTRIBUTE_Bandwidth); } }

        /** @value_attribute Blocked
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "Blocked" attribute.
        *	uint			Blocked */
        public uint Blocked { get { return GetAttributeUInt(ATTRIBUTE_Blocked); } }

        /** @value_attribute DestApp
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "DestApp" attribute.
        *	IPCApp		Destination Application */
        public IPCApp DestinationApp { get { return (IPCApp)GetAttributeUInt(ATTRIBUTE_DestApp); } }

        /** @value_attribute DestAppId
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "DestAppId" attribute.
        *	uint			Destination Application ID */
        public uint DestinationAppID { get { return GetAttributeUInt(ATTRIBUTE_DestAppId); } }

        /** @value_attribute Destination
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "Destination" attribute.
        *	uint			Destination */
        public uint Destination { get { return GetAttributeUInt(ATTRIBUTE_Destination); } }

        /** @value_attribute Instance
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "Instance" attribute.
        *	uint			Instance */
        public uint Instance { get { return GetAttributeUInt(ATTRIBUTE_Instance); } }

        /** @value_attribute Outstanding
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "Outstanding" attribute.
        *	uint			Outstanding */
        public uint Outstanding { get { return GetAttributeUInt(ATTRIBUTE_Outstanding); } }

        /** @value_attribute Privacy
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "Privacy" attribute.
        *	uint			Privacy */
        public uint Privacy { get { return GetAttributeUInt(ATTRIBUTE_Privacy); } }

        /** @value_attribute ReceiveQ
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "ReceiveQ" attribute.
        *	uint			Receive Queue */
        public uint ReceiveQueue { get { return GetAttributeUInt(ATTRIBUTE_ReceiveQ); } }

        /** @value_attribute Reply
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "Reply" attribute.
        *	uint			Reply */
        public uint Reply { get { return GetAttributeUInt(ATTRIBUTE_Reply); } }

        /** @value_attribute Send
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "Send" attribute.
        *	uint			Send */
        public uint Send { get { return GetAttributeUInt(ATTRIBUTE_Send); } }

        /** @value_attribute Source
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "Source" attribute.
        *	uint			Source */
        public uint Source { get { return GetAttributeUInt(ATTRIBUTE_Source); } }

        /** @value_attribute SourceApp
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "SourceApp" attribute.
        *	IPCApp		Source Application */
        public IPCApp SourceApp { get { return (IPCApp)GetAttributeUInt(ATTRIBUTE_SourceApp); } }

        /** @value_attribute SrcAppId
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "SrcAppId" attribute.
        *	uint			Source Application ID */
        public uint SourceAppID { get { return GetAttributeUInt(ATTRIBUTE_SrcAppId); } }

        /** @value_attribute State
        * @memberof IPCConfigConnectionObject
        * @This property represents the value of the mapped "State" attribute.
        *	IPCConnectionState		State */
        public IPCConnectionState State { get { return (IPCConnectionState)GetAttributeUInt(ATTRIBUTE_State); } }

        #endregion
        #endregion
    }
}

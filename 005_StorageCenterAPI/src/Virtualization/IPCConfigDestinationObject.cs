using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Virtualization
{
    /// <summary>
    /// A read-only view of one inter-controller messaging destination, keyed by the pair of Source
    /// and Destination. It has only getters, so nothing here writes back to the array.
    /// </summary>
    public class IPCConfigDestinationObject : GalnorenObject
    {
        /// <summary>
        /// The request type sent to the array. Destinations have no subtype, so OBJECT_SUBTYPE is
        /// null, unlike the connection and device views, which share the "IPC" type and are told
        /// apart by subtype.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "IPCDESTINATION";
        /// <summary>
        /// The XML element name that marks each returned entry in the response. It differs in case
        /// from OBJECT_TYPE, so the two must not be merged into one constant.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "IPCDestination";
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
        /// The key attributes name one destination uniquely. Get builds its filter from exactly
        /// these two, so the list and the filter must stay in step.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(2) { ATTRIBUTE_Source, ATTRIBUTE_Destination };
        }

        /// <summary>
        /// Private, so instances come only from Get and GetBulk, each wrapping the XML nodes of one
        /// entry returned by the array.
        /// </summary>
        private IPCConfigDestinationObject(XmlNodeList iNodes) : base(iNodes) { }

        #region " Constants "

        #region Attributes

        /// <summary>
        /// These strings are the attribute names as the array spells them. They are used both as
        /// filter keys and for reading values, so renaming one breaks both lookups.
        /// </summary>
        public static readonly string ATTRIBUTE_AckdSeq = "AckdSeq";
        /** @attribute AckdSeq
        * @memberof IPCConfigDestinationObject
        *	uint			Acknowledged Sequence */
        public static readonly string ATTRIBUTE_CompMsg = "CompMsg";
        /** @attribute CompMsg
        * @memberof IPCConfigDestinationObject
        *	uint			Completed Messages */
        public static readonly string ATTRIBUTE_Destination = "Destination";
        /** @attribute Destination
        * @memberof IPCConfigDestinationObject
        *	uint			Destination */
        public static readonly string ATTRIBUTE_DupMsg = "DupMsg";
        /** @attribute DupMsg
        * @memberof IPCConfigDestinationObject
        *	uint			Duplicate Messages */
        public static readonly string ATTRIBUTE_FlushQ = "FlushQ";
        /** @attribute FlushQ
        * @memberof IPCConfigDestinationObject
        *	uint			Flush Queue */
        public static readonly string ATTRIBUTE_InProgMsg = "InProgMsg";
        /** @attribute InProgMsg
        * @memberof IPCConfigDestinationObject
        *	uint			In Progress Messages */
        public static readonly string ATTRIBUTE_MissedPoll = "MissedPoll";
        /** @attribute MissedPoll
        * @memberof IPCConfigDestinationObject
        *	uint			Missed Poll */
        public static readonly string ATTRIBUTE_MissedStat = "MissedStat";
        /** @attribute MissedStat
        * @memberof IPCConfigDestinationObject
        *	uint			Missed Status */
        public static readonly string ATTRIBUTE_MsgRetrans = "MsgRetrans";
        /** @attribute MsgRetrans
        * @memberof IPCConfigDestinationObject
        *	uint			Message Retransmits */
        public static readonly string ATTRIBUTE_MsgTimeout = "MsgTimeout";
        /** @attribute MsgTimeout
        * @memberof IPCConfigDestinationObject
        *	uint			Message Timeout */
        public static readonly string ATTRIBUTE_NextSeq = "NextSeq";
        /** @attribute NextSeq
        * @memberof IPCConfigDestinationObject
        *	uint			Next Sequence */
        public static readonly string ATTRIBUTE_NoMatchMsg = "NoMatchMsg";
        /** @attribute NoMatchMsg
        * @memberof IPCConfigDestinationObject
        *	uint			No Match Messages */
        public static readonly string ATTRIBUTE_PollCount = "PollCount";
        /** @attribute PollCount
        * @memberof IPCConfigDestinationObject
        *	uint			Poll Count */
        public static readonly string ATTRIBUTE_PollQ = "PollQ";
        /** @attribute PollQ
        * @memberof IPCConfigDestinationObject
        *	uint			Poll Queue */
        public static readonly string ATTRIBUTE_PriRecvQ = "PriRecvQ";
        /** @attribute PriRecvQ
        * @memberof IPCConfigDestinationObject
        *	uint			Primary Receive Queue */
        public static readonly string ATTRIBUTE_RecvMsgQ = "RecvMsgQ";
        /** @attribute RecvMsgQ
        * @memberof IPCConfigDestinationObject
        *	uint			Receive Message Queue */
        public static readonly string ATTRIBUTE_RecvSeq = "RecvSeq";
        /** @attribute RecvSeq
        * @memberof IPCConfigDestinationObject
        *	uint			Receive Sequence */
        public static readonly string ATTRIBUTE_Source = "Source";
        /** @attribute Source
        * @memberof IPCConfigDestinationObject
        *	uint			Source */
        public static readonly string ATTRIBUTE_StaleMsg = "StaleMsg";
        /** @attribute StaleMsg
        * @memberof IPCConfigDestinationObject
        *	uint			Stale Messages */
        public static readonly string ATTRIBUTE_Stat = "Stat";
        /** @attribute Stat
        * @memberof IPCConfigDestinationObject
        *	uint			Status */
        public static readonly string ATTRIBUTE_State = "State";
        /** @attribute State
        * @memberof IPCConfigDestinationObject
        *	IPCDestinationState		State */
        public static readonly string ATTRIBUTE_UStat = "UStat";
        /** @attribute UStat
        * @memberof IPCConfigDestinationObject
        *	uint			Unusual Status */
        public static readonly string ATTRIBUTE_WaitQ = "WaitQ";
        /** @attribute WaitQ
        * @memberof IPCConfigDestinationObject
        *	uint			Wait Queue */

        #endregion

        #endregion

        #region " Object Instance Accessor/Modifier API "
        #region " External Retrieval "

        public static IPCConfigDestinationObject Get(StorageCenter iSystemCom, uint iSource, uint iDestination, params string[] attributes)
        {
            // The capacity of two matches the two key attributes added below. Adding the same key
            // twice would throw, because Dictionary.Add rejects duplicates.
            Dictionary<string, string> filter = new Dictionary<string, string>(2);
            // Keys are sent as decimal text. For example, source 3 becomes "3".
            filter.Add(ATTRIBUTE_Source, Convert.ToString(iSource));
            filter.Add(ATTRIBUTE_Destination, Convert.ToString(iDestination));
            // Fetches only the entry that matches both keys. An empty attributes array is passed
            // through as given, and the shown code does not decide what happens when nothing
            // matches.
            return GetInternal<IPCConfigDestinationObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        /// <summary>
        /// Returns one object per entry in the order GetBulkInternal yields them. An empty result
        /// gives an empty list, never null, because the list is created before the loop.
        /// </summary>
        public static List<IPCConfigDestinationObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<IPCConfigDestinationObject> objs = new List<IPCConfigDestinationObject>();
            List<XmlNodeList> objNodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            foreach (XmlNodeList nodes in objNodeList)
            {
                objs.Add(new IPCConfigDestinationObject(nodes));
            }
            return objs;
        }
        /// <summary>
        /// These overloads pass null for the attributes and filter they leave out. Only the first
        /// one lets the caller pick async; the others always run synchronously.
        /// </summary>
        public static List<IPCConfigDestinationObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
        public static List<IPCConfigDestinationObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
        public static List<IPCConfigDestinationObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
        public static List<IPCConfigDestinationObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }

        #endregion

        #region " External Modification "


        #endregion

        #region " External Processes "


        #endregion

        #region " Accessors "

        /** @value_attribute AckdSeq
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "AckdSeq" attribute.
        *	uint			Acknowledged Sequence */
        public uint AcknowledgedSequence { get { return GetAttributeUInt(ATTRIBUTE_AckdSeq); } }

        /** @value_attribute CompMsg
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "CompMsg" attribute.
        *	uint			Completed Messages */
        public uint CompletedMessages { get { return GetAttributeUInt(ATTRIBUTE_CompMsg); } }

        /** @value_attribute Destination
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "Destination" attribute.
        *	uint			Destination */
        public uint Destination { get { return GetAttributeUInt(ATTRIBUTE_Destination); } }

        /** @value_attribute DupMsg
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "DupMsg" attribute.
        *	uint			Duplicate Messages */
        public uint DuplicateMessages { get { return GetAttributeUInt(ATTRIBUTE_DupMsg); } }

        /** @value_attribute FlushQ
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "FlushQ" attribute.
        *	uint			Flush Queue */
        public uint FlushQueue { get { return GetAttributeUInt(ATTRIBUTE_FlushQ); } }

        /** @value_attribute InProgMsg
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "InProgMsg" attribute.
        *	uint			In Progress Messages */
        public uint InProgressMessages { get { return GetAttributeUInt(ATTRIBUTE_InProgMsg); } }

        /** @value_attribute MissedPoll
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "MissedPoll" attribute.
        *	uint			Missed Poll */
        public uint MissedPoll { get { return GetAttributeUInt(ATTRIBUTE_MissedPoll); } }

        /** @value_attribute MissedStat
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "MissedStat" attribute.
        *	uint			Missed Status */
        public uint MissedStat { get { return GetAttributeUInt(ATTRIBUTE_MissedStat); } }

        /** @value_attribute MsgRetrans
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "MsgRetrans" attribute.
        *	uint			Message Retransmits */
        public uint MessageRetransmits { get { return GetAttributeUInt(ATTRIBUTE_MsgRetrans); } }

        /** @value_attribute MsgTimeout
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "MsgTimeout" attribute.
        *	uint			Message Timeout */
        public uint MessageTimeout { get { return GetAttributeUInt(ATTRIBUTE_MsgTimeout); } }

        /** @value_attribute NextSeq
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "NextSeq" attribute.
        *	uint			Next Sequence */
        public uint NextSequence { get { return GetAttributeUInt(ATTRIBUTE_NextSeq); } }

        /** @value_attribute NoMatchMsg
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "NoMatchMsg" attribute.
        *	uint			No Match Messages */
        public uint NoMatchMessages { get { return GetAttributeUInt(ATTRIBUTE_NoMatchMsg); } }

        /** @value_attribute PollCount
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "PollCount" attribute.
        *	uint			Poll Count */
        public uint PollCount { get { return GetAttributeUInt(ATTRIBUTE_PollCount); } }

        /** @value_attribute PollQ
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "PollQ" attribute.
        *	uint			Poll Queue */
        public uint PollQueue { get { return GetAttributeUInt(ATTRIBUTE_PollQ); } }

        /** @value_attribute PriRecvQ
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "PriRecvQ" attribute.
        *	uint			Primary Receive Queue */
        public uint PriReceiveQueue { get { return GetAttributeUInt(ATTRIBUTE_PriRecvQ); } }

        /** @value_attribute RecvMsgQ
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "RecvMsgQ" attribute.
        *	uint			Receive Message Queue */
        public uint ReceiveMessageQueue { get { return GetAttributeUInt(ATTRIBUTE_RecvMsgQ); } }

        /** @value_attribute RecvSeq
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "RecvSeq" attribute.
        *	uint			Receive Sequence */
        public uint ReceiveSequence { get { return GetAttributeUInt(ATTRIBUTE_RecvSeq); } }

        /** @value_attribute Source
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "Source" attribute.
        *	uint			Source */
        public uint Source { get { return GetAttributeUInt(ATTRIBUTE_Source); } }

        /** @value_attribute StaleMsg
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "StaleMsg" attribute.
        *	uint			Stale Messages */
        public uint StaleMessages { get { return GetAttributeUInt(ATTRIBUTE_StaleMsg); } }

        /** @value_attribute Stat
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "Stat" attribute.
        *	uint			Status */
        public uint Stat { get { return GetAttributeUInt(ATTRIBUTE_Stat); } }

        /** @value_attribute State
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "State" attribute.
        *	IPCDestinationState		State */
        public IPCDestinationState State { get { return (IPCDestinationState)GetAttributeUInt(ATTRIBUTE_State); } }

        /** @value_attribute UStat
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "UStat" attribute.
        *	uint			Unusual Status */
        public uint UStat { get { return GetAttributeUInt(ATTRIBUTE_UStat); } }

        /** @value_attribute WaitQ
        * @memberof IPCConfigDestinationObject
        * @This property represents the value of the mapped "WaitQ" attribute.
        *	uint			Wait Queue */
        public uint WaitQueue { get { return GetAttributeUInt(ATTRIBUTE_WaitQ); } }

        #endregion
        #endregion
    }
}

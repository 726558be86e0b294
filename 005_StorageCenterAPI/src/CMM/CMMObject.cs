/*
 * Wraps one copy/mirror/swap operation on the array through the GalnorenObject helpers, keyed only
 * by its Index. Create sends seven settings through NorvaNorFactory.CreateObject and builds the
 * object from the first node of the reply. Start then runs the array's Start method on it. Get
 * fetches one operation by Index, and GetBulk fetches all that match a filter. The properties read
 * or write named attributes, and the booleans use the same 1/0 encoding Create sends.
 */
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.CMM
{
    /// <summary>
    /// States of a copy/mirror/swap operation that callers wait on.
    /// </summary>
    public enum CMMState
    {
        /// <summary>
        /// Integer values the State attribute is cast to.
        /// </summary>
        Running = 1,
        Suspended = 2,
        Error = 3,
        ErrorNoRetry = 4
    }

    /// <summary>
    /// A copy, mirror or swap (CMM) operation between two volumes on the array.
    /// </summary>
    public class CMMObject : GalnorenObject
    {
        /// <summary>
        /// Object type name sent to the array for reads, bulk reads and creation.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "CMM";
        protected static readonly string OBJECT_SUBTYPE = null;
        /// <summary>
        /// Element name used to pick this object's nodes out of a reply.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "CMM";

        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_SourceVolume = "SourceVolume";
        public static readonly string ATTRIBUTE_DestVolume = "DestVolume";
        public static readonly string ATTRIBUTE_Type = "Type";
        public static readonly string ATTRIBUTE_Priority = "Priority";
        public static readonly string ATTRIBUTE_CopyHistory = "CopyHistory";
        public static readonly string ATTRIBUTE_MaintainActivePitc = "MaintainActivePitc";
        public static readonly string ATTRIBUTE_IgnoreSizeMismatch = "IgnoreSizeMismatch";
        public static readonly string ATTRIBUTE_State = "State";

        public static readonly string METHOD_Start = "Start";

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
            // Index alone identifies an operation.
            List<string> obj = new List<string>(1);
            obj.Add(ATTRIBUTE_Index);
            return obj;
        }

        private CMMObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        public static CMMObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            // The Index filter is sent as its decimal text, for example 12 as "12".
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());

            return GetInternal<CMMObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        public static List<CMMObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            List<CMMObject> lstObjects = new List<CMMObject>();

            // Each XmlNodeList the helper yields becomes one CMMObject. No attribute list is
            // passed, and an empty result gives an empty list, not null.
            foreach (XmlNodeList iNodes in GetBulkInternal(iSystemCom, null, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                lstObjects.Add(new CMMObject(iNodes));
            }

            return lstObjects;
        }

        /// <summary>
        /// Creates a copy operation from the source volume to the destination volume; it runs
        /// once Start is called. Returns null when the array refuses it.
        /// </summary>
        public static CMMObject Create(StorageCenter iSystemCom, uint iSourceVolume, uint iDestVolume, CMMType iType,
            CMMPriority iPriority, bool iCopyHistory, bool iMaintainActivePitc, bool iIgnoreSizeMismatch)
        {
            // Capacity 7 matches the seven options added below.
            Dictionary<string, string> opts = new Dictionary<string, string>(7);
            opts.Add(ATTRIBUTE_SourceVolume, iSourceVolume.ToString());
            opts.Add(ATTRIBUTE_DestVolume, iDestVolume.ToString());
            // Type and priority go as their integer enum values in text, so an enum member with
            // value 2 is sent as "2".
            opts.Add(ATTRIBUTE_Type, ((int)iType).ToString());
            opts.Add(ATTRIBUTE_Priority, ((int)iPriority).ToString());
            // Booleans go as "1" or "0".
            opts.Add(ATTRIBUTE_CopyHistory, iCopyHistory ? "1" : "0");
            opts.Add(ATTRIBUTE_MaintainActivePitc, iMaintainActivePitc ? "1" : "0");
            opts.Add(ATTRIBUTE_IgnoreSizeMismatch, iIgnoreSizeMismatch ? "1" : "0");

            XMLResult results = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, opts);
            // A null result or any error code other than NoError makes Create return null.
            if (results != null && results.ErrorCode == ErrorCode.NoError)
            {
                List<XmlNodeList> nodeLst = results.GetChildNodes(OBJECT_XML_KEY);
                // Only the first matching node is used, and a reply without one also gives null.
                if (nodeLst != null && nodeLst.Count > 0)
                {
                    return new CMMObject(nodeLst[0]);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns whatever RunMethod reports for the Start call.
        /// </summary>
        public bool Start(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_Start);
        }

        public uint Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }

        public CMMState State
        {
            // The cast has no range check, so an unexpected integer gives a CMMState value outside
            // the four named ones.
            get { return (CMMState)GetAttributeInt(ATTRIBUTE_State); }
        }

        public bool CopyHistory
        {
            // Passes 1 and 0, the same pair Create writes for true and false, with false as the
            // last argument.
            get { return GetAttributeBool(ATTRIBUTE_CopyHistory, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_CopyHistory, value, 1, 0); }
        }

        public bool MaintainActivePitc
        {
            get { return GetAttributeBool(ATTRIBUTE_MaintainActivePitc, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_MaintainActivePitc, value, 1, 0); }
        }

        public bool IgnoreSizeMismatch
        {
            get { return GetAttributeBool(ATTRIBUTE_IgnoreSizeMismatch, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_IgnoreSizeMismatch, value, 1, 0); }
        }
    }
}

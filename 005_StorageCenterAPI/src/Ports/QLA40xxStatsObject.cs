/*
 * Exposes a QLA40XX port's iScsiStatistics record as typed read-only values: build and revision
 * numbers, scatter-gather sizes, port speed, media type and MAC address. Like the other port
 * objects, it is created only through Get, which filters by controller, slot and function indices
 * using key names from GenericStatsObject, or through GetBulk, whose overloads all reach the
 * four-argument form. Every property reads one attribute as unsigned or as a string, and none of
 * them writes.
 */
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Ports
{
    public class QLA40xxStatsObject : GenericStatsObject
    {
        /// <summary>
        /// OBJECT_XML_KEY is initialised from OBJECT_SUBTYPE; static fields initialise in textual
        /// order, so the key is already "iScsiStatistics" when assigned, and moving that line above
        /// OBJECT_SUBTYPE would leave it null.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "QLA40XX";
        protected static readonly string OBJECT_SUBTYPE = "iScsiStatistics";
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>
        /// Attribute names for the statistics record; the controller, slot and function key names
        /// come from GenericStatsObject instead.
        /// </summary>
        public static readonly string ATTRIBUTE_Build = "Build";
        public static readonly string ATTRIBUTE_DsdList0TNum = "DsdList0TNum";
        public static readonly string ATTRIBUTE_DsdList1TNum = "DsdList1TNum";
        public static readonly string ATTRIBUTE_ISCSIPortSpeed = "ISCSIPortSpeed";
        public static readonly string ATTRIBUTE_ISPRevLevel = "ISPRevLevel";
        public static readonly string ATTRIBUTE_Major = "Major";
        public static readonly string ATTRIBUTE_MaxSG0Size = "MaxSG0Size";
        public static readonly string ATTRIBUTE_MaxSG1Size = "MaxSG1Size";
        public static readonly string ATTRIBUTE_MediaTypeLevel = "MediaTypeLevel";
        public static readonly string ATTRIBUTE_Minor = "Minor";
        public static readonly string ATTRIBUTE_Patch = "Patch";
        public static readonly string ATTRIBUTE_PortMac = "PortMAC";

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Private, so objects come only from Get or GetBulk wrapping a returned node list.
        /// </summary>
        private QLA40xxStatsObject(XmlNodeList iNodes)
            : base(iNodes)
        {

        }

        /// <summary>
        /// Unlike AdapterControlObject.Get, all three indices are uint here; each becomes its
        /// decimal string, so 0, 2, 1 gives "0", "2", "1", and the three pairs go to GetInternal as
        /// the filter.
        /// </summary>
        public static QLA40xxStatsObject Get(StorageCenter iSystemCom, uint iControllerIndex, uint iSlotIndex, uint iFunctionIndex, params string[] attributes)
        {
            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(3);

            attributeFilter.Add(GenericStatsObject.ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
            attributeFilter.Add(GenericStatsObject.ATTRIBUTE_SlotIndex, iSlotIndex.ToString());
            attributeFilter.Add(GenericStatsObject.ATTRIBUTE_FunctIndex, iFunctionIndex.ToString());
            return GetInternal<QLA40xxStatsObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, attributeFilter, attributes);
        }

        /// <summary>
        /// One object per XmlNodeList yielded, in order; the result is an empty list rather than
        /// null when nothing matches.
        /// </summary>
        public static List<QLA40xxStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<QLA40xxStatsObject> outList = new List<QLA40xxStatsObject>();

            foreach (XmlNodeList nodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                outList.Add(new QLA40xxStatsObject(nodes));
            }
            return outList;
        }


        /// <summary>
        /// These overloads forward with null attributes, a null filter and false for async wherever
        /// an argument is omitted.
        /// </summary>
        public static List<QLA40xxStatsObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<QLA40xxStatsObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<QLA40xxStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<QLA40xxStatsObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        //---------------------------------Getters and Setters--------------------------------------------
        public uint Build { get { return GetAttributeUInt(ATTRIBUTE_Build); } }
        /// <summary>
        /// Each value is parsed as unsigned; the enum properties cast that number directly, so an
        /// unknown value comes back as an unnamed enum value.
        /// </summary>
        public uint DsdList0TNum    {get {return GetAttributeUInt(ATTRIBUTE_DsdList0TNum);}}
        public uint DsdList1TNum    {get {return GetAttributeUInt(ATTRIBUTE_DsdList1TNum);}} 
        public iSCSIPortSpeed iSCSIPortSpeed { get { return (iSCSIPortSpeed) GetAttributeUInt(ATTRIBUTE_ISCSIPortSpeed); } }

        /// <summary>
        /// Overrides a member of GenericStatsObject, so code holding the base type reads this
        /// record's ISPRevLevel attribute.
        /// </summary>
        public override uint ISPRevLevel { get { return GetAttributeUInt(ATTRIBUTE_ISPRevLevel); } }
        
        /// <summary>
        /// Major, Minor, Patch and Build are separate attributes, and nothing here combines them
        /// into one version string.
        /// </summary>
        public uint Major { get { return GetAttributeUInt(ATTRIBUTE_Major); } }
        public uint MaxSG0Size { get { return GetAttributeUInt(ATTRIBUTE_MaxSG0Size); } }
        public uint MaxSG1Size {get {return GetAttributeUInt(ATTRIBUTE_MaxSG1Size);}}
        public iSCSIMediaType MediaTypeLevel { get { return (iSCSIMediaType)GetAttributeUInt(ATTRIBUTE_MediaTypeLevel); } }
        public uint Minor { get { return GetAttributeUInt(ATTRIBUTE_Minor); } }
        public uint Patch { get { return GetAttributeUInt(ATTRIBUTE_Patch); } }
        /// <summary>
        /// The MAC is returned as stored, with no parsing or formatting.
        /// </summary>
        public string PortMAC { get { return GetAttributeString(ATTRIBUTE_PortMac); } }
    }
}

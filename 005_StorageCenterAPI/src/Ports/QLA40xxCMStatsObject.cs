using System.Xml;
using System.Collections.Generic;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Statistical information for the given iSCSI HBA card
    /// </summary>
    public class QLA40xxCMStatsObject : GenericStatsObject
    {
        ////////////
        // Constants
        ////////////

        /// <summary>
        /// The Object type constant
        /// </summary>
        protected static readonly string OBJECT_TYPE = "QLA40XXCM";
        /// <summary>
        /// The Object subtype constant
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = "iScsiCMStatistics";
        /// <summary>
        /// The Object key constant
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;
        /// <summary>
        /// Return the object type as a string
        /// </summary>
        protected override string GetObjectType() { return OBJECT_TYPE; }
        /// <summary>
        /// Return the object subtype as a string
        /// </summary>
        protected override string GetObjectSubtype() { return OBJECT_SUBTYPE; }

        /////////////
        // Endpoints
        /////////////
        #region CTORS
        /// <summary>
        /// Private constructor that sets up the GalnorenObject.
        /// </summary>
        /// <param name="iNodes">The XmlNode that has all the attributes of the object.</param>
        private QLA40xxCMStatsObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }
        /// <summary>
        /// Gets the statistics for the specified controller, slot and function and set to the required attributes
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <param name="iControllerIndex">The controller index of the card</param>
        /// <param name="iSlotIndex">The slot of the card</param>
        /// <param name="iFunctionIndex">The function index</param>
        /// <param name="attributes">Optional parameters that allow you to specify attributes to return when the object is populated</param>
        public static new QLA40xxCMStatsObject Get(StorageCenter iSystemCom, uint iControllerIndex, uint iSlotIndex, uint iFunctionIndex, params string[] attributes)
        {
            // The statistics Get takes unsigned slot and function indexes, unlike the boot config
            // Get, so these values never gain a minus sign when turned into text.
            Dictionary<string, string> filter = new Dictionary<string, string>(3);
            filter.Add(ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
            filter.Add(ATTRIBUTE_SlotIndex, iSlotIndex.ToString());
            filter.Add(ATTRIBUTE_FunctIndex, iFunctionIndex.ToString());

            // OBJECT_XML_KEY is initialized from OBJECT_SUBTYPE. Static fields initialize in
            // textual order, so the subtype must stay declared before the key, or the key would be
            // null.
            return GetInternal<QLA40xxCMStatsObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        /// <summary>
        /// Returns a list of QLA40xxCMStatsObject based on the input values
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <param name="iAttributes">The list of what attributes of the object you're wanting to have returned populated</param>
        /// <param name="iFilter">A dictionary object representing what filters are applied to the bulk call</param>
        /// <param name="iDoAsync">Should the call be made Async</param>
        /// <returns>The QLA40xxCMStatsObject list based on the input</returns>
        public static List<QLA40xxCMStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // Callers always get a list, and it is empty when nothing matches.
            List<QLA40xxCMStatsObject> returnList = new List<QLA40xxCMStatsObject>();

            // Each XmlNodeList yielded builds one statistics object, and the list keeps the order
            // in which they are yielded.
            foreach (XmlNodeList nodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                returnList.Add(new QLA40xxCMStatsObject(nodes));
            }

            return returnList;
        }
        /// <summary>
        /// Returns a list of QLA40xxCMStatsObject based on the input values
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <param name="iDoAsync">Should the call be made Async</param>
        /// <returns>The QLA40xxCMStatsObject list based on the input</returns>
        public new static List<QLA40xxCMStatsObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // This is an unfiltered, unrestricted request, and the caller chooses sync or async.
            // The overload hides the base class's method of the same shape.
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        /// <summary>
        /// Returns a list of QLA40xxCMStatsObject based on the input values
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <param name="iFilter">A dictionary object representing what filters are applied to the bulk call</param>
        /// <returns>The QLA40xxCMStatsObject list based on the input</returns>
        public static List<QLA40xxCMStatsObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // This overload always runs synchronously and returns every attribute.
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        /// <summary>
        /// Returns a list of QLA40xxCMStatsObject based on the input values
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <param name="iAttributes">The list of what attributes of the object you're wanting to have returned populated</param>
        /// <returns>The QLA40xxCMStatsObject list based on the input</returns>
        public static List<QLA40xxCMStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // This overload always runs synchronously with no filter.
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// Returns a list of QLA40xxCMStatsObject based on the input values
        /// </summary>
        /// <param name="iSystemCom">The communications object for the storage center you wish to talk to</param>
        /// <returns>The QLA40xxCMStatsObject list based on the input</returns>
        public static List<QLA40xxCMStatsObject> GetBulk(StorageCenter iSystemCom)
        {
            // This is a synchronous request with no filter and no attribute restriction.
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion
        #region Attributes
        /// <summary>
        /// The attribute name in Galnoren for the Build property
        /// </summary>
        public static readonly string ATTRIBUTE_Build = "Build";
        /// <summary>
        /// The Build property
        /// </summary>
        public uint Build
        {
            // Build, Major, Minor and Patch are separate attributes. This class does not combine
            // them into a single version value.
            get { return GetAttributeUInt(ATTRIBUTE_Build); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the DsdList0TNum property
        /// </summary>
        public static readonly string ATTRIBUTE_DsdList0TNum = "DsdList0TNum";
        /// <summary>
        /// The DsdList0TNum property
        /// </summary>
        public uint DsdList0TNum
        {
            get { return GetAttributeUInt(ATTRIBUTE_DsdList0TNum); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the DsdList1TNum property
        /// </summary>
        public static readonly string ATTRIBUTE_DsdList1TNum = "DsdList1TNum";
        /// <summary>
        /// The DsdList1TNum property
        /// </summary>
        public uint DsdList1TNum
        {
            get { return GetAttributeUInt(ATTRIBUTE_DsdList1TNum); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the ISCSIPortSpeed property
        /// </summary>
        public static readonly string ATTRIBUTE_ISCSIPortSpeed = "ISCSIPortSpeed";
        /// <summary>
        /// The ISCSIPortSpeed property
        /// </summary>
        public iSCSIPortSpeed iSCSIPortSpeed
        {
            // A C# cast to an enum does not validate the number. A reported speed with no named
            // member still converts, for example a value of 99 becomes (iSCSIPortSpeed)99 rather
            // than throwing.
            get { return (iSCSIPortSpeed)GetAttributeUInt(ATTRIBUTE_ISCSIPortSpeed); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the ISPRevLevel property
        /// </summary>
        public static readonly string ATTRIBUTE_ISPRevLevel = "ISPRevLevel";
        /// <summary>
        /// The ISP Revision level
        /// </summary>
        public override uint ISPRevLevel
        {
            // This overrides the base class's member, so code holding a GenericStatsObject reads
            // this attribute through it.
            get { return GetAttributeUInt(ATTRIBUTE_ISPRevLevel); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the Major property
        /// </summary>
        public static readonly string ATTRIBUTE_Major = "Major";
        /// <summary>
        /// The Major property
        /// </summary>
        public uint Major
        {
            get { return GetAttributeUInt(ATTRIBUTE_Major); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the MaxSG0Size property
        /// </summary>
        public static readonly string ATTRIBUTE_MaxSG0Size = "MaxSG0Size";
        /// <summary>
        /// The MaxSG0Size property
        /// </summary>
        public uint MaxSG0Size
        {
            get { return GetAttributeUInt(ATTRIBUTE_MaxSG0Size); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the MaxSG1Size property
        /// </summary>
        public static readonly string ATTRIBUTE_MaxSG1Size = "MaxSG1Size";
        /// <summary>
        /// The MaxSG1Size property
        /// </summary>
        public uint MaxSG1Size
        {
            get { return GetAttributeUInt(ATTRIBUTE_MaxSG1Size); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the MediaTypeLevel property
        /// </summary>
        public static readonly string ATTRIBUTE_MediaTypeLevel = "MediaTypeLevel";
        /// <summary>
        /// The MediaTypeLevel property
        /// </summary>
        public iSCSIMediaType MediaTypeLevel
        {
            // This enum cast has the same behaviour as the port speed: numbers with no named
            // member pass through unchecked.
            get { return (iSCSIMediaType)GetAttributeUInt(ATTRIBUTE_MediaTypeLevel); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the Minor property
        /// </summary>
        public static readonly string ATTRIBUTE_Minor = "Minor";
        /// <summary>
        /// The Minor property
        /// </summary>
        public uint Minor
        {
            get { return GetAttributeUInt(ATTRIBUTE_Minor); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the Patch property
        /// </summary>
        public static readonly string ATTRIBUTE_Patch = "Patch";
        /// <summary>
        /// The Patch property
        /// </summary>
        public uint Patch
        {
            get { return GetAttributeUInt(ATTRIBUTE_Patch); }
        }
        /// <summary>
        /// The attribute name in Galnoren for the PortMac property
        /// </summary>
        public static readonly string ATTRIBUTE_PortMac = "PortMAC";
        /// <summary>
        /// The PortMAC property
        /// </summary>
        public string PortMAC
        {
            // The attribute string is "PortMAC", with uppercase MAC, even though the constant is
            // named ATTRIBUTE_PortMac. The string is what is used, so keep its spelling.
            get { return GetAttributeString(ATTRIBUTE_PortMac); }
        }
        #endregion
    }
}

using System;
using System.Xml;
using System.Collections.Generic;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Statistics object for QLA24xxx controller port functions.
    /// </summary>
    public class QLA24xxStatsObject : GenericStatsObject
    {
        #region Object Constants

        protected static readonly string OBJECT_TYPE = "QLA24XX";
        protected static readonly string OBJECT_SUBTYPE = "Statistics";
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>
        /// These names are the attribute keys in the returned XML and in attribute lists, so their
        /// spelling must match them exactly, irregular casing included.
        /// </summary>
        public static readonly string ATTRIBUTE_DsdListTNumType0 = "DsdListTNumType0";
        public static readonly string ATTRIBUTE_DsdListTNumType1 = "DsdListTNumType1";
        public static readonly string ATTRIBUTE_FCPortSpeed = "FCPortSpeed";
        public static readonly string ATTRIBUTE_MaxSGSizeType0 = "MaxSGSizeType0";
        public static readonly string ATTRIBUTE_MaxSGSizeType1 = "MaxSGSizeType1";
        /// <summary>
        /// The capital U is part of the key and must not be corrected, or this attribute will stop
        /// being found; the property below uses the normal spelling.
        /// </summary>
        public static readonly string ATTRIBUTE_PCIBUsSpeed = "PCIBUsSpeed";
        public static readonly string ATTRIBUTE_PCIBusMode = "PCIBusMode";
        public static readonly string ATTRIBUTE_PCIBusWidth = "PCIBusWidth";
        /// <summary>
        /// The firmware version comes as three separate attributes, each exposed as its own
        /// property below.
        /// </summary>
        public static readonly string ATTRIBUTE_firmVer1 = "firmVer1";
        public static readonly string ATTRIBUTE_firmVer2 = "firmVer2";
        public static readonly string ATTRIBUTE_firmVer3 = "firmVer3";
        public static readonly string ATTRIBUTE_frmBuffRevLevel = "frmBuffRevLevel";
        public static readonly string ATTRIBUTE_ispRevLevel = "ispRevLevel";
        public static readonly string ATTRIBUTE_riscRomRevLevel = "riscRomRevLevel";
  
        #endregion

        #region Object Overrides

        protected override string GetObjectType() { return OBJECT_TYPE; }

        protected override string GetObjectSubtype() { return OBJECT_SUBTYPE; }

        #endregion

        #region Constructor

        /// <summary>
        /// Basic constructor called by various Get calls.
        /// </summary>
        /// <param name="iNodes">Results nodes from previous Get calls.</param>
        private
        QLA24xxStatsObject(XmlNodeList iNodes) : base (iNodes) { }

        #endregion

        #region Get Methods

        /// <summary>
        /// Performs a retreive individual Storage Center object call and fills
        /// the contents of this object with its return values.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <param name="iControllerIndex">The index on this system representing the controller containing the function.</param>
        /// <param name="iSlotIndex">The index on the controller representing the PCIe slot the port is installed in.</param>
        /// <param name="iFunctionIndex">The function (local or remote port) within the PCIe port.</param>
        /// <param name="attributes">The desired attributes to retreive from the Storage Center.</param>
        /// <returns>Object filled with values from the Storage Center.</returns>
        public static QLA24xxStatsObject
        Get(StorageCenter iSystemCom, uint iControllerIndex, uint iSlotIndex, uint iFunctionIndex, params string[] attributes)
        {
            // Unlike the boot configuration Get, all three indexes are unsigned here, so negative
            // values cannot be passed.
            Dictionary<string, string> filter =
                new Dictionary<string, string>(3);

            // The keys come from GenericStatsObject, not GenericBootConfigObject, even though they
            // are the same three index attributes.
            filter.Add(GenericStatsObject.ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
            filter.Add(GenericStatsObject.ATTRIBUTE_SlotIndex, iSlotIndex.ToString());
            filter.Add(GenericStatsObject.ATTRIBUTE_FunctIndex, iFunctionIndex.ToString());

            // Indexes are sent as decimal text, e.g. controller 0, slot 3, function 1 give "0",
            // "3" and "1".
            return
            GetInternal<QLA24xxStatsObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Generally used to retreive initial set of Storage Center
        /// objects allowing further communication with any of them.  Variants
        /// are provided to use specific filters and attributes.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <param name="iAttributes">The desired attributes to retreive from the Storage Center.</param>
        /// <param name="iFilter">An optional set of search parameters to restrict the return list.</param>
        /// <param name="iDoAsync">If true, allows the API call to be performed asynchronously.</param>
        /// <returns>List of objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxStatsObject>
        GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // Returns an empty list, not null, when no statistics match.
            List<QLA24xxStatsObject> list =
                new List<QLA24xxStatsObject>();

            foreach (System.Xml.XmlNodeList aResultList in
                GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                // One statistics object per returned node list, in result order.
                list.Add(new QLA24xxStatsObject(aResultList));
            }

            return list;
        }
        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Generally used to retreive initial set of Storage Center
        /// objects allowing further communication with any of them.  Variants
        /// are provided to use specific filters and attributes.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <param name="iDoAsync">If true, allows the API call to be performed asynchronously.</param>
        /// <returns>List of objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxStatsObject>
        GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Null attributes and filter; only the async flag is set by the caller.
            return
            GetBulk(iSystemCom, null, null, iDoAsync);
        }
        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Generally used to retreive initial set of Storage Center
        /// objects allowing further communication with any of them.  Variants
        /// are provided to use specific filters and attributes.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <param name="iFilter">An optional set of search parameters to restrict the return list.</param>
        /// <returns>List of objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxStatsObject>
        GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // Synchronous call; a null filter returns statistics for every function.
            return
            GetBulk(iSystemCom, null, iFilter, false);
        }
        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Generally used to retreive initial set of Storage Center
        /// objects allowing further communication with any of them.  Variants
        /// are provided to use specific filters and attributes.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <param name="iAttributes">The desired attributes to retreive from the Storage Center.</param>
        /// <returns>List of objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxStatsObject>
        GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // Synchronous call limited to the named attributes, with no filter.
            return
            GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Generally used to retreive initial set of Storage Center
        /// objects allowing further communication with any of them.  Variants
        /// are provided to use specific filters and attributes.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <returns>List of objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxStatsObject>
        GetBulk(StorageCenter iSystemCom)
        {
            // Statistics for every function with the attributes GetBulkInternal returns by
            // default.
            return
            GetBulk(iSystemCom, null, null, false);
        }

        #endregion

        #region Public Attributes

        /// <summary>
        /// Each property reads its attribute on every access rather than storing it once at
        /// construction.
        /// </summary>
        public uint DsdListTNumType0 { get { return GetAttributeUInt(ATTRIBUTE_DsdListTNumType0); } }

        public uint DsdListTNumType1 { get { return GetAttributeUInt(ATTRIBUTE_DsdListTNumType1); } }

        /// <summary>
        /// The raw number is cast straight to the enum, so a value with no named member still comes
        /// back as an undefined enum value and does not throw.
        /// </summary>
        public FibreChannelPortSpeed FCPortSpeed { get { return (FibreChannelPortSpeed)GetAttributeUInt(ATTRIBUTE_FCPortSpeed); } }

        public uint FirmwareVer1 { get { return GetAttributeUInt(ATTRIBUTE_firmVer1); } }
        public uint FirmwareVer2 { get { return GetAttributeUInt(ATTRIBUTE_firmVer2); } }
        public uint FirmwareVer3 { get { return GetAttributeUInt(ATTRIBUTE_firmVer3); } }

        public uint FirmwareBuffRevLevel { get { return GetAttributeUInt(ATTRIBUTE_frmBuffRevLevel); } }

        /// <summary>
        /// Overrides the base property so the ISP revision is read from this adapter's own
        /// attribute key.
        /// </summary>
        public override uint ISPRevLevel { get { return GetAttributeUInt(ATTRIBUTE_ispRevLevel); } }

        public uint MaxSGSizeType0 { get { return GetAttributeUInt(ATTRIBUTE_MaxSGSizeType0); } }

        public uint MaxSGSizeType1 { get { return GetAttributeUInt(ATTRIBUTE_MaxSGSizeType1); } }

        /// <summary>
        /// Like FCPortSpeed, these are unchecked casts, so unknown numbers become undefined enum
        /// values.
        /// </summary>
        public BusMode PCIBusMode { get { return (BusMode)GetAttributeUInt(ATTRIBUTE_PCIBusMode); } }
        /// <summary>
        /// Reads the "PCIBUsSpeed" key; the property name is spelled normally but the attribute key
        /// is not.
        /// </summary>
        public BusSpeed PCIBusSpeed { get { return (BusSpeed)GetAttributeUInt(ATTRIBUTE_PCIBUsSpeed); } }
        public BusWidth PCIBusWidth { get { return (BusWidth)GetAttributeUInt(ATTRIBUTE_PCIBusWidth); } }

        public uint RISCROMRevLevel { get { return GetAttributeUInt(ATTRIBUTE_riscRomRevLevel); } }

        #endregion
    }
}

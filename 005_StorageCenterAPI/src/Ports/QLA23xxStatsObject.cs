/*
 * Wraps "QLA23XX" statistics records on top of GenericStatsObject. It adds read-only adapter
 * details: firmware and revision levels, scatter-gather sizes, port speed, and PCI bus mode, speed
 * and width. Get fetches one record keyed by controller, slot and function index. GetBulk wraps
 * each returned XmlNodeList in an instance. Every property here only reads, and several cast the
 * stored unsigned integer to an enum.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Class that handles the QLA23xxStatsObject.
    /// </summary>
    public class QLA23xxStatsObject : GenericStatsObject
    {
        #region Constants
        protected static readonly String OBJECT_TYPE = "QLA23XX";
        protected static readonly String OBJECT_SUBTYPE = "Statistics";
        /// <summary>
        /// Static fields initialize in declaration order, so the subtype above is set before this
        /// copies it. Reordering the two lines would make the XML key null.
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = QLA23xxStatsObject.OBJECT_SUBTYPE;

        /// <summary>
        /// These are the attribute names as the record spells them. Several properties below use
        /// other names, so trace a value by its constant. For example, FirmwareVer1 reads
        /// "firmVer1" and PCIBusSpeed reads ATTRIBUTE_PCIBUsSpeed.
        /// </summary>
        public static readonly String ATTRIBUTE_DsdListTNumType0 = "DsdListTNumType0";
        public static readonly String ATTRIBUTE_DsdListTNumType1 = "DsdListTNumType1";
        public static readonly String ATTRIBUTE_FCPortSpeed = "FCPortSpeed";
        public static readonly String ATTRIBUTE_MaxSGSizeType0 = "MaxSGSizeType0";
        public static readonly String ATTRIBUTE_MaxSGSizeType1 = "MaxSGSizeType1";
        public static readonly String ATTRIBUTE_PCIBUsSpeed = "PCIBUsSpeed";
        public static readonly String ATTRIBUTE_PCIBusMode = "PCIBusMode";
        public static readonly String ATTRIBUTE_PCIBusWidth = "PCIBusWidth";
        public static readonly String ATTRIBUTE_firmVer1 = "firmVer1";
        public static readonly String ATTRIBUTE_firmVer2 = "firmVer2";
        public static readonly String ATTRIBUTE_firmVer3 = "firmVer3";
        public static readonly String ATTRIBUTE_frmBuffRevLevel = "frmBuffRevLevel";
        public static readonly String ATTRIBUTE_ispRevLevel = "ispRevLevel";
        public static readonly String ATTRIBUTE_riscRomRevLevel = "riscRomRevLevel";
        #endregion Constants

        /// <summary>
        /// The overrides return the same constants that the static fetch methods pass to the base
        /// helpers.
        /// </summary>
        protected override string GetObjectType()
        {
            return QLA23xxStatsObject.OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return QLA23xxStatsObject.OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Private, so instances come only from Get and GetBulk.
        /// </summary>
        private QLA23xxStatsObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// Method that returns a single QLA23xxStatsObject.
        /// </summary>
        /// <param name="iSystemCom">The Galnoren System.</param>
        /// <param name="iControllerIndex">The controller index.</param>
        /// <param name="iSlotIndex">The slot index.</param>
        /// <param name="iFunctionIndex">The function index.</param>
        /// <param name="attributes">The optional attributes to get.</param>
        /// <returns></returns>
        public static QLA23xxStatsObject Get(StorageCenter iSystemCom, UInt32 iControllerIndex, UInt32 iSlotIndex, UInt32 iFunctionIndex, params string[] attributes)
        {
            // All three indexes are unsigned here. For example, controller 0, slot 3 and function
            // 0 give ControllerIndex="0", SlotIndex="3" and FunctIndex="0", under names from
            // GenericStatsObject.
            Dictionary<string, string> key = new Dictionary<string, string>(3);
            key.Add(GenericStatsObject.ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
            key.Add(GenericStatsObject.ATTRIBUTE_SlotIndex, iSlotIndex.ToString());
            key.Add(GenericStatsObject.ATTRIBUTE_FunctIndex, iFunctionIndex.ToString());

            return GalnorenObject.GetInternal<QLA23xxStatsObject>(iSystemCom, QLA23xxStatsObject.OBJECT_TYPE, QLA23xxStatsObject.OBJECT_SUBTYPE, QLA23xxStatsObject.OBJECT_XML_KEY, key, attributes);
        }
        /// <summary>
        /// Method that returns a collection of QLA23xxStatsObjects.
        /// </summary>
        /// <param name="iSystemCom">The Galnoren System.</param>
        /// <param name="iAttributes">The attributes to get.</param>
        /// <param name="iFilter">The filter.</param>
        /// <param name="iDoAsync">True to do the query asyncronously.</param>
        /// <returns></returns>
        public static List<QLA23xxStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter
            ,bool iDoAsync)
        {
            // Each returned XmlNodeList is wrapped as one instance, and the list keeps the
            // returned order.
            List<QLA23xxStatsObject> retObjects = new List<QLA23xxStatsObject>();

            List<XmlNodeList> nodeLists = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
                OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList nodeItem in nodeLists)
            {
                retObjects.Add(new QLA23xxStatsObject(nodeItem));
            }

            return retObjects;
        }
        #region OverloadedGetBulk
        /// <summary>
        /// These overloads default to null attributes, a null filter and a synchronous query.
        /// </summary>
        public static List<QLA23xxStatsObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<QLA23xxStatsObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<QLA23xxStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<QLA23xxStatsObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion OverloadedGetBulk

        #region Attributes
        /// <summary>
        /// Plain unsigned counters read straight from the record, with no conversion.
        /// </summary>
        public UInt32 DsdListTNumType0
        {
            get { return this.GetAttributeUInt(ATTRIBUTE_DsdListTNumType0); }
        }

        public UInt32 DsdListTNumType1
        {
            get { return this.GetAttributeUInt(ATTRIBUTE_DsdListTNumType1); }
        }

        public FibreChannelPortSpeed FCPortSpeed
        {
            // The enum cast does not validate, so an unknown speed code comes back as its raw
            // number typed as FibreChannelPortSpeed.
            get { return (FibreChannelPortSpeed)this.GetAttributeUInt(ATTRIBUTE_FCPortSpeed); }
        }

        /// <summary>
        /// The three firmware parts are separate attributes, and this class never combines them
        /// into one value.
        /// </summary>
        public UInt32 FirmwareVer1
        {
            get { return this.GetAttributeUInt(ATTRIBUTE_firmVer1); }
        }

        public UInt32 FirmwareVer2
        {
            get { return this.GetAttributeUInt(ATTRIBUTE_firmVer2); }
        }

        public UInt32 FirmwareVer3
        {
            get { return this.GetAttributeUInt(ATTRIBUTE_firmVer3); }
        }

        public UInt32 FirmwareBuffRevLevel
        {
            get { return this.GetAttributeUInt(ATTRIBUTE_frmBuffRevLevel); }
        }

        /// <summary>
        /// Overrides the base property, so a caller holding a GenericStatsObject reference to this
        /// object gets this record's ispRevLevel attribute.
        /// </summary>
        public override UInt32 ISPRevLevel
        {
            get { return this.GetAttributeUInt(ATTRIBUTE_ispRevLevel); }
        }

        public UInt32 MaxSGSizeType0
        {
            get { return this.GetAttributeUInt(ATTRIBUTE_MaxSGSizeType0); }
        }

        public UInt32 MaxSGSizeType1
        {
            get { return this.GetAttributeUInt(ATTRIBUTE_MaxSGSizeType1); }
        }

        public BusMode PCIBusMode
        {
            // Like the port speed, the bus mode, speed and width values are cast to their enums
            // without a range check.
            get { return (BusMode)this.GetAttributeUInt(ATTRIBUTE_PCIBusMode); }
        }

        public BusSpeed PCIBusSpeed
        {
            get { return (BusSpeed)this.GetAttributeUInt(ATTRIBUTE_PCIBUsSpeed); }
        }

        public BusWidth PCIBusWidth
        {
            get { return (BusWidth)this.GetAttributeUInt(ATTRIBUTE_PCIBusWidth); }
        }

        /// <summary>
        /// Read from "riscRomRevLevel", whose spelling differs from the property name.
        /// </summary>
        public UInt32 RISCROMRevLevel
        {
            get { return this.GetAttributeUInt(ATTRIBUTE_riscRomRevLevel); }
        } 
        #endregion Attributes
    }
}

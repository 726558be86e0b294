using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace StorageCenterAPI.SRM
{
    /// <summary>
    /// Implementation of the SRMPagepoolClassStatsHistoryObject SRM object.
    /// </summary>
    public class SRMPagepoolClassStatsHistoryObject : GalnorenObject
    {
        /// <summary>
        /// This subtype is the history form of the PClassStats records and carries the ten
        /// PressureLast values in place of PressureOut.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "MCSRM";
        protected static readonly string OBJECT_SUBTYPE = "PClassStatsHist";
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        public static readonly string ATTRIBUTE_AllocPageCount = "AllocPageCount";
        public static readonly string ATTRIBUTE_Cost = "Cost";
        public static readonly string ATTRIBUTE_CouldMoveDown = "CouldMoveDown";
        public static readonly string ATTRIBUTE_CouldMoveDownAvg = "CouldMoveDownAvg";
        public static readonly string ATTRIBUTE_DevIndex = "DevIndex";
        public static readonly string ATTRIBUTE_GetSubstitute = "GetSubstitute";
        public static readonly string ATTRIBUTE_HeadroomPageCount = "HeadroomPageCount";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LastGetSubstitute = "LastGetSubstitute";
        public static readonly string ATTRIBUTE_Moves = "Moves";
        public static readonly string ATTRIBUTE_MovesAvg = "MovesAvg";
        public static readonly string ATTRIBUTE_PoolIndex = "PoolIndex";
        public static readonly string ATTRIBUTE_PressureLast1 = "PressureLast1";
        public static readonly string ATTRIBUTE_PressureLast10 = "PressureLast10";
        public static readonly string ATTRIBUTE_PressureLast2 = "PressureLast2";
        public static readonly string ATTRIBUTE_PressureLast3 = "PressureLast3";
        public static readonly string ATTRIBUTE_PressureLast4 = "PressureLast4";
        public static readonly string ATTRIBUTE_PressureLast5 = "PressureLast5";
        public static readonly string ATTRIBUTE_PressureLast6 = "PressureLast6";
        public static readonly string ATTRIBUTE_PressureLast7 = "PressureLast7";
        public static readonly string ATTRIBUTE_PressureLast8 = "PressureLast8";
        public static readonly string ATTRIBUTE_PressureLast9 = "PressureLast9";
        public static readonly string ATTRIBUTE_Priority = "Priority";
        public static readonly string ATTRIBUTE_PriorityPortion = "PriorityPortion";
        public static readonly string ATTRIBUTE_ThresholdHeadroom = "ThresholdHeadroom";
        public static readonly string ATTRIBUTE_TotalPageCount = "TotalPageCount";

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
            // Three key attributes are listed, pool, device and page class, because one page class
            // index can repeat across pools and devices.
            return new List<string>(3) { ATTRIBUTE_PoolIndex, ATTRIBUTE_DevIndex, ATTRIBUTE_Index };
        }

        private SRMPagepoolClassStatsHistoryObject(XmlNodeList iNodes)
            : base(iNodes)
        {

        }
        /// <summary>
        /// Retrieve the GalnorenObject object for a specific object.
        /// </summary>
        /// <param name="iSystemCom">The storage center object to retrieve this object.</param>
        /// <param name="attributes">All the attributes to retrieve from the object.</param>
        /// <returns>The GalnorenObject that was retrieved from the storage center. Should be NULL if not found.</returns>
        public static SRMPagepoolClassStatsHistoryObject Get(StorageCenter iSystemCom, uint iPoolIndex, uint iDevIndex, uint iIndex, params string[] attributes)
        {
            // All three keys go into the filter, so Get names one record only when pool, device
            // and class index are all given.
            Dictionary<String, String> filter = new Dictionary<string, string>(3);
            // The entries are added in a different order from the key list above; a Dictionary
            // does not rely on insertion order for lookups.
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());
            filter.Add(ATTRIBUTE_PoolIndex, iPoolIndex.ToString());
            filter.Add(ATTRIBUTE_DevIndex, iDevIndex.ToString());
            return GetInternal<SRMPagepoolClassStatsHistoryObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iSystemCom">The storage center object that potentially owns this object.</param>
        /// <param name="iAttributes">Which attributes to return for this object.</param>
        /// <param name="iFilter">Filter to pass to the storage center to limit the results.</param>
        /// <param name="iDoAsync">Use paging to transfer request.</param>
        /// <returns>List of SRMPagepoolClassStatsHistoryObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassStatsHistoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<SRMPagepoolClassStatsHistoryObject> rc = new List<SRMPagepoolClassStatsHistoryObject>();
            // Each node list becomes one object, so a bulk fetch with no filter returns records
            // for every pool, device and class combination.
            foreach (XmlNodeList iNodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                rc.Add(new SRMPagepoolClassStatsHistoryObject(iNodes));
            }
            return rc;
        }


        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects that this storage center has.
        /// </summary>
        /// <param name="iDoAsync">Use paging to transfer request.</param>
        /// <returns>List of SRMPagepoolClassStatsHistoryObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassStatsHistoryObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iFilter">Filter to pass to the storage center to limit the results.</param>
        /// <returns>List of SRMPagepoolClassStatsHistoryObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassStatsHistoryObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iAttributes">Which attributes to return for this object.</param>
        /// <returns>List of SRMPagepoolClassStatsHistoryObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassStatsHistoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects that this storage center has.
        /// </summary>
        /// <returns>List of SRMPagepoolClassStatsHistoryObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassStatsHistoryObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>AllocatedPageCount
        /// Get or set the value for the AllocatedPageCount attribute.
        /// Null if not set.
        /// The AllocPageCount name: Set of the allocated pages for device
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 AllocatedPageCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_AllocPageCount); }
            set { SetAttributeUInt(ATTRIBUTE_AllocPageCount, value); }
        }
        /// <summary>Cost
        /// Get or set the value for the Cost attribute.
        /// Null if not set.
        /// The Cost name: Index of local device
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 Cost
        {
            get { return GetAttributeUInt(ATTRIBUTE_Cost); }
            set { SetAttributeUInt(ATTRIBUTE_Cost, value); }
        }
        /// <summary>CouldMoveDown
        /// Get or set the value for the CouldMoveDown attribute.
        /// Null if not set.
        /// The CouldMoveDown name: Counter for moved pages
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 CouldMoveDown
        {
            get { return GetAttributeUInt(ATTRIBUTE_CouldMoveDown); }
            set { SetAttributeUInt(ATTRIBUTE_CouldMoveDown, value); }
        }
        /// <summary>CouldMoveDownAverage
        /// Get or set the value for the CouldMoveDownAverage attribute.
        /// Null if not set.
        /// The CouldMoveDownAvg name: Average 'CouldMoveDown' per sec. since some time back
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 CouldMoveDownAverage
        {
            get { return GetAttributeUInt(ATTRIBUTE_CouldMoveDownAvg); }
            set { SetAttributeUInt(ATTRIBUTE_CouldMoveDownAvg, value); }
        }
        /// <summary>DeviceIndex
        /// Get or set the value for the DeviceIndex attribute.
        /// Null if not set.
        /// The DevIndex name: Index of device index (and thead index)
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 DeviceIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_DevIndex); }
        }
        /// <summary>GetSubstitute
        /// Get or set the value for the GetSubstitute attribute.
        /// Null if not set.
        /// The GetSubstitute name: Counter for read pages that with substitute
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 GetSubstitute
        {
            get { return GetAttributeUInt(ATTRIBUTE_GetSubstitute); }
            set { SetAttributeUInt(ATTRIBUTE_GetSubstitute, value); }
        }
        /// <summary>HeadroomPageCount
        /// Get or set the value for the HeadroomPageCount attribute.
        /// Null if not set.
        /// The HeadroomPageCount name: Number of spare pages left for class after substract confirmed amount of pages in class
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 HeadroomPageCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_HeadroomPageCount); }
            set { SetAttributeUInt(ATTRIBUTE_HeadroomPageCount, value); }
        }
        /// <summary>Index
        /// Get or set the value for the Index attribute.
        /// Null if not set.
        /// The Index name: Page Class Index
        /// Usage:
        /// Read
        /// Valid Values:
        /// page class available on storage center
        /// </summary>
        public UInt32 Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }
        /// <summary>LastGetSubstitute
        /// Get or set the value for the LastGetSubstitute attribute.
        /// Null if not set.
        /// The LastGetSubstitute name: Counter for read pages that with substitute last time
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 LastGetSubstitute
        {
            get { return GetAttributeUInt(ATTRIBUTE_LastGetSubstitute); }
            set { SetAttributeUInt(ATTRIBUTE_LastGetSubstitute, value); }
        }
        /// <summary>Moves
        /// Get or set the value for the Moves attribute.
        /// Null if not set.
        /// The Moves name: Counter for pages written out to other tier
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 Moves
        {
            get { return GetAttributeUInt(ATTRIBUTE_Moves); }
            set { SetAttributeUInt(ATTRIBUTE_Moves, value); }
        }
        /// <summary>MovesAverage
        /// Get or set the value for the MovesAverage attribute.
        /// Null if not set.
        /// The MovesAvg name: Average 'Moves' per sec. since some time back
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 MovesAverage
        {
            get { return GetAttributeUInt(ATTRIBUTE_MovesAvg); }
            set { SetAttributeUInt(ATTRIBUTE_MovesAvg, value); }
        }
        /// <summary>PoolIndex
        /// Get or set the value for the PoolIndex attribute.
        /// Null if not set.
        /// The PoolIndex name: Index of pool index
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PoolIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_PoolIndex); }
        }
        /// <summary>PressureLast1
        /// Get or set the value for the PressureLast1 attribute.
        /// Null if not set.
        /// The PressureLast1 name: Pressure last 10 long samples
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureLast1
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureLast1); }
            set { SetAttributeUInt(ATTRIBUTE_PressureLast1, value); }
        }
        /// <summary>PressureLast10
        /// Get or set the value for the PressureLast10 attribute.
        /// Null if not set.
        /// The PressureLast10 name: 
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureLast10
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureLast10); }
            set { SetAttributeUInt(ATTRIBUTE_PressureLast10, value); }
        }
        /// <summary>PressureLast2
        /// Get or set the value for the PressureLast2 attribute.
        /// Null if not set.
        /// The PressureLast2 name: 
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureLast2
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureLast2); }
            set { SetAttributeUInt(ATTRIBUTE_PressureLast2, value); }
        }
        /// <summary>PressureLast3
        /// Get or set the value for the PressureLast3 attribute.
        /// Null if not set.
        /// The PressureLast3 name: Pressure last 10 long samples
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureLast3
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureLast3); }
            set { SetAttributeUInt(ATTRIBUTE_PressureLast3, value); }
        }
        /// <summary>PressureLast4
        /// Get or set the value for the PressureLast4 attribute.
        /// Null if not set.
        /// The PressureLast4 name: Pressure last 10 short samples
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureLast4
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureLast4); }
            set { SetAttributeUInt(ATTRIBUTE_PressureLast4, value); }
        }
        /// <summary>PressureLast5
        /// Get or set the value for the PressureLast5 attribute.
        /// Null if not set.
        /// The PressureLast5 name: 
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureLast5
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureLast5); }
            set { SetAttributeUInt(ATTRIBUTE_PressureLast5, value); }
        }
        /// <summary>PressureLast6
        /// Get or set the value for the PressureLast6 attribute.
        /// Null if not set.
        /// The PressureLast6 name: 
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureLast6
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureLast6); }
            set { SetAttributeUInt(ATTRIBUTE_PressureLast6, value); }
        }
        /// <summary>PressureLast7
        /// Get or set the value for the PressureLast7 attribute.
        /// Null if not set.
        /// The PressureLast7 name: Pressure last 10 long samples
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureLast7
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureLast7); }
            set { SetAttributeUInt(ATTRIBUTE_PressureLast7, value); }
        }
        /// <summary>PressureLast8
        /// Get or set the value for the PressureLast8 attribute.
        /// Null if not set.
        /// The PressureLast8 name: Pressure last 10 short samples
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureLast8
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureLast8); }
            set { SetAttributeUInt(ATTRIBUTE_PressureLast8, value); }
        }
        /// <summary>PressureLast9
        /// Get or set the value for the PressureLast9 attribute.
        /// Null if not set.
        /// The PressureLast9 name: 
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureLast9
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureLast9); }
            set { SetAttributeUInt(ATTRIBUTE_PressureLast9, value); }
        }
        /// <summary>Priority
        /// Get or set the value for the Priority attribute.
        /// Null if not set.
        /// The Priority name: Priority for page class
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 Priority
        {
            get { return GetAttributeUInt(ATTRIBUTE_Priority); }
            set { SetAttributeUInt(ATTRIBUTE_Priority, value); }
        }
        /// <summary>PriorityPortion
        /// Get or set the value for the PriorityPortion attribute.
        /// Null if not set.
        /// The PriorityPortion name: Percent portion of the entire priority calculation that is assigned to the page class
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PriorityPortion
        {
            get { return GetAttributeUInt(ATTRIBUTE_PriorityPortion); }
            set { SetAttributeUInt(ATTRIBUTE_PriorityPortion, value); }
        }
        /// <summary>ThresholdHeadroom
        /// Get or set the value for the ThresholdHeadroom attribute.
        /// Null if not set.
        /// The ThresholdHeadroom name: 
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 ThresholdHeadroom
        {
            get { return GetAttributeUInt(ATTRIBUTE_ThresholdHeadroom); }
            set { SetAttributeUInt(ATTRIBUTE_ThresholdHeadroom, value); }
        }
        /// <summary>TotalPageCount
        /// Get or set the value for the TotalPageCount attribute.
        /// Null if not set.
        /// The TotalPageCount name: Page count assigned to device for device index
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 TotalPageCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_TotalPageCount); }
            set { SetAttributeUInt(ATTRIBUTE_TotalPageCount, value); }
        }
    }
}

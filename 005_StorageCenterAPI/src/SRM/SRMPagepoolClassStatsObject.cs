using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace StorageCenterAPI.SRM
{
    /// <summary>
    /// Implementation of the SRMPagepoolClassStatsObject SRM object.
    /// </summary>
    public class SRMPagepoolClassStatsObject : GalnorenObject
    {
        /// <summary>
        /// This is the current-value form of the page class statistics, with PressureOut and
        /// PressureOutAvg in place of the ten PressureLast values.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "MCSRM";
        protected static readonly string OBJECT_SUBTYPE = "PClassStats";
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        public static readonly string ATTRIBUTE_AllocPageCount = "AllocPageCount";
        public static readonly string ATTRIBUTE_Cost = "Cost";
        public static readonly string ATTRIBUTE_CouldMoveDown = "CouldMoveDown";
        public static readonly string ATTRIBUTE_CouldMoveDownAvg = "CouldMoveDownAvg";
        public static readonly string ATTRIBUTE_DevIndex = "DevIndex";
        public static readonly string ATTRIBUTE_EmptyConfTime = "EmptyConfTime";
        public static readonly string ATTRIBUTE_EmptyCrossTime = "EmptyCrossTime";
        public static readonly string ATTRIBUTE_HeadroomPageCount = "HeadroomPageCount";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Moves = "Moves";
        public static readonly string ATTRIBUTE_MovesAvg = "MovesAvg";
        public static readonly string ATTRIBUTE_PoolIndex = "PoolIndex";
        public static readonly string ATTRIBUTE_PressureOut = "PressureOut";
        public static readonly string ATTRIBUTE_PressureOutAvg = "PressureOutAvg";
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
            // Index, PoolIndex and DevIndex together identify one record, as a class index may
            // appear under several pools or devices.
            return new List<string>(3) { ATTRIBUTE_Index, ATTRIBUTE_PoolIndex, ATTRIBUTE_DevIndex };
        }

        private SRMPagepoolClassStatsObject(XmlNodeList iNodes)
            : base(iNodes)
        {

        }
        /// <summary>
        /// Retrieve the GalnorenObject object for a specific object.
        /// </summary>
        /// <param name="iSystemCom">The storage center object to retrieve this object.</param>
        /// <param name="attributes">All the attributes to retrieve from the object.</param>
        /// <returns>The GalnorenObject that was retrieved from the storage center. Should be NULL if not found.</returns>
        public static SRMPagepoolClassStatsObject Get(StorageCenter iSystemCom, uint iPoolIndex, uint iDevIndex, uint iIndex, params string[] attributes)
        {
            // The lookup filters on all three keys, as a class index may appear under several pools or devices.
            Dictionary<String, String> filter = new Dictionary<string, string>(3);
            filter.Add(ATTRIBUTE_Index, iIndex.ToString());
            filter.Add(ATTRIBUTE_PoolIndex, iPoolIndex.ToString());
            filter.Add(ATTRIBUTE_DevIndex, iDevIndex.ToString());
            return GetInternal<SRMPagepoolClassStatsObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iSystemCom">The storage center object that potentially owns this object.</param>
        /// <param name="iAttributes">Which attributes to return for this object.</param>
        /// <param name="iFilter">Filter to pass to the storage center to limit the results.</param>
        /// <param name="iDoAsync">Use paging to transfer request.</param>
        /// <returns>List of SRMPagepoolClassStatsObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<SRMPagepoolClassStatsObject> rc = new List<SRMPagepoolClassStatsObject>();
            // Each node list becomes one object, and each object carries its own PoolIndex and
            // DevIndex for telling apart records that share an Index.
            foreach (XmlNodeList iNodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                rc.Add(new SRMPagepoolClassStatsObject(iNodes));
            }
            return rc;
        }


        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects that this storage center has.
        /// </summary>
        /// <param name="iDoAsync">Use paging to transfer request.</param>
        /// <returns>List of SRMPagepoolClassStatsObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassStatsObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iFilter">Filter to pass to the storage center to limit the results.</param>
        /// <returns>List of SRMPagepoolClassStatsObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassStatsObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects for any that match the provided attributes.
        /// </summary>
        /// <param name="iAttributes">Which attributes to return for this object.</param>
        /// <returns>List of SRMPagepoolClassStatsObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassStatsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Retrieves a list of GalnorenObjectDynamic objects that this storage center has.
        /// </summary>
        /// <returns>List of SRMPagepoolClassStatsObject objects that are returned from this storage center.</returns>
        public static List<SRMPagepoolClassStatsObject> GetBulk(StorageCenter iSystemCom)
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
            set { SetAttributeUInt(ATTRIBUTE_DevIndex, value); }
        }
        /// <summary>EmptyConfTime
        /// Get or set the value for the EmptyConfTime attribute.
        /// Null if not set.
        /// The EmptyConfTime name: Time as returned by 'WhatTimeIsID' (output is not valid)
        /// Usage:
        /// Read
        /// </summary>
        public String EmptyConfTime
        {
            get { return GetAttributeString(ATTRIBUTE_EmptyConfTime); }
            set { SetAttributeString(ATTRIBUTE_EmptyConfTime, value); }
        }
        /// <summary>EmptyCrossTime
        /// Get or set the value for the EmptyCrossTime attribute.
        /// Null if not set.
        /// The EmptyCrossTime name: Time as returned by 'WhatTimeIsID' (output is not valid)
        /// Usage:
        /// Read
        /// </summary>
        public String EmptyCrossTime
        {
            get { return GetAttributeString(ATTRIBUTE_EmptyCrossTime); }
            set { SetAttributeString(ATTRIBUTE_EmptyCrossTime, value); }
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
        /// The Index name: Page Class index
        /// Usage:
        /// Read
        /// Valid Values:
        /// greater than
        /// less than
        /// </summary>
        public UInt32 Index
        {
            get { return GetAttributeUInt(ATTRIBUTE_Index); }
        }
        /// <summary>Moves
        /// Get or set the value for the Moves attribute.
        /// Null if not set.
        /// The Moves name: 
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
        /// The PoolIndex name: Index of disk pool
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PoolIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_PoolIndex); }
            set { SetAttributeUInt(ATTRIBUTE_PoolIndex, value); }
        }
        /// <summary>PressureOut
        /// Get or set the value for the PressureOut attribute.
        /// Null if not set.
        /// The PressureOut name: Pressure out
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureOut
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureOut); }
            set { SetAttributeUInt(ATTRIBUTE_PressureOut, value); }
        }
        /// <summary>PressureOutAverage
        /// Get or set the value for the PressureOutAverage attribute.
        /// Null if not set.
        /// The PressureOutAvg name: Average 'PressureOut' per sec. since some time back
        /// Usage:
        /// Read
        /// </summary>
        public UInt32 PressureOutAverage
        {
            get { return GetAttributeUInt(ATTRIBUTE_PressureOutAvg); }
            set { SetAttributeUInt(ATTRIBUTE_PressureOutAvg, value); }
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

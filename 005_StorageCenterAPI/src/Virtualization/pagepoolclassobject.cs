using System;

namespace StorageCenterAPI.Virtualization {
  using System.Xml;
  using System.Collections.Generic;
  using System;
  using System.Linq.Expressions;

  /// <summary>
  /// PagepoolClass attribute object.
  /// (Read Only: Sent from client but not recognized by server)
  /// </summary>
  public class PagepoolClassObject : GalnorenObject {
    /// <summary>
    /// The type string sent on every page pool class request; Get, GetBulk, AddSpace and the
    /// overrides all depend on it.
    /// </summary>
    protected static readonly string OBJECT_TYPE = "PAGEPOOLCLASS";
    /// <summary>
    /// Never assigned, so requests always carry a null subtype.
    /// </summary>
    protected static readonly string OBJECT_SUBTYPE;
    /// <summary>
    /// Element name for replies. Note the capital P in PagePool, unlike the type name and class
    /// name.
    /// </summary>
    protected static readonly string OBJECT_XML_KEY = "PagePoolClass";

    /// <summary>
    /// Blocks to try to add from FreeSpace.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpaceBlockCount = "AddSpaceBlockCount";

    /// <summary>
    /// Adjusted allocation count used in the AddSpace calculation.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpaceCalcAdjustedAllocCount = "AddSpaceCalcAdjustedAllocCount";

    /// <summary>
    /// Amount of available RAId pages in the pagepool at the time of the AddSpace calculation.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpaceCalcAvailablePages = "AddSpaceCalcAvailablePages";

    /// <summary>
    /// Demand page count at the time of the AddSpace calculation.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpaceCalcDemandPageCount = "AddSpaceCalcDemandPageCount";

    /// <summary>
    /// Did a failure occur during the AddSpace calculation past the HlVolumesAlloc phase.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpaceCalcFailureOccurred = "AddSpaceCalcFailureOccurred";

    /// <summary>
    /// Amount of pages in FreeSpace before the AddSpace calculation was done.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpaceCalcFreePageCount = "AddSpaceCalcFreePageCount";

    /// <summary>
    /// Percent of the calculated pagecount that could be added causing blocks to be considered allocated.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpaceCalcPercentOfNeeded = "AddSpaceCalcPercentOfNeeded";

    /// <summary>
    /// Read back through AddSpaceCalculationPressureIn; no summary is given for it.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpaceCalcPressureIn = "AddSpaceCalcPressureIn";

    /// <summary>
    /// Read back through AddSpaceCalculationPressureOut; no summary is given for it.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpaceCalcPressureOut = "AddSpaceCalcPressureOut";

    /// <summary>
    /// Total amount of RAid pages in the pagepool at the time of the AddSpace calculation.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpaceCalcTotalPageCount = "AddSpaceCalcTotalPageCount";

    /// <summary>
    /// True - the AddSpace calculation will be done at the next heartbeat.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpaceCalcUsed = "AddSpaceCalcUsed";

    /// <summary>
    /// RAID Pages to try to add from FreeSpace.
    /// </summary>
    public static readonly string ATTRIBUTE_AddSpacePageCount = "AddSpacePageCount";

    /// <summary>
    /// Administration status of this PagePool Class.
    /// </summary>
    public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";

    /// <summary>
    /// Moves used to determine pool over-fullness.
    /// </summary>
    public static readonly string ATTRIBUTE_Cost = "Cost";

    /// <summary>
    /// Value of LastCouldMoveDown for current interval.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrCouldMoveDown = "CurrCouldMoveDown";

    /// <summary>
    /// Pages moved via substitute for current interval.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrGetSubstitute = "CurrGetSubstitute";

    /// <summary>
    /// Value of LastMovesIn for current interval.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrMovesIn = "CurrMovesIn";

    /// <summary>
    /// Value of LastMovesOut for current interval.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrMovesOut = "CurrMovesOut";

    /// <summary>
    /// Current pressure out for speed zone class 1.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrentPressureOut1 = "CurrentPressureOut1";

    /// <summary>
    /// Current pressure out for speed zone class 10.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrentPressureOut10 = "CurrentPressureOut10";

    /// <summary>
    /// Current pressure out for speed zone class 2.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrentPressureOut2 = "CurrentPressureOut2";

    /// <summary>
    /// Current pressure out for speed zone class 3.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrentPressureOut3 = "CurrentPressureOut3";

    /// <summary>
    /// Current pressure out for speed zone class 4.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrentPressureOut4 = "CurrentPressureOut4";

    /// <summary>
    /// Current pressure out for speed zone class 5.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrentPressureOut5 = "CurrentPressureOut5";

    /// <summary>
    /// Current pressure out for speed zone class 6.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrentPressureOut6 = "CurrentPressureOut6";

    /// <summary>
    /// Current pressure out for speed zone class 7.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrentPressureOut7 = "CurrentPressureOut7";

    /// <summary>
    /// Current pressure out for speed zone class 8.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrentPressureOut8 = "CurrentPressureOut8";

    /// <summary>
    /// Current pressure out for speed zone class 9.
    /// </summary>
    public static readonly string ATTRIBUTE_CurrentPressureOut9 = "CurrentPressureOut9";

    /// <summary>
    /// Total count of devices that exist in the Storage System but are not part of the PagePool
    /// </summary>
    public static readonly string ATTRIBUTE_DeviceNonConformingCount = "DeviceNonConformingCount";

    /// <summary>
    /// Disk type mask for class.
    /// </summary>
    public static readonly string ATTRIBUTE_DiskClassMask = "DiskClassMask";

    /// <summary>
    /// Disk attached speed zone for class.
    /// </summary>
    public static readonly string ATTRIBUTE_DiskSpeedZone = "DiskSpeedZone";

    /// <summary>
    /// The number of free RAID pages in the PagePoolClass
    /// </summary>
    public static readonly string ATTRIBUTE_FreePageCount = "FreePageCount";

    /// <summary>
    /// Pending value [= PriorityPortion * PageCount]
    /// </summary>
    public static readonly string ATTRIBUTE_FutureTargetPageCount = "FutureTargetPageCount";

    /// <summary>
    /// Optional intelligent padding between portion page count and total page count of each class.
    /// </summary>
    public static readonly string ATTRIBUTE_HeadroomPageCount = "HeadroomPageCount";

    /// <summary>
    /// PagepoolClass index.
    /// </summary>
    public static readonly string ATTRIBUTE_Index = "Index";

    /// <summary>
    /// Could move down count for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastCouldMoveDown = "LastCouldMoveDown";

    /// <summary>
    /// Pages moved via substitute for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastGetSubstitute = "LastGetSubstitute";

    /// <summary>
    /// Moves in count for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastMovesIn = "LastMovesIn";

    /// <summary>
    /// Moves out count for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastMovesOut = "LastMovesOut";

    /// <summary>
    /// Pressure out for speed zone class 1 for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastPressureOut1 = "LastPressureOut1";

    /// <summary>
    /// Pressure out for speed zone class 10 for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastPressureOut10 = "LastPressureOut10";

    /// <summary>
    /// Pressure out for speed zone class 2 for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastPressureOut2 = "LastPressureOut2";

    /// <summary>
    /// Pressure out for speed zone class 3 for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastPressureOut3 = "LastPressureOut3";

    /// <summary>
    /// Pressure out for speed zone class 4 for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastPressureOut4 = "LastPressureOut4";

    /// <summary>
    /// Pressure out for speed zone class 5 for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastPressureOut5 = "LastPressureOut5";

    /// <summary>
    /// Pressure out for speed zone class 6 for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastPressureOut6 = "LastPressureOut6";

    /// <summary>
    /// Pressure out for speed zone class 7 for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastPressureOut7 = "LastPressureOut7";

    /// <summary>
    /// Pressure out for speed zone class 8 for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastPressureOut8 = "LastPressureOut8";

    /// <summary>
    /// Pressure out for speed zone class 9 for last interval.
    /// </summary>
    public static readonly string ATTRIBUTE_LastPressureOut9 = "LastPressureOut9";

    /// <summary>
    /// The maximum amount of Disks in the PagePoolClass.
    /// </summary>
    public static readonly string ATTRIBUTE_MaxDiskCount = "MaxDiskCount";

    /// <summary>
    /// Index of Pagepool.
    /// </summary>
    public static readonly string ATTRIBUTE_PagepoolIndex = "PagePoolIndex";

    /// <summary>
    /// RAID Pages that should/will reside in this class when not in down speedzone pressure or conditioning mode.
    /// </summary>
    public static readonly string ATTRIBUTE_PortionPageCount = "PortionPageCount";

    /// <summary>
    /// The priority of the PagePoolClass
    /// </summary>
    public static readonly string ATTRIBUTE_Priority = "Priority";

    /// <summary>
    /// Have access to a certain percent of the pool independent of priority.
    /// </summary>
    public static readonly string ATTRIBUTE_PriorityPortion = "PriorityPortion";

    /// <summary>
    /// RAID cost multipler - how much RAID space is needed for 1 GB of user data.
    /// </summary>
    public static readonly string ATTRIBUTE_RaidEfficiency = "RaidEfficiency";

    /// <summary>
    /// RAID level for Class.
    /// </summary>
    public static readonly string ATTRIBUTE_RaidLevel = "RaidLevel";

    /// <summary>
    /// How much RAID consumes of this disk class.
    /// </summary>
    public static readonly string ATTRIBUTE_RaidRepeatFactor = "RaidRepeatFactor";

    /// <summary>
    /// RAID track stipe size in bytes.
    /// </summary>
    public static readonly string ATTRIBUTE_RaidStripSize = "RaidStripSize";

    /// <summary>
    /// RAID subtype for Class.
    /// </summary>
    public static readonly string ATTRIBUTE_RaidSubType = "RaidSubType";

    /// <summary>
    /// How much headroom to figure before determining that we are low on PagePool and need a new disk.
    /// </summary>
    public static readonly string ATTRIBUTE_ThresholdHeadroom = "ThresholdHeadroom";

    /// <summary>
    /// The current threshold state
    /// </summary>
    public static readonly string ATTRIBUTE_ThresholdState = "ThresholdState";

    /// <summary>
    /// The total number of RAID pages in the PagePoolClass
    /// </summary>
    public static readonly string ATTRIBUTE_TotalPageCount = "TotalPageCount";

    /// <summary>
    /// Can we currently allocate from this class
    /// </summary>
    public static readonly string ATTRIBUTE_Usable = "Usable";

    /// <summary>
    /// Name of the server method that AddSpace invokes through RunMethod.
    /// </summary>
    public static readonly string METHOD_AddSpace = "AddSpace";

    protected override string GetObjectType() {
      return OBJECT_TYPE;
    }

    protected override string GetObjectSubtype() {
      return OBJECT_SUBTYPE;
    }

    /// <summary>
    /// A class is keyed by its pool index plus its own index, so Index by itself is not enough to
    /// name one.
    /// </summary>
    protected override List<string> GetKeyAttributes() {
      return new List<string>() { ATTRIBUTE_PagepoolIndex, ATTRIBUTE_Index };
    }

    /// <summary>
    /// Private; instances come only from Get or the GetBulk overloads.
    /// </summary>
    private PagepoolClassObject(XmlNodeList iNodes) :
      base(iNodes) {
    }


    /// <summary>
    /// Adds Index before PagePoolIndex, the reverse of the key order in GetKeyAttributes; both go
    /// into one dictionary, so the filter holds both keys either way.
    /// </summary>
    public static PagepoolClassObject Get(StorageCenter iSystemCom,
                                 uint iPagepoolIndex,
                                 uint iIndex, params string[] attributes) {
      Dictionary<string, string> iFilter = new Dictionary<string, string>(2);
      iFilter.Add(ATTRIBUTE_Index, iIndex.ToString());
      iFilter.Add(ATTRIBUTE_PagepoolIndex, iPagepoolIndex.ToString());
      return GetInternal<PagepoolClassObject>(iSystemCom,
                                              OBJECT_TYPE,
                                              OBJECT_SUBTYPE,
                                              OBJECT_XML_KEY,
                                              iFilter,
                                              attributes);
    }


    /// <summary>
    /// The base overload; null attributes or filter are forwarded unchanged, and when no class
    /// matches the result is an empty list.
    /// </summary>
    public static List<PagepoolClassObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
                                                    Dictionary<string, string> iFilter,
                                                    bool iDoAsync) {
      List<PagepoolClassObject> objects = new List<PagepoolClassObject>();
      // Each yielded node list becomes one object, in the order GetBulkInternal returns them.
      foreach (XmlNodeList iNodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY)) {
        objects.Add(new PagepoolClassObject(iNodes));
      }
      return objects;
    }

    public static List<PagepoolClassObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) {
      return GetBulk(iSystemCom, null, null, iDoAsync);
    }

    public static List<PagepoolClassObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) {
      return GetBulk(iSystemCom, null, iFilter, false);
    }

    public static List<PagepoolClassObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) {
      return GetBulk(iSystemCom, iAttributes, null, false);
    }

    public static List<PagepoolClassObject> GetBulk(StorageCenter iSystemCom) {
      return GetBulk(iSystemCom, null, null, false);
    }

    /// <summary>
    /// Lists every class in one pool. Because it filters on PagePoolIndex only, every class Index
    /// in that pool is returned.
    /// </summary>
    public static List<PagepoolClassObject> GetBulk(StorageCenter iSystemCom, uint iPagepoolIndex) {
      Dictionary<string, string> iFilter = new Dictionary<string, string>(1);
      // Convert.ToString on a uint gives the same decimal text as ToString, which is how Get
      // writes its keys.
      iFilter.Add(ATTRIBUTE_PagepoolIndex, System.Convert.ToString(iPagepoolIndex));
      return GetBulk(iSystemCom, iFilter);
    }

    /// <summary>
    /// Asks the server to run AddSpace on this class and returns RunMethod's bool result. The
    /// attribute values held here are not reloaded afterwards.
    /// </summary>
    public bool AddSpace(StorageCenter iSystemCom) {
      return RunMethod(iSystemCom, METHOD_AddSpace);
    }




    /// <summary>
    /// Writable, unlike the read-only AddSpacePageCount below.
    /// </summary>
    public uint AddSpaceBlockCount { get { return GetAttributeUInt(ATTRIBUTE_AddSpaceBlockCount); } set { SetAttributeUInt(ATTRIBUTE_AddSpaceBlockCount, value); } }

    public uint AddSpaceCalculationAdjustedAllocationCount { get { return GetAttributeUInt(ATTRIBUTE_AddSpaceCalcAdjustedAllocCount); } }

    public uint AddSpaceCalculationAvailablePages { get { return GetAttributeUInt(ATTRIBUTE_AddSpaceCalcAvailablePages); } }

    public uint AddSpaceCalculationDemandPageCount { get { return GetAttributeUInt(ATTRIBUTE_AddSpaceCalcDemandPageCount); } }

    public bool AddSpaceCalculationFailureOccurred { get { return GetAttributeBool(ATTRIBUTE_AddSpaceCalcFailureOccurred); } }

    public uint AddSpaceCalculationFreePageCount { get { return GetAttributeUInt(ATTRIBUTE_AddSpaceCalcFreePageCount); } }

    public uint AddSpaceCalculationPercentOfNeeded { get { return GetAttributeUInt(ATTRIBUTE_AddSpaceCalcPercentOfNeeded); } }

    public uint AddSpaceCalculationPressureIn { get { return GetAttributeUInt(ATTRIBUTE_AddSpaceCalcPressureIn); } }

    public uint AddSpaceCalculationPressureOut { get { return GetAttributeUInt(ATTRIBUTE_AddSpaceCalcPressureOut); } }

    public uint AddSpaceCalculationTotalPageCount { get { return GetAttributeUInt(ATTRIBUTE_AddSpaceCalcTotalPageCount); } }

    public bool AddSpaceCalculationUsed { get { return GetAttributeBool(ATTRIBUTE_AddSpaceCalcUsed); } }

    public uint AddSpacePageCount { get { return GetAttributeUInt(ATTRIBUTE_AddSpacePageCount); } }

    /// <summary>
    /// The attribute is read as a signed int and cast to AdminStatus, while RAIDLevel and
    /// ThresholdState below are read as uint; any value outside the enum's named members still
    /// casts without an error.
    /// </summary>
    public AdminStatus AdminStatus { get { return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus); } set { SetAttributeInt(ATTRIBUTE_AdminStatus, (int)value); } }

    public uint Cost { get { return GetAttributeUInt(ATTRIBUTE_Cost); } }

    public uint CurrentCouldMoveDown { get { return GetAttributeUInt(ATTRIBUTE_CurrCouldMoveDown); } }

    public uint CurrentPressureOut1 { get { return GetAttributeUInt(ATTRIBUTE_CurrentPressureOut1); } }

    public uint CurrentPressureOut2 { get { return GetAttributeUInt(ATTRIBUTE_CurrentPressureOut2); } }

    public uint CurrentPressureOut3 { get { return GetAttributeUInt(ATTRIBUTE_CurrentPressureOut3); } }

    public uint CurrentPressureOut4 { get { return GetAttributeUInt(ATTRIBUTE_CurrentPressureOut4); } }

    public uint CurrentPressureOut5 { get { return GetAttributeUInt(ATTRIBUTE_CurrentPressureOut5); } }

    public uint CurrentPressureOut6 { get { return GetAttributeUInt(ATTRIBUTE_CurrentPressureOut6); } }

    public uint CurrentPressureOut7 { get { return GetAttributeUInt(ATTRIBUTE_CurrentPressureOut7); } }

    public uint CurrentPressureOut8 { get { return GetAttributeUInt(ATTRIBUTE_CurrentPressureOut8); } }

    public uint CurrentPressureOut9 { get { return GetAttributeUInt(ATTRIBUTE_CurrentPressureOut9); } }

    public uint CurrentPressureOut10 { get { return GetAttributeUInt(ATTRIBUTE_CurrentPressureOut10); } }

    public uint CurrentGetSubstitute { get { return GetAttributeUInt(ATTRIBUTE_CurrGetSubstitute); } }

    public uint CurrentMovesIn { get { return GetAttributeUInt(ATTRIBUTE_CurrMovesIn); } }

    public uint CurrentMovesOut { get { return GetAttributeUInt(ATTRIBUTE_CurrMovesOut); } }

    public uint DeviceNonConformingCount { get { return GetAttributeUInt(ATTRIBUTE_DeviceNonConformingCount); } }

    public uint DiskClassMask { get { return GetAttributeUInt(ATTRIBUTE_DiskClassMask); } }

    public uint DiskSpeedZone { get { return GetAttributeUInt(ATTRIBUTE_DiskSpeedZone); } }

    public uint FreePageCount { get { return GetAttributeUInt(ATTRIBUTE_FreePageCount); } }

    /// <summary>
    /// The attribute summary gives this as PriorityPortion times the page count. For example, a
    /// PriorityPortion of 25 over 1000 pages gives 250. The setter writes the value as given and
    /// does not recompute it.
    /// </summary>
    public uint FutureTargetPageCount { get { return GetAttributeUInt(ATTRIBUTE_FutureTargetPageCount); } set { SetAttributeUInt(ATTRIBUTE_FutureTargetPageCount, value); } }

    public uint HeadroomPageCount { get { return GetAttributeUInt(ATTRIBUTE_HeadroomPageCount); } }

    public uint Index { get { return GetAttributeUInt(ATTRIBUTE_Index); } }

    public uint LastCouldMoveDown { get { return GetAttributeUInt(ATTRIBUTE_LastCouldMoveDown); } }

    public uint LastGetSubstitute { get { return GetAttributeUInt(ATTRIBUTE_LastGetSubstitute); } }

    public uint LastMovesIn { get { return GetAttributeUInt(ATTRIBUTE_LastMovesIn); } }

    public uint LastMovesOut { get { return GetAttributeUInt(ATTRIBUTE_LastMovesOut); } }

    public uint LastPressureOut1 { get { return GetAttributeUInt(ATTRIBUTE_LastPressureOut1); } }

    public uint LastPressureOut2 { get { return GetAttributeUInt(ATTRIBUTE_LastPressureOut2); } }

    public uint LastPressureOut3 { get { return GetAttributeUInt(ATTRIBUTE_LastPressureOut3); } }

    public uint LastPressureOut4 { get { return GetAttributeUInt(ATTRIBUTE_LastPressureOut4); } }

    public uint LastPressureOut5 { get { return GetAttributeUInt(ATTRIBUTE_LastPressureOut5); } }

    public uint LastPressureOut6 { get { return GetAttributeUInt(ATTRIBUTE_LastPressureOut6); } }

    public uint LastPressureOut7 { get { return GetAttributeUInt(ATTRIBUTE_LastPressureOut7); } }

    public uint LastPressureOut8 { get { return GetAttributeUInt(ATTRIBUTE_LastPressureOut8); } }

    public uint LastPressureOut9 { get { return GetAttributeUInt(ATTRIBUTE_LastPressureOut9); } }

    public uint LastPressureOut10 { get { return GetAttributeUInt(ATTRIBUTE_LastPressureOut10); } }

    public uint MaxDiskCount { get { return GetAttributeUInt(ATTRIBUTE_MaxDiskCount); } }

    public uint PagepoolIndex { get { return GetAttributeUInt(ATTRIBUTE_PagepoolIndex); } }

    public uint PortionPageCount { get { return GetAttributeUInt(ATTRIBUTE_PortionPageCount); } }

    public uint Priority { get { return GetAttributeUInt(ATTRIBUTE_Priority); } }

    public uint PriorityPortion { get { return GetAttributeUInt(ATTRIBUTE_PriorityPortion); } set { SetAttributeUInt(ATTRIBUTE_PriorityPortion, value); } }

    public uint RAIDEfficiency { get { return GetAttributeUInt(ATTRIBUTE_RaidEfficiency); } set { SetAttributeUInt(ATTRIBUTE_RaidEfficiency, value); } }

    /// <summary>
    /// Cast straight from uint, so an unlisted level number comes through as an unnamed RAIDLevel
    /// value.
    /// </summary>
    public RAIDLevel RAIDLevel { get { return (RAIDLevel)GetAttributeUInt(ATTRIBUTE_RaidLevel); } set { SetAttributeUInt(ATTRIBUTE_RaidLevel, (uint)value); } }

    public uint RAIDRepeatFactor { get { return GetAttributeUInt(ATTRIBUTE_RaidRepeatFactor); } set { SetAttributeUInt(ATTRIBUTE_RaidRepeatFactor, value); } }

    /// <summary>
    /// Maps to the attribute spelled RaidStripSize; the property name and the attribute name differ
    /// in spelling, so search by the constant.
    /// </summary>
    public uint RAIDStripeSize { get { return GetAttributeUInt(ATTRIBUTE_RaidStripSize); } set { SetAttributeUInt(ATTRIBUTE_RaidStripSize, value); } }

    public uint RAIDSubType { get { return GetAttributeUInt(ATTRIBUTE_RaidSubType); } set { SetAttributeUInt(ATTRIBUTE_RaidSubType, value); } }

    public uint ThresholdHeadroom { get { return GetAttributeUInt(ATTRIBUTE_ThresholdHeadroom); } set { SetAttributeUInt(ATTRIBUTE_ThresholdHeadroom, value); } }

    /// <summary>
    /// Read-only and cast from uint without range checking.
    /// </summary>
    public ThresholdState ThresholdState { get { return (ThresholdState)GetAttributeUInt(ATTRIBUTE_ThresholdState); } }

    public uint TotalPageCount { get { return GetAttributeUInt(ATTRIBUTE_TotalPageCount); } }

    /// <summary>
    /// Returned as a uint count even though the attribute summary asks a yes or no question.
    /// </summary>
    public uint Usable { get { return GetAttributeUInt(ATTRIBUTE_Usable); } }
  }
}

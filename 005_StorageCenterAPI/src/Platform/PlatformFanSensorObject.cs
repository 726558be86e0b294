/*
 * Gives typed, read-only access to the records a StorageCenter returns for object type "eCos",
 * subtype "PlatformFanSensors". Get asks for one record, keyed by FanIndex, and GetBulk asks for
 * many; both send the type, subtype and XML key constants to the GalnorenObject helpers and get
 * back XML node lists. GetBulk wraps each node list in a new instance. The properties then read
 * values from those nodes by the ATTRIBUTE_ name strings. Each record holds a name, a current
 * value, six limits and a presence flag for each of six fan slots, One through Six, plus
 * controller, count and index fields.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Platform
{
  public class PlatformFanSensorObject : GalnorenObject
  {
    #region static


    /// <summary>
    /// The type and subtype pair picks which records the queries in Get and GetBulk address;
    /// GetObjectType and GetObjectSubtype return the same values for the base class.
    /// </summary>
    protected static readonly String OBJECT_TYPE = "eCos";
    protected static readonly String OBJECT_SUBTYPE = "PlatformFanSensors";
    /// <summary>
    /// The XML key reuses the subtype string, so changing OBJECT_SUBTYPE also changes the key given
    /// to GetInternal and GetBulkInternal.
    /// </summary>
    protected static readonly String OBJECT_XML_KEY = PlatformFanSensorObject.OBJECT_SUBTYPE;

    /// <summary>
    /// These public strings are the attribute names actually sent and read; callers can use them to
    /// build the iAttributes array or the iFilter keys for GetBulk. The property names below
    /// sometimes differ, for example FanOneLowerCritical reads "FanOneLowerCrit", so a rename must
    /// change the string value here, not the property.
    /// </summary>
    public static readonly String ATTRIBUTE_FanControllerID = "FanControllerID";
    public static readonly String ATTRIBUTE_FanCount = "FanCount";
    public static readonly String ATTRIBUTE_FanFive = "FanFive";
    public static readonly String ATTRIBUTE_FanFiveCurrentValue = "FanFiveCurrentValue";
    public static readonly String ATTRIBUTE_FanFiveLowerCrit = "FanFiveLowerCrit";
    public static readonly String ATTRIBUTE_FanFiveLowerNonCrit = "FanFiveLowerNonCrit";
    public static readonly String ATTRIBUTE_FanFiveNormalMax = "FanFiveNormalMax";
    public static readonly String ATTRIBUTE_FanFiveNormalMin = "FanFiveNormalMin";
    public static readonly String ATTRIBUTE_FanFivePresent = "FanFivePresent";
    public static readonly String ATTRIBUTE_FanFiveUpperCrit = "FanFiveUpperCrit";
    public static readonly String ATTRIBUTE_FanFiveUpperNonCrit = "FanFiveUpperNonCrit";
    public static readonly String ATTRIBUTE_FanFour = "FanFour";
    public static readonly String ATTRIBUTE_FanFourCurrentValue = "FanFourCurrentValue";
    public static readonly String ATTRIBUTE_FanFourLowerCrit = "FanFourLowerCrit";
    public static readonly String ATTRIBUTE_FanFourLowerNonCrit = "FanFourLowerNonCrit";
    public static readonly String ATTRIBUTE_FanFourNormalMax = "FanFourNormalMax";
    public static readonly String ATTRIBUTE_FanFourNormalMin = "FanFourNormalMin";
    public static readonly String ATTRIBUTE_FanFourPresent = "FanFourPresent";
    public static readonly String ATTRIBUTE_FanFourUpperCrit = "FanFourUpperCrit";
    public static readonly String ATTRIBUTE_FanFourUpperNonCrit = "FanFourUpperNonCrit";
    /// <summary>
    /// FanIndex is the one key attribute: GetKeyAttributes returns it and Get builds its lookup key
    /// under this name.
    /// </summary>
    public static readonly String ATTRIBUTE_FanIndex = "FanIndex";
    public static readonly String ATTRIBUTE_FanOne = "FanOne";
    public static readonly String ATTRIBUTE_FanOneCurrentValue = "FanOneCurrentValue";
    public static readonly String ATTRIBUTE_FanOneLowerCrit = "FanOneLowerCrit";
    public static readonly String ATTRIBUTE_FanOneLowerNonCrit = "FanOneLowerNonCrit";
    public static readonly String ATTRIBUTE_FanOneNormalMax = "FanOneNormalMax";
    public static readonly String ATTRIBUTE_FanOneNormalMin = "FanOneNormalMin";
    public static readonly String ATTRIBUTE_FanOnePresent = "FanOnePresent";
    public static readonly String ATTRIBUTE_FanOneUpperCrit = "FanOneUpperCrit";
    public static readonly String ATTRIBUTE_FanOneUpperNonCrit = "FanOneUpperNonCrit";
    public static readonly String ATTRIBUTE_FanSix = "FanSix";
    public static readonly String ATTRIBUTE_FanSixCurrentValue = "FanSixCurrentValue";
    public static readonly String ATTRIBUTE_FanSixLowerCrit = "FanSixLowerCrit";
    public static readonly String ATTRIBUTE_FanSixLowerNonCrit = "FanSixLowerNonCrit";
    public static readonly String ATTRIBUTE_FanSixNormalMax = "FanSixNormalMax";
    public static readonly String ATTRIBUTE_FanSixNormalMin = "FanSixNormalMin";
    public static readonly String ATTRIBUTE_FanSixPresent = "FanSixPresent";
    public static readonly String ATTRIBUTE_FanSixUpperCrit = "FanSixUpperCrit";
    public static readonly String ATTRIBUTE_FanSixUpperNonCrit = "FanSixUpperNonCrit";
    public static readonly String ATTRIBUTE_FanThree = "FanThree";
    public static readonly String ATTRIBUTE_FanThreeCurrentValue = "FanThreeCurrentValue";
    public static readonly String ATTRIBUTE_FanThreeLowerCrit = "FanThreeLowerCrit";
    public static readonly String ATTRIBUTE_FanThreeLowerNonCrit = "FanThreeLowerNonCrit";
    public static readonly String ATTRIBUTE_FanThreeNormalMax = "FanThreeNormalMax";
    public static readonly String ATTRIBUTE_FanThreeNormalMin = "FanThreeNormalMin";
    public static readonly String ATTRIBUTE_FanThreePresent = "FanThreePresent";
    public static readonly String ATTRIBUTE_FanThreeUpperCrit = "FanThreeUpperCrit";
    public static readonly String ATTRIBUTE_FanThreeUpperNonCrit = "FanThreeUpperNonCrit";
    public static readonly String ATTRIBUTE_FanTwo = "FanTwo";
    public static readonly String ATTRIBUTE_FanTwoCurrentValue = "FanTwoCurrentValue";
    public static readonly String ATTRIBUTE_FanTwoLowerCrit = "FanTwoLowerCrit";
    public static readonly String ATTRIBUTE_FanTwoLowerNonCrit = "FanTwoLowerNonCrit";
    public static readonly String ATTRIBUTE_FanTwoNormalMax = "FanTwoNormalMax";
    public static readonly String ATTRIBUTE_FanTwoNormalMin = "FanTwoNormalMin";
    public static readonly String ATTRIBUTE_FanTwoPresent = "FanTwoPresent";
    public static readonly String ATTRIBUTE_FanTwoUpperCrit = "FanTwoUpperCrit";
    public static readonly String ATTRIBUTE_FanTwoUpperNonCrit = "FanTwoUpperNonCrit";

    #endregion

    protected override String GetObjectType()
    {
      return OBJECT_TYPE;
    }

    protected override String GetObjectSubtype()
    {
      return OBJECT_SUBTYPE;
    }

    /// <summary>
    /// Returns a new one-element list on every call, so a caller that changes the list does not
    /// affect later calls.
    /// </summary>
    protected override List<String> GetKeyAttributes()
    {
      // Must name the same attribute that Get puts in namedKey, or the key the base class reports
      // and the key used for lookup would disagree.
      return new List<String>(1){PlatformFanSensorObject.ATTRIBUTE_FanIndex};
    }

    /// <summary>
    /// The constructor is private, so instances come only from Get and GetBulk, built from node
    /// lists the base helpers return.
    /// </summary>
    private PlatformFanSensorObject(XmlNodeList iNodes) : base(iNodes) {}


    /// <summary>
    /// Looks up the single record whose FanIndex equals iFanIndex. If a caller passes no attribute
    /// names, the params array arrives empty, not null. Whatever GetInternal returns is passed
    /// through unchanged.
    /// </summary>
    public static PlatformFanSensorObject Get(StorageCenter iSystemCom, UInt32 iFanIndex,
      params String[] attributes)
    {
      Dictionary<String, String> namedKey = new Dictionary<String, String>(1);
      // The key value is sent as a decimal string, for example iFanIndex 3 becomes "3".
      namedKey.Add(PlatformFanSensorObject.ATTRIBUTE_FanIndex, Convert.ToString(iFanIndex));
      return GetInternal<PlatformFanSensorObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
        namedKey, attributes);
    }

    /// <summary>
    /// Core bulk query that the other GetBulk overloads call. It creates one instance for each
    /// XmlNodeList from GetBulkInternal, keeping that order. The result list is created before the
    /// loop, so if no node lists come back the caller gets an empty list, not null.
    /// </summary>
    public static List<PlatformFanSensorObject> GetBulk(StorageCenter iSystemCom, 
      String[] iAttributes, Dictionary<String, String> iFilter, Boolean iDoAsync)
    {
      List<PlatformFanSensorObject> resultObjs = new List<PlatformFanSensorObject>();
      foreach (XmlNodeList list in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
        OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
      {
        resultObjs.Add(new PlatformFanSensorObject(list));
      }
      return resultObjs;
    }

    /// <summary>
    /// Omitted attributes and filter are passed as null; what null means is up to GetBulkInternal.
    /// </summary>
    public static List<PlatformFanSensorObject> GetBulk(StorageCenter iSystemCom, Boolean iDoAsync)
    {
      return GetBulk(iSystemCom, null, null, iDoAsync);
    }

    /// <summary>
    /// Runs the filtered query with no attribute list and iDoAsync false.
    /// </summary>
    public static List<PlatformFanSensorObject> GetBulk(StorageCenter iSystemCom, 
      Dictionary<String, String> iFilter)
    {
      return GetBulk(iSystemCom, null, iFilter, false);
    }

    /// <summary>
    /// Asks only for the named attributes, with no filter and iDoAsync false; properties for
    /// attributes left out read whatever the base getters return for them.
    /// </summary>
    public static List<PlatformFanSensorObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
    {
      return GetBulk(iSystemCom, iAttributes, null, false);
    }

    /// <summary>
    /// Plainest form: no attribute list, no filter, and iDoAsync false.
    /// </summary>
    public static List<PlatformFanSensorObject> GetBulk(StorageCenter iSystemCom)
    {
      return GetBulk(iSystemCom, null, null, false);
    }

    /// <summary>
    /// Each property calls a base getter on every access; this class keeps no cached values.
    /// </summary>
    public UInt32 FanControllerID { get { return GetAttributeUInt(ATTRIBUTE_FanControllerID); }}
    public UInt32 FanCount { get { return GetAttributeUInt(ATTRIBUTE_FanCount); }}
    /// <summary>
    /// The bare fan-slot attributes (FanOne through FanSix) are read as strings, while their
    /// readings and limits are read as unsigned integers.
    /// </summary>
    public String FanFive { get { return GetAttributeString(ATTRIBUTE_FanFive); }}
    public UInt32 FanFiveCurrentValue { get { return GetAttributeUInt(ATTRIBUTE_FanFiveCurrentValue); }}
    public UInt32 FanFiveLowerCritical { get { return GetAttributeUInt(ATTRIBUTE_FanFiveLowerCrit); }}
    public UInt32 FanFiveLowerNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanFiveLowerNonCrit); }}
    public UInt32 FanFiveNormalMax { get { return GetAttributeUInt(ATTRIBUTE_FanFiveNormalMax); }}
    public UInt32 FanFiveNormalMin { get { return GetAttributeUInt(ATTRIBUTE_FanFiveNormalMin); }}
    /// <summary>
    /// Every presence flag in this class calls GetAttributeBool with the same arguments 1, 0,
    /// false; keep them matching when adding a slot.
    /// </summary>
    public Boolean FanFivePresent { get { return GetAttributeBool(ATTRIBUTE_FanFivePresent, 1, 0, false); }}
    public UInt32 FanFiveUpperCritical { get { return GetAttributeUInt(ATTRIBUTE_FanFiveUpperCrit); }}
    public UInt32 FanFiveUpperNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanFiveUpperNonCrit); }}
    public String FanFour { get { return GetAttributeString(ATTRIBUTE_FanFour); }}
    public UInt32 FanFourCurrentValue { get { return GetAttributeUInt(ATTRIBUTE_FanFourCurrentValue); }}
    public UInt32 FanFourLowerCritical { get { return GetAttributeUInt(ATTRIBUTE_FanFourLowerCrit); }}
    public UInt32 FanFourLowerNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanFourLowerNonCrit); }}
    public UInt32 FanFourNormalMax { get { return GetAttributeUInt(ATTRIBUTE_FanFourNormalMax); }}
    public UInt32 FanFourNormalMin { get { return GetAttributeUInt(ATTRIBUTE_FanFourNormalMin); }}
    public Boolean FanFourPresent { get { return GetAttributeBool(ATTRIBUTE_FanFourPresent, 1, 0, false); }}
    public UInt32 FanFourUpperCritical { get { return GetAttributeUInt(ATTRIBUTE_FanFourUpperCrit); }}
    public UInt32 FanFourUpperNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanFourUpperNonCrit); }}
    /// <summary>
    /// Reads back the key attribute, the same value Get matched against iFanIndex.
    /// </summary>
    public UInt32 FanIndex { get { return GetAttributeUInt(ATTRIBUTE_FanIndex); }}
    public String FanOne { get { return GetAttributeString(ATTRIBUTE_FanOne); }}
    public UInt32 FanOneCurrentValue { get { return GetAttributeUInt(ATTRIBUTE_FanOneCurrentValue); }}
    public UInt32 FanOneLowerCritical { get { return GetAttributeUInt(ATTRIBUTE_FanOneLowerCrit); }}
    public UInt32 FanOneLowerNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanOneLowerNonCrit); }}
    public UInt32 FanOneNormalMax { get { return GetAttributeUInt(ATTRIBUTE_FanOneNormalMax); }}
    public UInt32 FanOneNormalMin { get { return GetAttributeUInt(ATTRIBUTE_FanOneNormalMin); }}
    public Boolean FanOnePresent { get { return GetAttributeBool(ATTRIBUTE_FanOnePresent, 1, 0, false); }}
    public UInt32 FanOneUpperCritical { get { return GetAttributeUInt(ATTRIBUTE_FanOneUpperCrit); }}
    public UInt32 FanOneUpperNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanOneUpperNonCrit); }}
    public String FanSix { get { return GetAttributeString(ATTRIBUTE_FanSix); }}
    public UInt32 FanSixCurrentValue { get { return GetAttributeUInt(ATTRIBUTE_FanSixCurrentValue); }}
    public UInt32 FanSixLowerCritical { get { return GetAttributeUInt(ATTRIBUTE_FanSixLowerCrit); }}
    public UInt32 FanSixLowerNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanSixLowerNonCrit); }}
    public UInt32 FanSixNormalMax { get { return GetAttributeUInt(ATTRIBUTE_FanSixNormalMax); }}
    public UInt32 FanSixNormalMin { get { return GetAttributeUInt(ATTRIBUTE_FanSixNormalMin); }}
    public Boolean FanSixPresent { get { return GetAttributeBool(ATTRIBUTE_FanSixPresent, 1, 0, false); }}
    public UInt32 FanSixUpperCritical { get { return GetAttributeUInt(ATTRIBUTE_FanSixUpperCrit); }}
    public UInt32 FanSixUpperNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanSixUpperNonCrit); }}
    public String FanThree { get { return GetAttributeString(ATTRIBUTE_FanThree); }}
    public UInt32 FanThreeCurrentValue { get { return GetAttributeUInt(ATTRIBUTE_FanThreeCurrentValue); }}
    public UInt32 FanThreeLowerCritical { get { return GetAttributeUInt(ATTRIBUTE_FanThreeLowerCrit); }}
    public UInt32 FanThreeLowerNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanThreeLowerNonCrit); }}
    public UInt32 FanThreeNormalMax { get { return GetAttributeUInt(ATTRIBUTE_FanThreeNormalMax); }}
    public UInt32 FanThreeNormalMin { get { return GetAttributeUInt(ATTRIBUTE_FanThreeNormalMin); }}
    public Boolean FanThreePresent { get { return GetAttributeBool(ATTRIBUTE_FanThreePresent, 1, 0, false); }}
    public UInt32 FanThreeUpperCritical { get { return GetAttributeUInt(ATTRIBUTE_FanThreeUpperCrit); }}
    public UInt32 FanThreeUpperNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanThreeUpperNonCrit); }}
    public String FanTwo { get { return GetAttributeString(ATTRIBUTE_FanTwo); }}
    public UInt32 FanTwoCurrentValue { get { return GetAttributeUInt(ATTRIBUTE_FanTwoCurrentValue); }}
    public UInt32 FanTwoLowerCritical { get { return GetAttributeUInt(ATTRIBUTE_FanTwoLowerCrit); }}
    public UInt32 FanTwoLowerNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanTwoLowerNonCrit); }}
    public UInt32 FanTwoNormalMax { get { return GetAttributeUInt(ATTRIBUTE_FanTwoNormalMax); }}
    public UInt32 FanTwoNormalMin { get { return GetAttributeUInt(ATTRIBUTE_FanTwoNormalMin); }}
    public Boolean FanTwoPresent { get { return GetAttributeBool(ATTRIBUTE_FanTwoPresent, 1, 0, false); }}
    public UInt32 FanTwoUpperCritical { get { return GetAttributeUInt(ATTRIBUTE_FanTwoUpperCrit); }}
    public UInt32 FanTwoUpperNonCritical { get { return GetAttributeUInt(ATTRIBUTE_FanTwoUpperNonCrit); }}
  }
}

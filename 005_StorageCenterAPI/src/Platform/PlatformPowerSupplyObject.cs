/*
 * Gives typed, read-only access to the records a StorageCenter returns for object type "eCos",
 * subtype "PlatformPowerSupplySensors". Get fetches one record, keyed by PowerSupplyIndex, and
 * GetBulk builds one instance per XML node list from GetBulkInternal. Properties read attributes
 * by the ATTRIBUTE_ name strings. Each record covers three supply slots, One through Three, each
 * with a name string and four flags, plus controller, count and index values.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Platform 
{
  public class PlatformPowerSupplyObject : GalnorenObject
  {
    #region static

    /// <summary>
    /// The type and subtype pair picks which records Get and GetBulk address; the overrides below
    /// return the same values to the base class.
    /// </summary>
    protected static readonly String OBJECT_TYPE = "eCos";
    protected static readonly String OBJECT_SUBTYPE = "PlatformPowerSupplySensors";
    /// <summary>
    /// The XML key reuses the subtype string, so the two cannot differ.
    /// </summary>
    protected static readonly String OBJECT_XML_KEY = PlatformPowerSupplyObject.OBJECT_SUBTYPE;

    /// <summary>
    /// The attribute name strings sent and read; the PredFail strings back properties named
    /// PredictFailure, so a rename must change the string value, not the property.
    /// </summary>
    public static readonly String ATTRIBUTE_PowerSupplyControllerID = "PowerSupplyControllerID";
    public static readonly String ATTRIBUTE_PowerSupplyCount = "PowerSupplyCount";
    public static readonly String ATTRIBUTE_PowerSupplyIndex = "PowerSupplyIndex";
    public static readonly String ATTRIBUTE_PowerSupplyOne = "PowerSupplyOne";
    public static readonly String ATTRIBUTE_PowerSupplyOneACLost = "PowerSupplyOneACLost";
    public static readonly String ATTRIBUTE_PowerSupplyOneFailure = "PowerSupplyOneFailure";
    public static readonly String ATTRIBUTE_PowerSupplyOnePredFail = "PowerSupplyOnePredFail";
    public static readonly String ATTRIBUTE_PowerSupplyOnePresent = "PowerSupplyOnePresent";
    public static readonly String ATTRIBUTE_PowerSupplyThree = "PowerSupplyThree";
    public static readonly String ATTRIBUTE_PowerSupplyThreeACLost = "PowerSupplyThreeACLost";
    public static readonly String ATTRIBUTE_PowerSupplyThreeFailure = "PowerSupplyThreeFailure";
    public static readonly String ATTRIBUTE_PowerSupplyThreePredFail = "PowerSupplyThreePredFail";
    public static readonly String ATTRIBUTE_PowerSupplyThreePresent = "PowerSupplyThreePresent";
    public static readonly String ATTRIBUTE_PowerSupplyTwo = "PowerSupplyTwo";
    public static readonly String ATTRIBUTE_PowerSupplyTwoACLost = "PowerSupplyTwoACLost";
    public static readonly String ATTRIBUTE_PowerSupplyTwoFailure = "PowerSupplyTwoFailure";
    public static readonly String ATTRIBUTE_PowerSupplyTwoPredFail = "PowerSupplyTwoPredFail";
    public static readonly String ATTRIBUTE_PowerSupplyTwoPresent = "PowerSupplyTwoPresent";

    #endregion

    protected override String GetObjectType()
    {
      return OBJECT_TYPE;
    }

    protected override String GetObjectSubtype()
    {
      return OBJECT_SUBTYPE;
    }

    protected override List<String> GetKeyAttributes()
    {
      // Returns a new one-element list on each call; it must name the same attribute Get uses for
      // its lookup key.
      return new List<String>(1){PlatformPowerSupplyObject.ATTRIBUTE_PowerSupplyIndex};
    }

    /// <summary>
    /// Private, so instances exist only as results of Get or GetBulk.
    /// </summary>
    private PlatformPowerSupplyObject(XmlNodeList iNodes) : base(iNodes) {}

    /// <summary>
    /// Looks up the record whose PowerSupplyIndex equals iSupplyIndex; an empty params list arrives
    /// as an empty array.
    /// </summary>
    public static PlatformPowerSupplyObject Get(StorageCenter iSystemCom, UInt32 iSupplyIndex, 
      params String[] attributes)
    {
      Dictionary<String, String> namedKey = new Dictionary<String, String>(1);
      // The index is sent as a decimal string, for example 2 becomes "2".
      namedKey.Add(PlatformPowerSupplyObject.ATTRIBUTE_PowerSupplyIndex, Convert.ToString(iSupplyIndex));
      return GetInternal<PlatformPowerSupplyObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY,
        namedKey, attributes);
    }

    /// <summary>
    /// Core bulk query that the other overloads call; it returns an empty list, not null, when
    /// GetBulkInternal yields no node lists.
    /// </summary>
    public static List<PlatformPowerSupplyObject> GetBulk(StorageCenter iSystemCom, 
      String[] iAttributes, Dictionary<String, String> iFilter, Boolean iDoAsync)
    {
      List<PlatformPowerSupplyObject> resultObjs = new List<PlatformPowerSupplyObject>();
      foreach (XmlNodeList list in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
        OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
      {
        resultObjs.Add(new PlatformPowerSupplyObject(list));
      }
      return resultObjs;
    }

    /// <summary>
    /// Omitted attributes and filter are passed as null, and the other overloads pass iDoAsync
    /// false.
    /// </summary>
    public static List<PlatformPowerSupplyObject> GetBulk(StorageCenter iSystemCom, Boolean iDoAsync)
    {
      return GetBulk(iSystemCom, null, null, iDoAsync);
    }

    public static List<PlatformPowerSupplyObject> GetBulk(StorageCenter iSystemCom, 
      Dictionary<String, String> iFilter)
    {
      return GetBulk(iSystemCom, null, iFilter, false);
    }

    public static List<PlatformPowerSupplyObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
    {
      return GetBulk(iSystemCom, iAttributes, null, false);
    }

    public static List<PlatformPowerSupplyObject> GetBulk(StorageCenter iSystemCom)
    {
      return GetBulk(iSystemCom, null, null, false);
    }

    /// <summary>
    /// Every getter reads from the base object on each access; nothing is cached here.
    /// </summary>
    public UInt32 PowerSupplyControllerID { get { return GetAttributeUInt(ATTRIBUTE_PowerSupplyControllerID); }}
    public UInt32 PowerSupplyCount { get { return GetAttributeUInt(ATTRIBUTE_PowerSupplyCount); }}
    public UInt32 PowerSupplyIndex { get { return GetAttributeUInt(ATTRIBUTE_PowerSupplyIndex); }}
    public String PowerSupplyOne { get { return GetAttributeString(ATTRIBUTE_PowerSupplyOne); }}
    /// <summary>
    /// All of the flags in this class use GetAttributeBool with the arguments 1, 0, false; keep
    /// these the same for any new flag.
    /// </summary>
    public Boolean PowerSupplyOneACLost { get { return GetAttributeBool(ATTRIBUTE_PowerSupplyOneACLost, 1, 0, false); }}
    public Boolean PowerSupplyOneFailure { get { return GetAttributeBool(ATTRIBUTE_PowerSupplyOneFailure, 1, 0, false); }}
    /// <summary>
    /// Reads the "PredFail" attribute, even though the property is named PredictFailure.
    /// </summary>
    public Boolean PowerSupplyOnePredictFailure
    {
      get { return GetAttributeBool(ATTRIBUTE_PowerSupplyOnePredFail, 1, 0, false); }
    }
    public Boolean PowerSupplyOnePresent { get { return GetAttributeBool(ATTRIBUTE_PowerSupplyOnePresent, 1, 0, false); }}
    public String PowerSupplyThree { get { return GetAttributeString(ATTRIBUTE_PowerSupplyThree); }}
    public Boolean PowerSupplyThreeACLost { get { return GetAttributeBool(ATTRIBUTE_PowerSupplyThreeACLost, 1, 0, false); }}
    public Boolean PowerSupplyThreeFailure { get { return GetAttributeBool(ATTRIBUTE_PowerSupplyThreeFailure, 1, 0, false); }}
    public Boolean PowerSupplyThreePredictFailure
    {
      get { return GetAttributeBool(ATTRIBUTE_PowerSupplyThreePredFail, 1, 0, false); }
    }
    public Boolean PowerSupplyThreePresent { get { return GetAttributeBool(ATTRIBUTE_PowerSupplyThreePresent, 1, 0, false); }}
    public String PowerSupplyTwo { get { return GetAttributeString(ATTRIBUTE_PowerSupplyTwo); }}
    public Boolean PowerSupplyTwoACLost { get { return GetAttributeBool(ATTRIBUTE_PowerSupplyTwoACLost, 1, 0, false); }}
    public Boolean PowerSupplyTwoFailure { get { return GetAttributeBool(ATTRIBUTE_PowerSupplyTwoFailure, 1, 0, false); }}
    public Boolean PowerSupplyTwoPredictFailure
    {
      get { return GetAttributeBool(ATTRIBUTE_PowerSupplyTwoPredFail, 1, 0, false); }
    }
    public Boolean PowerSupplyTwoPresent { get { return GetAttributeBool(ATTRIBUTE_PowerSupplyTwoPresent, 1, 0, false); }}
  }
}

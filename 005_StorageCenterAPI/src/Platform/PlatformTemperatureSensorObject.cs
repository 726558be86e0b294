using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Platform
{
  /// <summary>
  /// Wraps around the PlatformTemperatureSensor objects from the API.
  /// </summary>
  public class PlatformTemperatureSensorObject : GalnorenObject
  {
    /// <summary>
    /// Same type as the processor sensors, and only the subtype separates the two record kinds. The
    /// XML key reuses the subtype.
    /// </summary>
    protected static readonly string OBJECT_TYPE = "eCos";
    protected static readonly string OBJECT_SUBTYPE = "PlatformTemperatureSensors";
    protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

    #region ATTRIBUTES
    /// <summary>
    /// Each sensor (CPU one, CPU two, base board) has a text field plus a current value and six
    /// limits. Add or rename these as a full set.
    /// </summary>
    public static readonly string ATTRIBUTE_CPUOneTemp = "CPUOneTemp";
    public static readonly string ATTRIBUTE_CPUOneTempCurrentValue = "CPUOneTempCurrentValue";
    public static readonly string ATTRIBUTE_CPUOneTempLowerCrit = "CPUOneTempLowerCrit";
    public static readonly string ATTRIBUTE_CPUOneTempLowerNonCrit = "CPUOneTempLowerNonCrit";
    public static readonly string ATTRIBUTE_CPUOneTempNormalMax = "CPUOneTempNormalMax";
    public static readonly string ATTRIBUTE_CPUOneTempNormalMin = "CPUOneTempNormalMin";
    public static readonly string ATTRIBUTE_CPUOneTempUpperCrit = "CPUOneTempUpperCrit";
    public static readonly string ATTRIBUTE_CPUOneTempUpperNonCrit = "CPUOneTempUpperNonCrit";
    public static readonly string ATTRIBUTE_CPUTwoTemp = "CPUTwoTemp";
    public static readonly string ATTRIBUTE_CPUTwoTempCurrentValue = "CPUTwoTempCurrentValue";
    public static readonly string ATTRIBUTE_CPUTwoTempLowerCrit = "CPUTwoTempLowerCrit";
    public static readonly string ATTRIBUTE_CPUTwoTempLowerNonCrit = "CPUTwoTempLowerNonCrit";
    public static readonly string ATTRIBUTE_CPUTwoTempNormalMax = "CPUTwoTempNormalMax";
    public static readonly string ATTRIBUTE_CPUTwoTempNormalMin = "CPUTwoTempNormalMin";
    public static readonly string ATTRIBUTE_CPUTwoTempUpperCrit = "CPUTwoTempUpperCrit";
    public static readonly string ATTRIBUTE_CPUTwoTempUpperNonCrit = "CPUTwoTempUpperNonCrit";
    public static readonly string ATTRIBUTE_TemperatureControllerID = "TemperatureControllerID";
    public static readonly string ATTRIBUTE_TemperatureIndex = "TemperatureIndex";
    /// <summary>
    /// These attribute strings start with a lowercase "baseBoard", while the properties are
    /// capitalized. The strings must match the record's field names exactly.
    /// </summary>
    public static readonly string ATTRIBUTE_baseBoardTemp = "baseBoardTemp";
    public static readonly string ATTRIBUTE_baseBoardTempCurrentValue = "baseBoardTempCurrentValue";
    public static readonly string ATTRIBUTE_baseBoardTempLowerCrit = "baseBoardTempLowerCrit";
    public static readonly string ATTRIBUTE_baseBoardTempLowerNonCrit = "baseBoardTempLowerNonCrit";
    public static readonly string ATTRIBUTE_baseBoardTempNormalMax = "baseBoardTempNormalMax";
    public static readonly string ATTRIBUTE_baseBoardTempNormalMin = "baseBoardTempNormalMin";
    public static readonly string ATTRIBUTE_baseBoardTempUpperCrit = "baseBoardTempUpperCrit";
    public static readonly string ATTRIBUTE_baseBoardTempUpperNonCrit = "baseBoardTempUpperNonCrit";
    #endregion

    #region ABSTRACT OVERRIDES
    protected override string GetObjectType()
    {
      return PlatformTemperatureSensorObject.OBJECT_TYPE;
    }

    protected override string GetObjectSubtype()
    {
      return PlatformTemperatureSensorObject.OBJECT_SUBTYPE;
    }

    protected override List<string> GetKeyAttributes()
    {
      // TemperatureIndex is the key attribute and the Get filter field. Keep the two the same.
      return new List<string>(1) { PlatformTemperatureSensorObject.ATTRIBUTE_TemperatureIndex };
    }
    #endregion

    // Private constructor
    private PlatformTemperatureSensorObject(System.Xml.XmlNodeList iNodes) :
      base(iNodes)
    {

    }

    #region GET
    /// <summary>
    /// Gets a PlatformTemperatureSensor object for the specified TemperatureIndex.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="iTemperatureIndex">The TemperatureIndex of the struct</param>
    /// <param name="attributes">You can specify zero or more of the ATTRIBUTE constants defined for each entry in the path Classes --> PlatformTemperatureSensor.  An empty string[] is valid when "Id" is all, defaults should load.  Note that "Instance" will be ignored!</param>
    /// <returns>The new PlatformTemperatureSensor object or null if it was not found.</returns>
    public static PlatformTemperatureSensorObject Get(StorageCenter iSystemCom, uint iTemperatureIndex, params string[] attributes)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>(1);
      // The index is sent as decimal text, so 3 becomes "3", and matched by '='.
      filter.Add(ATTRIBUTE_TemperatureIndex, Convert.ToString(iTemperatureIndex));

      // Returns null when no sensor record matches the index.
      return GalnorenObject.GetInternal<PlatformTemperatureSensorObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY
        , filter, attributes);
    }
    #endregion

    #region GETBULK
    /// <summary>
    /// Shared function for building a list of PlatformTemperatureSensorObject objects
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="iAttributes">The list of attributes to use on each object</param>
    /// <param name="iFilter">The filter to use to filter the objects.  Filter properties are inclusive to the total filter, and are applied as an '=' comparison.</param>
    /// <param name="iDoAsync">True to use the async queue.</param>
    /// <returns>A new list of PlatformTemperatureSensorObject objects</returns>
    public static List<PlatformTemperatureSensorObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
    {
      // An empty list comes back when nothing matches, never null.
      List<PlatformTemperatureSensorObject> retv = new List<PlatformTemperatureSensorObject>();

      List<XmlNodeList> data = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
      // Each returned node list becomes one sensor object, in the order returned.
      foreach (System.Xml.XmlNodeList list in data)
      {
        retv.Add(new PlatformTemperatureSensorObject(list));
      }

      return retv;
    }

    /// <summary>
    /// Gets a list of PlatformTemperatureSensorObject objects using default attributes and empty filter.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="iDoAsync">True to use the async queue.</param>
    /// <returns>The new list of PlatformTemperatureSensorObject objects</returns>
    public static List<PlatformTemperatureSensorObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
    {
      // null attributes and a null filter request default fields across all sensor records.
      return GetBulk(iSystemCom, null, null, iDoAsync);
    }

    /// <summary>
    /// Gets a list of PlatformTemperatureSensorObject objects using default attributes.
    /// </summary>    
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="iFilter">The filter to use to filter the objects.  Filter properties are inclusive to the total filter, and are applied as an '=' comparison.</param>
    /// <returns>The new list of PlatformTemperatureSensorObject objects</returns>
    public static List<PlatformTemperatureSensorObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
    {
      return GetBulk(iSystemCom, null, iFilter, false);
    }

    /// <summary>
    /// Gets a list of PlatformTemperatureSensorObject objects using an empty filter.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>   
    /// <param name="iAttributes">The list of attributes to use on each object.  Pass null to get defaults.</param>
    /// <returns>The new list of PlatformTemperatureSensorObject objects</returns>
    public static List<PlatformTemperatureSensorObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
    {
      return GetBulk(iSystemCom, iAttributes, null, false);
    }

    /// <summary>
    /// Gets a list of PlatformTemperatureSensorObject objects using an empty filter and default attributes.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <returns>The new list of PlatformTemperatureSensorObject objects</returns>
    public static List<PlatformTemperatureSensorObject> GetBulk(StorageCenter iSystemCom)
    {
      return GetBulk(iSystemCom, null, null, false);
    }
    #endregion

    #region PROPERTIES
    public uint TemperatureControllerID
    {
      get
      {
        // The controller owning this sensor. It is not part of the key, so filter on it to
        // restrict results to one controller.
        return GetAttributeUInt(ATTRIBUTE_TemperatureControllerID);
      }
    }

    public uint TemperatureIndex
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_TemperatureIndex);
      }
    }

    public string BaseBoardTemp
    {
      get
      {
        // Raw text for the sensor. The numeric reading and limits come from the separate uint
        // fields below.
        return GetAttributeString(ATTRIBUTE_baseBoardTemp);
      }
    }

    public uint BaseBoardTempCurrentValue
    {
      get
      {
        // The reading is read as an unsigned integer, so the getter cannot yield a negative or
        // fractional value.
        return GetAttributeUInt(ATTRIBUTE_baseBoardTempCurrentValue);
      }
    }

    public uint BaseBoardTempLowerCritical
    {
      get
      {
        // The property names spell out "Critical" and "NonCritical", while the attributes use
        // "Crit" and "NonCrit". Map by the constant, not by the name.
        return GetAttributeUInt(ATTRIBUTE_baseBoardTempLowerCrit);
      }
    }

    public uint BaseBoardTempLowerNonCritical
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_baseBoardTempLowerNonCrit);
      }
    }

    public uint BaseBoardTempNormalMax
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_baseBoardTempNormalMax);
      }
    }

    public uint BaseBoardTempNormalMin
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_baseBoardTempNormalMin);
      }
    }

    public uint BaseBoardTempUpperCritical
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_baseBoardTempUpperCrit);
      }
    }

    public uint BaseBoardTempUpperNonCritical
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_baseBoardTempUpperNonCrit);
      }
    }

    public string CPUOneTemp
    {
      get
      {
        return GetAttributeString(ATTRIBUTE_CPUOneTemp);
      }
    }

    public uint CPUOneTempCurrentValue
    {
      get
      {
        // The CPU one fields follow the same pattern as the base board: one current value and six
        // limits, all read as uint.
        return GetAttributeUInt(ATTRIBUTE_CPUOneTempCurrentValue);
      }
    }

    public uint CPUOneTempLowerCritical
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUOneTempLowerCrit);
      }
    }

    public uint CPUOneTempLowerNonCritical
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUOneTempLowerNonCrit);
      }
    }

    public uint CPUOneTempNormalMax
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUOneTempNormalMax);
      }
    }

    public uint CPUOneTempNormalMin
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUOneTempNormalMin);
      }
    }

    public uint CPUOneTempUpperCritical
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUOneTempUpperCrit);
      }
    }

    public uint CPUOneTempUpperNonCritical
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUOneTempUpperNonCrit);
      }
    }

    public string CPUTwoTemp
    {
      get
      {
        return GetAttributeString(ATTRIBUTE_CPUTwoTemp);
      }
    }

    public uint CPUTwoTempCurrentValue
    {
      get
      {
        // The CPU two fields mirror CPU one. Keep the two sets in step when adding a limit.
        return GetAttributeUInt(ATTRIBUTE_CPUTwoTempCurrentValue);
      }
    }

    public uint CPUTwoTempLowerCritical
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUTwoTempLowerCrit);
      }
    }

    public uint CPUTwoTempLowerNonCritical
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUTwoTempLowerNonCrit);
      }
    }

    public uint CPUTwoTempNormalMax
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUTwoTempNormalMax);
      }
    }

    public uint CPUTwoTempNormalMin
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUTwoTempNormalMin);
      }
    }

    public uint CPUTwoTempUpperCritical
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUTwoTempUpperCrit);
      }
    }

    public uint CPUTwoTempUpperNonCritical
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUTwoTempUpperNonCrit);
      }
    }
    #endregion
  }
}

using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Platform
{
  /// <summary>
  /// Wraps around the PlatformProcessorSensor objects from the API.
  /// </summary>
  public class PlatformProcessorSensorObject : GalnorenObject
  {
    /// <summary>
    /// The object type and subtype together select which API records this class reads. The
    /// processor and temperature classes share this type and differ only by subtype.
    /// </summary>
    protected static readonly string OBJECT_TYPE = "eCos";
    protected static readonly string OBJECT_SUBTYPE = "PlatformProcessorSensors";
    /// <summary>
    /// Bulk results are looked up under this XML key. Here it equals the subtype.
    /// PlatformTargetObject uses a key that differs from its subtype, so the two values must not be
    /// assumed equal.
    /// </summary>
    protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

    #region ATTRIBUTES
    /// <summary>
    /// Each ATTRIBUTE name is sent as a requested field and read back by the same string. Renaming
    /// one breaks both the request and the property that reads it.
    /// </summary>
    public static readonly string ATTRIBUTE_ProcessorControllerID = "ProcessorControllerID";
    public static readonly string ATTRIBUTE_ProcessorIndex = "ProcessorIndex";
    public static readonly string ATTRIBUTE_ProcessorOne = "ProcessorOne";
    public static readonly string ATTRIBUTE_ProcessorOneDisabled = "ProcessorOneDisabled";
    public static readonly string ATTRIBUTE_ProcessorOneFRB1 = "ProcessorOneFRB1";
    public static readonly string ATTRIBUTE_ProcessorOneFRB2 = "ProcessorOneFRB2";
    public static readonly string ATTRIBUTE_ProcessorOneFRB3 = "ProcessorOneFRB3";
    public static readonly string ATTRIBUTE_ProcessorOneIERR = "ProcessorOneIERR";
    public static readonly string ATTRIBUTE_ProcessorOnePresent = "ProcessorOnePresent";
    public static readonly string ATTRIBUTE_ProcessorOneTermPresent = "ProcessorOneTermPresent";
    public static readonly string ATTRIBUTE_ProcessorOneThermalTrip = "ProcessorOneThermalTrip";
    /// <summary>
    /// The ProcessorTwo names mirror the ProcessorOne names one for one. A field added for one
    /// processor needs its twin here and a matching property below.
    /// </summary>
    public static readonly string ATTRIBUTE_ProcessorTwo = "ProcessorTwo";
    public static readonly string ATTRIBUTE_ProcessorTwoDisabled = "ProcessorTwoDisabled";
    public static readonly string ATTRIBUTE_ProcessorTwoFRB1 = "ProcessorTwoFRB1";
    public static readonly string ATTRIBUTE_ProcessorTwoFRB2 = "ProcessorTwoFRB2";
    public static readonly string ATTRIBUTE_ProcessorTwoFRB3 = "ProcessorTwoFRB3";
    public static readonly string ATTRIBUTE_ProcessorTwoIERR = "ProcessorTwoIERR";
    public static readonly string ATTRIBUTE_ProcessorTwoPresent = "ProcessorTwoPresent";
    public static readonly string ATTRIBUTE_ProcessorTwoTermPresent = "ProcessorTwoTermPresent";
    public static readonly string ATTRIBUTE_ProcessorTwoThermalTrip = "ProcessorTwoThermalTrip";
    #endregion

    #region ABSTRACT OVERRIDES
    protected override string GetObjectType()
    {
      return PlatformProcessorSensorObject.OBJECT_TYPE;
    }

    protected override string GetObjectSubtype()
    {
      return PlatformProcessorSensorObject.OBJECT_SUBTYPE;
    }

    /// <summary>
    /// ProcessorIndex is the only key attribute. It is also the field that Get filters on, so the
    /// two must stay the same name.
    /// </summary>
    protected override List<string> GetKeyAttributes()
    {
      return new List<string>(1) { PlatformProcessorSensorObject.ATTRIBUTE_ProcessorIndex };
    }
    #endregion

    // Private constructor
    private PlatformProcessorSensorObject(System.Xml.XmlNodeList iNodes) :
      base(iNodes)
    {

    }

    #region GET
    /// <summary>
    /// Gets a PlatformProcessorSensor object for the specified ProcessorIndex.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="iProcessorIndex">The ProcessorIndex of the struct</param>
    /// <param name="attributes">You can specify zero or more of the ATTRIBUTE constants defined for each entry in the path Classes --> PlatformProcessorSensor.  An empty string[] is valid when "Id" is all, defaults should load.  Note that "Instance" will be ignored!</param>
    /// <returns>The new PlatformProcessorSensor object or null if it was not found.</returns>
    public static PlatformProcessorSensorObject Get(StorageCenter iSystemCom, uint iProcessorIndex, params string[] attributes)
    {
      // A single-entry filter. The index is matched by '=' against the record's ProcessorIndex.
      Dictionary<string, string> filter = new Dictionary<string, string>(1);
      // The index is sent as its decimal text, so 7 becomes "7". Convert.ToString of a uint never
      // yields a sign or a fraction.
      filter.Add(ATTRIBUTE_ProcessorIndex, Convert.ToString(iProcessorIndex));

      // Returns null when no record matches the index. Callers must check for null before reading
      // properties.
      return GalnorenObject.GetInternal<PlatformProcessorSensorObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY
        , filter, attributes);
    }
    #endregion

    #region GETBULK
    /// <summary>
    /// Shared function for building a list of PlatformProcessorSensorObject objects
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="iAttributes">The list of attributes to use on each object</param>
    /// <param name="iFilter">The filter to use to filter the objects.  Filter properties are inclusive to the total filter, and are applied as an '=' comparison.</param>
    /// <param name="iDoAsync">True to use the async queue.</param>
    /// <returns>A new list of PlatformProcessorSensorObject objects</returns>
    public static List<PlatformProcessorSensorObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
    {
      // An empty list is returned as is when no records come back, so callers always get a list
      // and never null from this method.
      List<PlatformProcessorSensorObject> retv = new List<PlatformProcessorSensorObject>();

      List<XmlNodeList> data = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
      // Each XmlNodeList holds one record's nodes and becomes exactly one object. Order follows
      // the order in the returned data.
      foreach (System.Xml.XmlNodeList list in data)
      {
        retv.Add(new PlatformProcessorSensorObject(list));
      }

      return retv;
    }

    /// <summary>
    /// Gets a list of PlatformProcessorSensorObject objects using default attributes and empty filter.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="iDoAsync">True to use the async queue.</param>
    /// <returns>The new list of PlatformProcessorSensorObject objects</returns>
    public static List<PlatformProcessorSensorObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
    {
      // Passing null attributes and a null filter asks for default fields across all records. The
      // other overloads below differ only in which of these they fill in.
      return GetBulk(iSystemCom, null, null, iDoAsync);
    }

    /// <summary>
    /// Gets a list of PlatformProcessorSensorObject objects using default attributes.
    /// </summary>    
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="iFilter">The filter to use to filter the objects.  Filter properties are inclusive to the total filter, and are applied as an '=' comparison.</param>
    /// <returns>The new list of PlatformProcessorSensorObject objects</returns>
    public static List<PlatformProcessorSensorObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
    {
      // Uses the synchronous path. Only the overload taking iDoAsync can use the async queue.
      return GetBulk(iSystemCom, null, iFilter, false);
    }

    /// <summary>
    /// Gets a list of PlatformProcessorSensorObject objects using an empty filter.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>   
    /// <param name="iAttributes">The list of attributes to use on each object.  Pass null to get defaults.</param>
    /// <returns>The new list of PlatformProcessorSensorObject objects</returns>
    public static List<PlatformProcessorSensorObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
    {
      return GetBulk(iSystemCom, iAttributes, null, false);
    }

    /// <summary>
    /// Gets a list of PlatformProcessorSensorObject objects using an empty filter and default attributes.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <returns>The new list of PlatformProcessorSensorObject objects</returns>
    public static List<PlatformProcessorSensorObject> GetBulk(StorageCenter iSystemCom)
    {
      return GetBulk(iSystemCom, null, null, false);
    }
    #endregion

    #region PROPERTIES
    public uint ProcessorControllerID
    {
      get
      {
        // The controller this processor record belongs to. It is not part of the key, so filter on
        // it explicitly to restrict results to one controller.
        return GetAttributeUInt(ATTRIBUTE_ProcessorControllerID);
      }
    }

    public uint ProcessorIndex
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_ProcessorIndex);
      }
    }

    public string ProcessorOne
    {
      get
      {
        // Kept as raw text from the record. The boolean flags below are read separately rather
        // than parsed from this string.
        return GetAttributeString(ATTRIBUTE_ProcessorOne);
      }
    }

    public bool ProcessorOneDisabled
    {
      get
      {
        // Every flag passes the same 1, 0 and false arguments to GetAttributeBool. Keep new flags
        // consistent so that all of them read the same way.
        return GetAttributeBool(ATTRIBUTE_ProcessorOneDisabled, 1, 0, false);
      }
    }

    public bool ProcessorOneFRB1
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorOneFRB1, 1, 0, false);
      }
    }

    public bool ProcessorOneFRB2
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorOneFRB2, 1, 0, false);
      }
    }

    public bool ProcessorOneFRB3
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorOneFRB3, 1, 0, false);
      }
    }

    public bool ProcessorOneIERR
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorOneIERR, 1, 0, false);
      }
    }

    public bool ProcessorOnePresent
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorOnePresent, 1, 0, false);
      }
    }

    public bool ProcessorOneTermPresent
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorOneTermPresent, 1, 0, false);
      }
    }

    public bool ProcessorOneThermalTrip
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorOneThermalTrip, 1, 0, false);
      }
    }

    public string ProcessorTwo
    {
      get
      {
        return GetAttributeString(ATTRIBUTE_ProcessorTwo);
      }
    }

    public bool ProcessorTwoDisabled
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorTwoDisabled, 1, 0, false);
      }
    }

    public bool ProcessorTwoFRB1
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorTwoFRB1, 1, 0, false);
      }
    }

    public bool ProcessorTwoFRB2
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorTwoFRB2, 1, 0, false);
      }
    }

    public bool ProcessorTwoFRB3
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorTwoFRB3, 1, 0, false);
      }
    }

    public bool ProcessorTwoIERR
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorTwoIERR, 1, 0, false);
      }
    }

    public bool ProcessorTwoPresent
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorTwoPresent, 1, 0, false);
      }
    }

    public bool ProcessorTwoTermPresent
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorTwoTermPresent, 1, 0, false);
      }
    }

    public bool ProcessorTwoThermalTrip
    {
      get
      {
        return GetAttributeBool(ATTRIBUTE_ProcessorTwoThermalTrip, 1, 0, false);
      }
    }
    #endregion
  }
}

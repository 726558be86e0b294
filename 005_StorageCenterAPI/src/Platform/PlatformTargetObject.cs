using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Platform
{
  /// <summary>
  /// Wraps around the PlatformTarget objects from the API.
  /// </summary>
  public class PlatformTargetObject : GalnorenObject
  {
    /// <summary>
    /// Unlike the sensor classes, this type and subtype differ from the XML key below. All three
    /// are needed for bulk reads to locate records.
    /// </summary>
    protected static readonly string OBJECT_TYPE = "SYSMON";
    protected static readonly string OBJECT_SUBTYPE = "SYSMON_TARGET";
    /// <summary>
    /// This key must match the element name in the returned XML, not the subtype.
    /// </summary>
    protected static readonly string OBJECT_XML_KEY = "PlatformTarget";

    #region ATTRIBUTES
    public static readonly string ATTRIBUTE_BIOSMajor = "BIOSMajor";
    public static readonly string ATTRIBUTE_BIOSMinor = "BIOSMinor";
    public static readonly string ATTRIBUTE_BIOSRelease = "BIOSRelease";
    public static readonly string ATTRIBUTE_BIOSVendor = "BIOSVendor";
    public static readonly string ATTRIBUTE_BIOSVersion = "BIOSVersion";
    public static readonly string ATTRIBUTE_CPUIdle = "CPUIdle";
    public static readonly string ATTRIBUTE_HEAP1Free = "HEAP1Free";
    public static readonly string ATTRIBUTE_HEAP1Size = "HEAP1Size";
    public static readonly string ATTRIBUTE_HEAP2Free = "HEAP2Free";
    public static readonly string ATTRIBUTE_HEAP2Size = "HEAP2Size";
    public static readonly string ATTRIBUTE_Manufacturer = "Manufacturer";
    public static readonly string ATTRIBUTE_Name = "Name";
    public static readonly string ATTRIBUTE_Product = "Product";
    public static readonly string ATTRIBUTE_PhysicalMemory = "PhysicalMemory";
    public static readonly string ATTRIBUTE_SYSTarget = "SYSTarget";
    public static readonly string ATTRIBUTE_SerialNumber = "SerialNumber";
    public static readonly string ATTRIBUTE_Type = "Type";
    public static readonly string ATTRIBUTE_Version = "Version";
    #endregion

    #region ABSTRACT OVERRIDES
    protected override string GetObjectType()
    {
      return PlatformTargetObject.OBJECT_TYPE;
    }

    protected override string GetObjectSubtype()
    {
      return PlatformTargetObject.OBJECT_SUBTYPE;
    }

    protected override List<string> GetKeyAttributes()
    {
      // SYSTarget is the key attribute, and Get filters on it by targetIndex. The SystemTarget
      // property reads the same attribute under a different name.
      return new List<string>(1) { PlatformTargetObject.ATTRIBUTE_SYSTarget };
    }
    #endregion

    // Private constructor
    private PlatformTargetObject(System.Xml.XmlNodeList iNodes) :
      base(iNodes)
    {

    }

    #region GET
    /// <summary>
    /// Gets a PlatformTarget object for the specified targetIndex.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="targetIndex">The SYSTarget of the struct</param>
    /// <param name="attributes">You can specify zero or more of the ATTRIBUTE constants defined for each entry in the path Classes --> PlatformTarget.  An empty string[] is valid when "Id" is all, defaults should load.  Note that "Instance" will be ignored!</param>
    /// <returns>The new PlatformTarget object or null if it was not found.</returns>
    public static PlatformTargetObject Get(StorageCenter iSystemCom, uint targetIndex, params string[] attributes)
    {
      Dictionary<string, string> filter = new Dictionary<string, string>(1);
      // The target index is sent as decimal text, so 2 becomes "2", and matched by '='.
      filter.Add(ATTRIBUTE_SYSTarget, Convert.ToString(targetIndex));

      // Returns null when no target matches the index.
      return GalnorenObject.GetInternal<PlatformTargetObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY
        , filter, attributes);
    }
    #endregion

    #region GETBULK
    /// <summary>
    /// Shared function for building a list of PlatformTargetObject objects
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="iAttributes">The list of attributes to use on each object</param>
    /// <param name="iFilter">The filter to use to filter the objects.  Filter properties are inclusive to the total filter, and are applied as an '=' comparison.</param>
    /// <param name="iDoAsync">True to use the async queue.</param>
    /// <returns>A new list of PlatformTargetObject objects</returns>
    public static List<PlatformTargetObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
    {
      List<PlatformTargetObject> retv = new List<PlatformTargetObject>();

      // Each returned node list is wrapped as one target object. Empty data gives an empty list.
      List<XmlNodeList> data = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
      foreach (System.Xml.XmlNodeList list in data)
      {
        retv.Add(new PlatformTargetObject(list));
      }

      return retv;
    }

    /// <summary>
    /// Gets a list of PlatformTargetObject objects using default attributes and empty filter.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="iDoAsync">True to use the async queue.</param>
    /// <returns>The new list of PlatformTargetObject objects</returns>
    public static List<PlatformTargetObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
    {
      // null attributes and a null filter ask for default fields across all targets.
      return GetBulk(iSystemCom, null, null, iDoAsync);
    }

    /// <summary>
    /// Gets a list of PlatformTargetObject objects using default attributes.
    /// </summary>    
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <param name="iFilter">The filter to use to filter the objects.  Filter properties are inclusive to the total filter, and are applied as an '=' comparison.</param>
    /// <returns>The new list of PlatformTargetObject objects</returns>
    public static List<PlatformTargetObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
    {
      return GetBulk(iSystemCom, null, iFilter, false);
    }

    /// <summary>
    /// Gets a list of PlatformTargetObject objects using an empty filter.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>   
    /// <param name="iAttributes">The list of attributes to use on each object.  Pass null to get defaults.</param>
    /// <returns>The new list of PlatformTargetObject objects</returns>
    public static List<PlatformTargetObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
    {
      return GetBulk(iSystemCom, iAttributes, null, false);
    }

    /// <summary>
    /// Gets a list of PlatformTargetObject objects using an empty filter and default attributes.
    /// </summary>
    /// <param name="iSystemCom">StorageCenter object</param>
    /// <returns>The new list of PlatformTargetObject objects</returns>
    public static List<PlatformTargetObject> GetBulk(StorageCenter iSystemCom)
    {
      return GetBulk(iSystemCom, null, null, false);
    }
    #endregion

    #region PROPERTIES
    public uint SystemTarget
    {
      get
      {
        // The property name differs from the attribute name SYSTarget. Search by the attribute
        // constant when tracing where it is used.
        return GetAttributeUInt(ATTRIBUTE_SYSTarget);
      }
    }

    public string BIOSVendor
    {
      get
      {
        return GetAttributeString(ATTRIBUTE_BIOSVendor);
      }
    }

    public string BIOSVersion
    {
      get
      {
        return GetAttributeString(ATTRIBUTE_BIOSVersion);
      }
    }

    public string BIOSRelease
    {
      get
      {
        return GetAttributeString(ATTRIBUTE_BIOSRelease);
      }
    }

    public uint BIOSMajor
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_BIOSMajor);
      }
    }

    public uint BIOSMinor
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_BIOSMinor);
      }
    }

    public uint CPUIdle
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_CPUIdle);
      }
    }

    /// <summary>
    /// The heap values are read as ulong while PhysicalMemory is read as uint. Keep these types
    /// when changing the getters.
    /// </summary>
    public ulong Heap1Free
    {
      get
      {
        return GetAttributeULong(ATTRIBUTE_HEAP1Free);
      }
    }

    public ulong Heap1Size
    {
      get
      {
        return GetAttributeULong(ATTRIBUTE_HEAP1Size);
      }
    }

    public ulong Heap2Free
    {
      get
      {
        return GetAttributeULong(ATTRIBUTE_HEAP2Free);
      }
    }

    public ulong Heap2Size
    {
      get
      {
        return GetAttributeULong(ATTRIBUTE_HEAP2Size);
      }
    }

    public double MemoryUsedPercent
    {
      get
      {
        // Both heaps are summed, and the sum is then widened to double for the division.
        double total = this.Heap1Size + this.Heap2Size;
        double free = this.Heap1Free + this.Heap2Free;

        // With both sizes zero, for example when heap fields were not requested, this returns 0
        // instead of dividing by zero.
        if (total == 0) return 0;

        // Example: sizes 100 + 300 with free 100 + 0 gives (400 - 100) / 400 * 100 = 75.0.
        return ((total - free) / total) * 100.0;
      }
    }

    public string Manufacturer
    {
      get
      {
        return GetAttributeString(ATTRIBUTE_Manufacturer);
      }
    }

    public string Name
    {
      get
      {
        return GetAttributeString(ATTRIBUTE_Name);
      }
    }

    public string Product
    {
      get
      {
        return GetAttributeString(ATTRIBUTE_Product);
      }
    }

    public uint PhysicalMemory
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_PhysicalMemory);
      }
    }

    public string SerialNumber
    {
      get
      {
        return GetAttributeString(ATTRIBUTE_SerialNumber);
      }
    }

    public uint Type
    {
      get
      {
        return GetAttributeUInt(ATTRIBUTE_Type);
      }
    }

    public string Version
    {
      get
      {
        return GetAttributeString(ATTRIBUTE_Version);
      }
    }
    #endregion
  }
}

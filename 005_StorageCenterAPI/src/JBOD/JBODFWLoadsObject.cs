using System;
using System.Xml;
using System.Collections.Generic;



namespace StorageCenterAPI.JBOD
{
  ///
  /// <summary>
  /// JBODFWLoadsObject handles Galnoren FWLoads from Object Type "JBOD_MANAGER", Object Subtype "FirmwareLoads".
  /// 
  /// WARNING: Please make sure that you know what you're doing before using this class to modify the actual FWLoads behavior.
  /// <seealso cref="GalnorenObject" />
  /// </summary>
  //
  public class JBODFWLoadsObject : GalnorenObject
  {
    //
    // Constant Values
    //
    protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";          // Object Type of FWLoads
    /// <summary>
    /// Subtype used to select the firmware packages known to the array.
    /// </summary>
    protected static readonly string OBJECT_SUBTYPE = "FirmwareLoads";      // Object Subtype of FWLoads
    /// <summary>
    /// The XML key reuses the subtype string, so changing OBJECT_SUBTYPE also changes the element
    /// name the parser looks for.
    /// </summary>
    protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;       // XmlKey of FWLoads

    /// <summary>
    /// Attribute names must match the server exactly; FileName and Generation have names here but
    /// no property below.
    /// </summary>
    public static readonly string ATTRIBUTE_FileName = "FileName";
    public static readonly string ATTRIBUTE_Generation = "Generation";
    public static readonly string ATTRIBUTE_Index = "Index";
    public static readonly string ATTRIBUTE_PackageName = "PackageName";
    public static readonly string ATTRIBUTE_ProductId = "ProductId";
    public static readonly string ATTRIBUTE_Type = "Type";
    public static readonly string ATTRIBUTE_VendorId = "VendorId";
    public static readonly string ATTRIBUTE_Version = "Version";

    #region JBODFWLoadsObject virtual method
    //
    // JBODFWLoadsObject Virtual Method, directory copied from GalnorenObject virtual method.
    //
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
      // A firmware load is identified only by its Index.
      List<string> keys = new List<string>(1);
      keys.Add(ATTRIBUTE_Index);

      return keys;
    }
    #endregion

    //
    // Creating a FWLoads Object will be kept private to prevent users from using them.
    // The Get method will return a populated FWLoads Object back to the caller.
    //
    private JBODFWLoadsObject(XmlNodeList iNodes) : base(iNodes) { }

    /// <summary>
    /// Get method gets the specified FWLoads information based on 
    /// StorageCenter and iIndex.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iIndex">Index number of the firmware load</param>
    /// <param name="attributes">Array of attribute values to search</param>
    /// <returns>A populated FWLoads Object</returns>
    /// <seealso cref="JBODFWLoadsObject"/>
    public static JBODFWLoadsObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
    {
      Dictionary<string, string> keyValues = new Dictionary<string, string>(1);
      // The index is sent as a decimal string, so index 7 becomes "7".
      keyValues.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

      // Returns whatever GetInternal produces for this index.
      return GetInternal<JBODFWLoadsObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyValues, attributes);
    }

    /// <summary>
    /// GetBulk method gets all FWLoads information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iAttributes">Which attributes to get</param>
    /// <param name="iFilter">Key/Value Pair to filter the type of FWLoads to search for</param>
    /// <param name="iDoAsync">boolean value indicating whether the GetBulk will run in Async or Sync mode</param>
    /// <returns>A List of populated FWLoads Objects that matches the filter</returns>
    /// <seealso cref="JBODFWLoadsObject"/>
    public static List<JBODFWLoadsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
    {
      List<JBODFWLoadsObject> objectList = new List<JBODFWLoadsObject>();

      // One object per firmware package returned; an empty list when none match.
      foreach (XmlNodeList infoNode in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
      {
        objectList.Add(new JBODFWLoadsObject(infoNode));
      }

      return objectList;
    }

    /// <summary>
    /// GetBulk method gets all FWLoads information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iDoAsync">boolean value indicating whether the GetBulk will run in Async or Sync mode</param>
    /// <returns>A List of populated FWLoads Objects that matches the filter</returns>
    /// <seealso cref="JBODFWLoadsObject"/>
    public static List<JBODFWLoadsObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
    {
      // Null attributes and filter pass straight through to GetBulkInternal.
      return GetBulk(iSystemCom, null, null, iDoAsync);
    }

    /// <summary>
    /// GetBulk method gets all FWLoads information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iFilter">Key/Value Pair to filter the type of FWLoads to search for</param>
    /// <returns>A List of populated FWLoads Objects that matches the filter</returns>
    /// <seealso cref="JBODFWLoadsObject"/>
    public static List<JBODFWLoadsObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
    {
      // This overload and the two below always use synchronous mode.
      return GetBulk(iSystemCom, null, iFilter, false);
    }

    /// <summary>
    /// GetBulk method gets all FWLoads information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iAttributes">Which attributes to get</param>
    /// <returns>A List of populated FWLoads Objects that matches the filter</returns>
    /// <seealso cref="JBODFWLoadsObject"/>
    public static List<JBODFWLoadsObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
    {
      return GetBulk(iSystemCom, iAttributes, null, false);
    }

    /// <summary>
    /// GetBulk method gets all FWLoads information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <returns>A List of populated FWLoads Objects that matches the filter</returns>
    /// <seealso cref="JBODFWLoadsObject"/>
    public static List<JBODFWLoadsObject> GetBulk(StorageCenter iSystemCom)
    {
      return GetBulk(iSystemCom, null, null, false);
    }

    #region ATTRIBUTES
    //
    // Properties
    //

    public uint Index => GetAttributeUInt(ATTRIBUTE_Index);

    public string PackageName => GetAttributeString(ATTRIBUTE_PackageName);

    /// <summary>
    /// ProductID and VendorID are returned as strings and are never parsed as numbers.
    /// </summary>
    public string ProductID => GetAttributeString(ATTRIBUTE_ProductId);

    public string Type => GetAttributeString(ATTRIBUTE_Type);

    public string VendorID => GetAttributeString(ATTRIBUTE_VendorId);

    public string Version => GetAttributeString(ATTRIBUTE_Version);
    #endregion
  }
}

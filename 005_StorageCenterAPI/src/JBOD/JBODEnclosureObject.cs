using System;
using System.Xml;
using System.Collections.Generic;



namespace StorageCenterAPI.JBOD
{
  ///
  /// <summary>
  /// JBODEnclosureObject handles Galnoren Enclosure from Object Type "JBOD_MANAGER", Object Subtype "Enclosure".
  /// 
  /// WARNING: Please make sure that you know what you're doing before using this class to modify the actual Enclosure behavior.
  /// <seealso cref="GalnorenObject" />
  /// </summary>
  //
  public class JBODEnclosureObject : GalnorenObject
  {
    //
    // Constant Values
    //
    protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";          // Object Type of Enclosure
    /// <summary>
    /// The object type and subtype together select which server-side object class this wrapper
    /// reads; both are passed on every Get and GetBulk call.
    /// </summary>
    protected static readonly string OBJECT_SUBTYPE = "Enclosure";          // Object Subtype of Enclosure
    /// <summary>
    /// Name of the XML element holding each enclosure's data in the response; it happens to equal
    /// the subtype, but the two are passed separately and can differ.
    /// </summary>
    protected static readonly string OBJECT_XML_KEY = "Enclosure";          // XmlKey of Enclosure

    /// <summary>
    /// Attribute name strings must match the server's names exactly, since every property looks up
    /// its value by this string.
    /// </summary>
    public static readonly string ATTRIBUTE_ArrayIndex1 = "ArrayIndex1";
    public static readonly string ATTRIBUTE_ArrayIndex2 = "ArrayIndex2";
    public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";
    public static readonly string ATTRIBUTE_Enclosure = "Enclosure";
    public static readonly string ATTRIBUTE_FailureIndicator = "FailureIndicator";
    public static readonly string ATTRIBUTE_FailureRequested = "FailureRequested";
    public static readonly string ATTRIBUTE_Jbod = "Jbod";
    public static readonly string ATTRIBUTE_OvPredictFail = "OvPredictFail";
    public static readonly string ATTRIBUTE_OvSwapDetect = "OvSwapDetect";
    public static readonly string ATTRIBUTE_OverallInfo = "OverallInfo";
    public static readonly string ATTRIBUTE_PredictFail = "PredictFail";
    public static readonly string ATTRIBUTE_RequestPredictFailure = "RequestPredictFailure";
    public static readonly string ATTRIBUTE_RequestSwapClear = "RequestSwapClear";
    public static readonly string ATTRIBUTE_RequestVisualFailure = "RequestVisualFailure";
    public static readonly string ATTRIBUTE_RequestVisualIndicator = "RequestVisualIndicator";
    public static readonly string ATTRIBUTE_RequestVisualWarning = "RequestVisualWarning";
    public static readonly string ATTRIBUTE_Status = "Status";
    public static readonly string ATTRIBUTE_SubId = "SubId";
    public static readonly string ATTRIBUTE_SwapDetected = "SwapDetected";
    public static readonly string ATTRIBUTE_VendorInfo = "VendorInfo";
    public static readonly string ATTRIBUTE_VisualIndicator = "VisualIndicator";
    public static readonly string ATTRIBUTE_WarningIndicator = "WarningIndicator";
    public static readonly string ATTRIBUTE_WarningRequested = "WarningRequested";

    #region JBODEnclosureObject virtual method
    //
    // JBODEnclosureObject Virtual Method, directory copied from GalnorenObject virtual method.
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
      // The key list is Jbod then Enclosure, the same pair that Get builds as its lookup values;
      // keep the two in step so an object fetched by Get is identified by the same keys it was
      // looked up with.
      List<string> keys = new List<string>(2);
      keys.Add(ATTRIBUTE_Jbod);
      keys.Add(ATTRIBUTE_Enclosure);

      return keys;
    }
    #endregion

    //
    // Creating a Enclosure Object will be kept private to prevent users from using them.
    // The Get method will return a populated Enclosure Object back to the caller.
    //
    private JBODEnclosureObject(XmlNodeList iNodes) : base(iNodes) { }

    /// <summary>
    /// Get method gets the specified Enclosure information based on 
    /// StorageCenter, iJBOD and iEnclosure.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iJBOD">System Index of the Jbod</param>
    /// <param name="iEnclosure">Sub-ID for Enclosure</param>
    /// <param name="attributes">Array of attribute values to search</param>
    /// <returns>A populated Enclosure Object</returns>
    /// <seealso cref="JBODEnclosureObject"/>
    public static JBODEnclosureObject Get(StorageCenter iSystemCom, uint iJBOD, uint iEnclosure, params string[] attributes)
    {
      Dictionary<string, string> keyValues = new Dictionary<string, string>(2);
      // Keys are sent as decimal strings, so JBOD 3 and enclosure 12 become "3" and "12".
      keyValues.Add(ATTRIBUTE_Jbod, Convert.ToString(iJBOD));
      keyValues.Add(ATTRIBUTE_Enclosure, Convert.ToString(iEnclosure));

      // An empty attributes array is passed through as is; which attributes are then returned is
      // decided by GetInternal.
      return GetInternal<JBODEnclosureObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyValues, attributes);
    }

    /// <summary>
    /// GetBulk method gets all Enclosure information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iAttributes">Which attributes to get</param>
    /// <param name="iFilter">Key/Value Pair to filter the type of Enclosure to search for</param>
    /// <param name="iDoAsync">boolean value indicating whether the GetBulk will run in Async or Sync mode</param>
    /// <returns>A List of populated Enclosure Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureObject"/>
    public static List<JBODEnclosureObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
    {
      List<JBODEnclosureObject> objectList = new List<JBODEnclosureObject>();

      // Each item from GetBulkInternal is the node list for one enclosure, so the result has one
      // object per matching enclosure and is empty when nothing matches.
      foreach (XmlNodeList infoNode in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
      {
        objectList.Add(new JBODEnclosureObject(infoNode));
      }

      return objectList;
    }

    /// <summary>
    /// GetBulk method gets all Enclosure information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iDoAsync">boolean value indicating whether the GetBulk will run in Async or Sync mode</param>
    /// <returns>A List of populated Enclosure Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureObject"/>
    public static List<JBODEnclosureObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
    {
      // Null attributes and a null filter are passed straight through; their meaning is decided by
      // GetBulkInternal.
      return GetBulk(iSystemCom, null, null, iDoAsync);
    }

    /// <summary>
    /// GetBulk method gets all Enclosure information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iFilter">Key/Value Pair to filter the type of Enclosure to search for</param>
    /// <returns>A List of populated Enclosure Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureObject"/>
    public static List<JBODEnclosureObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
    {
      // This overload and the two below always run synchronously.
      return GetBulk(iSystemCom, null, iFilter, false);
    }

    /// <summary>
    /// GetBulk method gets all Enclosure information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iAttributes">Which attributes to get</param>
    /// <returns>A List of populated Enclosure Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureObject"/>
    public static List<JBODEnclosureObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
    {
      return GetBulk(iSystemCom, iAttributes, null, false);
    }

    /// <summary>
    /// GetBulk method gets all Enclosure information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <returns>A List of populated Enclosure Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureObject"/>
    public static List<JBODEnclosureObject> GetBulk(StorageCenter iSystemCom)
    {
      return GetBulk(iSystemCom, null, null, false);
    }

    #region ATTRIBUTES
    //
    // Properties
    //

    public uint ArrayIndex1 => GetAttributeUInt(ATTRIBUTE_ArrayIndex1);

    public uint ArrayIndex2 => GetAttributeUInt(ATTRIBUTE_ArrayIndex2);

    public string ElementSpecificInfo => GetAttributeString(ATTRIBUTE_ElementSpecificInfo);

    public uint Enclosure => GetAttributeUInt(ATTRIBUTE_Enclosure);

    /// <summary>
    /// Flags are read as 1 for true and 0 for false; the last argument, false, is the fallback the
    /// getter is given for any other or missing value.
    /// </summary>
    public bool FailureIndicator => GetAttributeBool(ATTRIBUTE_FailureIndicator, 1, 0, false);

    public bool FailureRequested => GetAttributeBool(ATTRIBUTE_FailureRequested, 1, 0, false);

    public uint JBOD => GetAttributeUInt(ATTRIBUTE_Jbod);

    public string OverallInfo => GetAttributeString(ATTRIBUTE_OverallInfo);

    public bool OvPredictFail => GetAttributeBool(ATTRIBUTE_OvPredictFail, 1, 0, false);

    public bool OvSwapDetect => GetAttributeBool(ATTRIBUTE_OvSwapDetect, 1, 0, false);

    public bool PredictFail => GetAttributeBool(ATTRIBUTE_PredictFail, 1, 0, false);

    public bool RequestPredictFailure
    {
      // Setting a request flag only changes the value held in this object; it reaches the array
      // when the object is modified through the base class.
      set => SetAttributeBool(ATTRIBUTE_RequestPredictFailure, value, 1, 0);
      get => GetAttributeBool(ATTRIBUTE_RequestPredictFailure, 1, 0, false);
    }

    public bool RequestSwapClear
    {
      set => SetAttributeBool(ATTRIBUTE_RequestSwapClear, value, 1, 0);
      get => GetAttributeBool(ATTRIBUTE_RequestSwapClear, 1, 0, false);
    }

    public bool RequestVisualFailure
    {
      set => SetAttributeBool(ATTRIBUTE_RequestVisualFailure, value, 1, 0);
      get => GetAttributeBool(ATTRIBUTE_RequestVisualFailure, 1, 0, false);
    }

    public bool RequestVisualIndicator
    {
      set => SetAttributeBool(ATTRIBUTE_RequestVisualIndicator, value, 1, 0);
      get => GetAttributeBool(ATTRIBUTE_RequestVisualIndicator, 1, 0, false);
    }

    public bool RequestVisualWarning
    {
      set => SetAttributeBool(ATTRIBUTE_RequestVisualWarning, value, 1, 0);
      get => GetAttributeBool(ATTRIBUTE_RequestVisualWarning, 1, 0, false);
    }

    /// <summary>
    /// The raw integer is cast to JBODStatus without a range check, so a code the enum does not
    /// name still comes through as an unnamed enum value.
    /// </summary>
    public JBODStatus Status => (JBODStatus)GetAttributeInt(ATTRIBUTE_Status);

    /// <summary>
    /// SubID is read from the attribute named "SubId"; the property name and the attribute name
    /// differ in case.
    /// </summary>
    public uint SubID => GetAttributeUInt(ATTRIBUTE_SubId);

    public bool SwapDetected => GetAttributeBool(ATTRIBUTE_SwapDetected, 1, 0, false);

    public string VendorInfo => GetAttributeString(ATTRIBUTE_VendorInfo);

    public bool VisualIndicator => GetAttributeBool(ATTRIBUTE_VisualIndicator, 1, 0, false);

    public bool WarningIndicator => GetAttributeBool(ATTRIBUTE_WarningIndicator, 1, 0, false);

    public bool WarningRequested => GetAttributeBool(ATTRIBUTE_WarningRequested, 1, 0, false);
    #endregion
  }
}

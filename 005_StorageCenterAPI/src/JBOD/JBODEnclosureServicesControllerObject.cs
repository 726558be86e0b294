using System;
using System.Xml;
using System.Collections.Generic;



namespace StorageCenterAPI.JBOD
{
  ///
  /// <summary>
  /// JBODEnclosureServicesControllerObject handles Galnoren EnclosureServicesController from Object Type "JBOD_MANAGER", Object Subtype "EnclosureServicesController".
  /// 
  /// WARNING: Please make sure that you know what you're doing before using this class to modify the actual EnclosureServicesController behavior.
  /// <seealso cref="GalnorenObject" />
  /// </summary>
  //
  public class JBODEnclosureServicesControllerObject : GalnorenObject
  {
    //
    // Constant Values
    //
    protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";                            // Object Type of EnclosureServicesController
    /// <summary>
    /// Same object type as the enclosure wrapper; only the subtype tells the two apart on the
    /// server.
    /// </summary>
    protected static readonly string OBJECT_SUBTYPE = "EnclosureServicesController";         // Object Subtype of EnclosureServicesController
    /// <summary>
    /// XML element name expected in the response for each controller entry.
    /// </summary>
    protected static readonly string OBJECT_XML_KEY = "EnclosureServicesController";         // XmlKey of EnclosureServicesController

    /// <summary>
    /// Attribute names must match the server's names exactly, because properties look up values by
    /// these strings.
    /// </summary>
    public static readonly string ATTRIBUTE_ArrayIndex1 = "ArrayIndex1";
    public static readonly string ATTRIBUTE_ArrayIndex2 = "ArrayIndex2";
    public static readonly string ATTRIBUTE_Controller = "Controller";
    public static readonly string ATTRIBUTE_ElementSpecificInfo = "ElementSpecificInfo";
    public static readonly string ATTRIBUTE_Jbod = "Jbod";
    public static readonly string ATTRIBUTE_OvPredictFail = "OvPredictFail";
    public static readonly string ATTRIBUTE_OvSwapDetect = "OvSwapDetect";
    public static readonly string ATTRIBUTE_OverallInfo = "OverallInfo";
    public static readonly string ATTRIBUTE_Position = "Position";
    public static readonly string ATTRIBUTE_PredictFail = "PredictFail";
    public static readonly string ATTRIBUTE_PrimaryController = "PrimaryController";
    public static readonly string ATTRIBUTE_RequestController = "RequestController";
    public static readonly string ATTRIBUTE_RequestPredictFailure = "RequestPredictFailure";
    public static readonly string ATTRIBUTE_RequestSwapClear = "RequestSwapClear";
    public static readonly string ATTRIBUTE_RequestVisualIndicator = "RequestVisualIndicator";
    public static readonly string ATTRIBUTE_Status = "Status";
    public static readonly string ATTRIBUTE_SubId = "SubId";
    public static readonly string ATTRIBUTE_SwapDetected = "SwapDetected";
    public static readonly string ATTRIBUTE_VendorInfo = "VendorInfo";
    public static readonly string ATTRIBUTE_VisualIndicator = "VisualIndicator";

    #region JBODEnclosureServicesControllerObject virtual method
    //
    // JBODEnclosureServicesControllerObject Virtual Method, directory copied from GalnorenObject virtual method.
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
      // Identity is the pair Jbod and Controller, matching the values Get builds; a change here
      // must be mirrored in Get.
      List<string> keys = new List<string>(2);
      keys.Add(ATTRIBUTE_Jbod);
      keys.Add(ATTRIBUTE_Controller);

      return keys;
    }
    #endregion

    //
    // Creating a EnclosureServicesController Object will be kept private to prevent users from using them.
    // The Get method will return a populated EnclosureServicesController Object back to the caller.
    //
    private JBODEnclosureServicesControllerObject(XmlNodeList iNodes) : base(iNodes) { }

    /// <summary>
    /// Get method gets the specified EnclosureServicesController information based on 
    /// StorageCenter, iJBOD and iEnclosureController.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iJBOD">System Index of the Jbod</param>
    /// <param name="iEnclosureController">System Index of the EnclosureController</param>
    /// <param name="attributes">Array of attribute values to search</param>
    /// <returns>A populated EnclosureServicesController Object</returns>
    /// <seealso cref="JBODEnclosureServicesControllerObject"/>
    public static JBODEnclosureServicesControllerObject Get(StorageCenter iSystemCom, uint iJBOD, uint iEnclosureController, params string[] attributes)
    {
      Dictionary<string, string> keyValues = new Dictionary<string, string>(2);
      // Both indexes are sent as decimal strings, so JBOD 1 and controller 2 become "1" and "2".
      keyValues.Add(ATTRIBUTE_Jbod, Convert.ToString(iJBOD));
      keyValues.Add(ATTRIBUTE_Controller, Convert.ToString(iEnclosureController));

      // The parameter named iEnclosureController is sent under the "Controller" key.
      return GetInternal<JBODEnclosureServicesControllerObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyValues, attributes);
    }

    /// <summary>
    /// GetBulk method gets all EnclosureServicesController information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iAttributes">Which attributes to get</param>
    /// <param name="iFilter">Key/Value Pair to filter the type of EnclosureServicesController to search for</param>
    /// <param name="iDoAsync">boolean value indicating whether the GetBulk will run in Async or Sync mode</param>
    /// <returns>A List of populated EnclosureServicesController Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureServicesControllerObject"/>
    public static List<JBODEnclosureServicesControllerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
    {
      List<JBODEnclosureServicesControllerObject> objectList = new List<JBODEnclosureServicesControllerObject>();

      // One node list per controller found; the returned list is empty when nothing matches the
      // filter.
      foreach (XmlNodeList infoNode in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
      {
        objectList.Add(new JBODEnclosureServicesControllerObject(infoNode));
      }

      return objectList;
    }

    /// <summary>
    /// GetBulk method gets all EnclosureServicesController information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iDoAsync">boolean value indicating whether the GetBulk will run in Async or Sync mode</param>
    /// <returns>A List of populated EnclosureServicesController Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureServicesControllerObject"/>
    public static List<JBODEnclosureServicesControllerObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
    {
      // Null attributes and filter are passed through unchanged to GetBulkInternal.
      return GetBulk(iSystemCom, null, null, iDoAsync);
    }

    /// <summary>
    /// GetBulk method gets all EnclosureServicesController information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iFilter">Key/Value Pair to filter the type of EnclosureServicesController to search for</param>
    /// <returns>A List of populated EnclosureServicesController Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureServicesControllerObject"/>
    public static List<JBODEnclosureServicesControllerObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
    {
      // This overload and the two below always use synchronous mode.
      return GetBulk(iSystemCom, null, iFilter, false);
    }

    /// <summary>
    /// GetBulk method gets all EnclosureServicesController information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iAttributes">Which attributes to get</param>
    /// <returns>A List of populated EnclosureServicesController Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureServicesControllerObject"/>
    public static List<JBODEnclosureServicesControllerObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
    {
      return GetBulk(iSystemCom, iAttributes, null, false);
    }

    /// <summary>
    /// GetBulk method gets all EnclosureServicesController information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <returns>A List of populated EnclosureServicesController Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureServicesControllerObject"/>
    public static List<JBODEnclosureServicesControllerObject> GetBulk(StorageCenter iSystemCom)
    {
      return GetBulk(iSystemCom, null, null, false);
    }

    #region ATTRIBUTES
    //
    // Properties
    //

    public uint ArrayIndex1 => GetAttributeUInt(ATTRIBUTE_ArrayIndex1);

    public uint ArrayIndex2 => GetAttributeUInt(ATTRIBUTE_ArrayIndex2);

    public uint Controller => GetAttributeUInt(ATTRIBUTE_Controller);

    public string ElementSpecificInfo => GetAttributeString(ATTRIBUTE_ElementSpecificInfo);

    public uint JBOD => GetAttributeUInt(ATTRIBUTE_Jbod);

    public string OverallInfo => GetAttributeString(ATTRIBUTE_OverallInfo);

    /// <summary>
    /// Boolean attributes use 1 for true and 0 for false, and the getter is given false as its
    /// fallback for any other or missing value.
    /// </summary>
    public bool OvPredictFail => GetAttributeBool(ATTRIBUTE_OvPredictFail, 1, 0, false);

    public bool OvSwapDetect => GetAttributeBool(ATTRIBUTE_OvSwapDetect, 1, 0, false);

    public uint Position => GetAttributeUInt(ATTRIBUTE_Position);

    public bool PredictFail => GetAttributeBool(ATTRIBUTE_PredictFail, 1, 0, false);

    /// <summary>
    /// PrimaryController is read as a number, not a flag, so compare it with Controller rather than
    /// treating it as true or false.
    /// </summary>
    public uint PrimaryController => GetAttributeUInt(ATTRIBUTE_PrimaryController);

    public bool RequestController
    {
      // Request flags are only stored in this object by the setter; sending them to the array is
      // done through the base class.
      set => SetAttributeBool(ATTRIBUTE_RequestController, value, 1, 0);
      get => GetAttributeBool(ATTRIBUTE_RequestController, 1, 0, false);
    }

    public bool RequestPredictFailure
    {
      set => SetAttributeBool(ATTRIBUTE_RequestPredictFailure, value, 1, 0);
      get => GetAttributeBool(ATTRIBUTE_RequestPredictFailure, 1, 0, false);
    }

    public bool RequestSwapClear
    {
      set => SetAttributeBool(ATTRIBUTE_RequestSwapClear, value, 1, 0);
      get => GetAttributeBool(ATTRIBUTE_RequestSwapClear, 1, 0, false);
    }

    public bool RequestVisualIndicator
    {
      set => SetAttributeBool(ATTRIBUTE_RequestVisualIndicator, value, 1, 0);
      get => GetAttributeBool(ATTRIBUTE_RequestVisualIndicator, 1, 0, false);
    }

    /// <summary>
    /// The integer status is cast to JBODStatus unchecked, so values outside the enum pass through.
    /// </summary>
    public JBODStatus Status => (JBODStatus)GetAttributeInt(ATTRIBUTE_Status);

    /// <summary>
    /// Read from the attribute "SubId", whose case differs from the property name.
    /// </summary>
    public uint SubID => GetAttributeUInt(ATTRIBUTE_SubId);

    public bool SwapDetected => GetAttributeBool(ATTRIBUTE_SwapDetected, 1, 0, false);

    public string VendorInfo => GetAttributeString(ATTRIBUTE_VendorInfo);

    public bool VisualIndicator => GetAttributeBool(ATTRIBUTE_VisualIndicator, 1, 0, false);
    #endregion
  }
}

using System;
using System.Xml;
using System.Collections.Generic;



namespace StorageCenterAPI.JBOD
{
  ///
  /// <summary>
  /// JBODEnclosureServicesDeviceObject handles Galnoren EnclosureServicesDevice from Object Type "JBOD_MANAGER", Object Subtype "EnclosureServicesDevice".
  /// 
  /// WARNING: Please make sure that you know what you're doing before using this class to modify the actual EnclosureServicesDevice behavior.
  /// <seealso cref="GalnorenObject" />
  /// </summary>
  //
  public class JBODEnclosureServicesDeviceObject : GalnorenObject
  {
    //
    // Constant Values
    //
    protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";                           // Object Type of EnclosureServicesDevice
    /// <summary>
    /// Object type and subtype that the server uses to select enclosure services device records.
    /// </summary>
    protected static readonly string OBJECT_SUBTYPE = "EnclosureServicesDevice";             // Object Subtype of EnclosureServicesDevice
    /// <summary>
    /// XML element name of each device entry in the response.
    /// </summary>
    protected static readonly string OBJECT_XML_KEY = "EnclosureServicesDevice";             // XmlKey of EnclosureServicesDevice

    /// <summary>
    /// These strings must match the server's attribute names exactly; lport and rport keep their
    /// lower-case spelling.
    /// </summary>
    public static readonly string ATTRIBUTE_Controller = "Controller";
    public static readonly string ATTRIBUTE_CriticalSection = "CriticalSection";
    public static readonly string ATTRIBUTE_Errors = "Errors";
    public static readonly string ATTRIBUTE_Index = "Index";
    public static readonly string ATTRIBUTE_Jbod = "Jbod";
    public static readonly string ATTRIBUTE_PortId = "PortId";
    public static readonly string ATTRIBUTE_PortSide = "PortSide";
    public static readonly string ATTRIBUTE_ReasonForDown = "ReasonForDown";
    public static readonly string ATTRIBUTE_Sent = "Sent";
    public static readonly string ATTRIBUTE_SesDirect = "SesDirect";
    public static readonly string ATTRIBUTE_SesIndirect = "SesIndirect";
    public static readonly string ATTRIBUTE_Status = "Status";
    public static readonly string ATTRIBUTE_lport = "lport";
    public static readonly string ATTRIBUTE_rport = "rport";

    #region JBODEnclosureServicesDeviceObject virtual method
    //
    // JBODEnclosureServicesDeviceObject Virtual Method, directory copied from GalnorenObject virtual method.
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
      // Unlike the enclosure and controller wrappers, a device is keyed by Controller and Index,
      // not by Jbod.
      List<string> keys = new List<string>(2);
      keys.Add(ATTRIBUTE_Controller);
      keys.Add(ATTRIBUTE_Index);

      return keys;
    }
    #endregion

    //
    // Creating a EnclosureServicesDevice Object will be kept private to prevent users from using them.
    // The Get method will return a populated EnclosureServicesDevice Object back to the caller.
    //
    private JBODEnclosureServicesDeviceObject(XmlNodeList iNodes) : base(iNodes) { }

    /// <summary>
    /// Get method gets the specified EnclosureServicesDevice information based on 
    /// StorageCenter, iController and iIndex.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iController">System Index of the Controller</param>
    /// <param name="iIndex">Array Index of the Device.</param>
    /// <param name="attributes">Array of attribute values to search</param>
    /// <returns>A populated EnclosureServicesDevice Object</returns>
    /// <seealso cref="JBODEnclosureServicesDeviceObject"/>
    public static JBODEnclosureServicesDeviceObject Get(StorageCenter iSystemCom, uint iController, uint iIndex, params string[] attributes)
    {
      Dictionary<string, string> keyValues = new Dictionary<string, string>(2);
      // Keys are sent as decimal strings, so controller 0 and index 5 become "0" and "5".
      keyValues.Add(ATTRIBUTE_Controller, Convert.ToString(iController));
      keyValues.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

      // Returns whatever GetInternal produces for this key pair.
      return GetInternal<JBODEnclosureServicesDeviceObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyValues, attributes);
    }

    /// <summary>
    /// GetBulk method gets all EnclosureServicesDevice information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iAttributes">Which attributes to get</param>
    /// <param name="iFilter">Key/Value Pair to filter the type of EnclosureServicesDevice to search for</param>
    /// <param name="iDoAsync">boolean value indicating whether the GetBulk will run in Async or Sync mode</param>
    /// <returns>A List of populated EnclosureServicesDevice Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureServicesDeviceObject"/>
    public static List<JBODEnclosureServicesDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
    {
      List<JBODEnclosureServicesDeviceObject> objectList = new List<JBODEnclosureServicesDeviceObject>();

      // Each node list from GetBulkInternal becomes one device object; no match yields an empty
      // list.
      foreach (XmlNodeList infoNode in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
      {
        objectList.Add(new JBODEnclosureServicesDeviceObject(infoNode));
      }

      return objectList;
    }

    /// <summary>
    /// GetBulk method gets all EnclosureServicesDevice information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iDoAsync">boolean value indicating whether the GetBulk will run in Async or Sync mode</param>
    /// <returns>A List of populated EnclosureServicesDevice Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureServicesDeviceObject"/>
    public static List<JBODEnclosureServicesDeviceObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
    {
      // Null attributes and filter are handed to GetBulkInternal unchanged.
      return GetBulk(iSystemCom, null, null, iDoAsync);
    }

    /// <summary>
    /// GetBulk method gets all EnclosureServicesDevice information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iFilter">Key/Value Pair to filter the type of EnclosureServicesDevice to search for</param>
    /// <returns>A List of populated EnclosureServicesDevice Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureServicesDeviceObject"/>
    public static List<JBODEnclosureServicesDeviceObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
    {
      // This overload and the two below always run synchronously.
      return GetBulk(iSystemCom, null, iFilter, false);
    }

    /// <summary>
    /// GetBulk method gets all EnclosureServicesDevice information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="iAttributes">Which attributes to get</param>
    /// <returns>A List of populated EnclosureServicesDevice Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureServicesDeviceObject"/>
    public static List<JBODEnclosureServicesDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
    {
      return GetBulk(iSystemCom, iAttributes, null, false);
    }

    /// <summary>
    /// GetBulk method gets all EnclosureServicesDevice information that matches the filter for provided StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <returns>A List of populated EnclosureServicesDevice Objects that matches the filter</returns>
    /// <seealso cref="JBODEnclosureServicesDeviceObject"/>
    public static List<JBODEnclosureServicesDeviceObject> GetBulk(StorageCenter iSystemCom)
    {
      return GetBulk(iSystemCom, null, null, false);
    }

    #region ATTRIBUTES
    //
    // Properties
    //

    public uint Controller => GetAttributeUInt(ATTRIBUTE_Controller);

    /// <summary>
    /// Flag attributes use 1 for true and 0 for false, and false is given as the fallback for other
    /// or missing values.
    /// </summary>
    public bool CriticalSection => GetAttributeBool(ATTRIBUTE_CriticalSection, 1, 0, false);

    /// <summary>
    /// Errors and Sent are read as unsigned counts.
    /// </summary>
    public uint Errors => GetAttributeUInt(ATTRIBUTE_Errors);

    public uint Index => GetAttributeUInt(ATTRIBUTE_Index);

    public uint JBOD => GetAttributeUInt(ATTRIBUTE_Jbod);

    /// <summary>
    /// PortID is returned as a string and is never parsed as a number.
    /// </summary>
    public string PortID => GetAttributeString(ATTRIBUTE_PortId);

    /// <summary>
    /// The integer is cast to PortSide with no range check.
    /// </summary>
    public PortSide PortSide => (PortSide)GetAttributeInt(ATTRIBUTE_PortSide);

    public string ReasonForDown => GetAttributeString(ATTRIBUTE_ReasonForDown);

    public uint Sent => GetAttributeUInt(ATTRIBUTE_Sent);

    public bool SesDirect => GetAttributeBool(ATTRIBUTE_SesDirect, 1, 0, false);

    public bool SesIndirect => GetAttributeBool(ATTRIBUTE_SesIndirect, 1, 0, false);

    /// <summary>
    /// The status code is cast to JBODStatus without validation.
    /// </summary>
    public JBODStatus Status => (JBODStatus)GetAttributeInt(ATTRIBUTE_Status);
    #endregion
  }
}

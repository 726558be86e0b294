using System;
using System.Xml;
using System.Collections.Generic;



namespace StorageCenterAPI.JBOD
{
  ///
  /// <summary>
  /// JBODGlobalObject handles Galnoren JBODGlobal from Object Type "JBODGLOBAL", Object Subtype "Unknown".
  /// 
  /// WARNING: Please make sure that you know what you're doing before using this class to modify the actual JBODGlobal behavior.
  /// <seealso cref="GalnorenObject" />
  /// </summary>
  //
  public class JBODGlobalObject : GalnorenObject
  {
    //
    // Constant Values
    //
    protected static readonly string OBJECT_TYPE = "JBODGLOBAL";            // Object Type of JBODGlobal
    /// <summary>
    /// The subtype is never assigned, so it stays null, and that null is passed to GetInternal and
    /// returned by GetObjectSubtype.
    /// </summary>
    protected static readonly string OBJECT_SUBTYPE;                        // Object Subtype of JBODGlobal
    /// <summary>
    /// The XML key differs in case from the object type, "JbodGlobal" against "JBODGLOBAL"; both
    /// must match the server as written.
    /// </summary>
    protected static readonly string OBJECT_XML_KEY = "JbodGlobal";         // XmlKey of JBODGlobal

    /// <summary>
    /// Attribute names must match the server's names exactly.
    /// </summary>
    public static readonly string ATTRIBUTE_UpdatesAllowed = "UpdatesAllowed";
    public static readonly string ATTRIBUTE_UpdatesAvailable = "UpdatesAvailable";
    public static readonly string ATTRIBUTE_UpdatesInProgress = "UpdatesInProgress";

    /// <summary>
    /// Method names sent to the array by RunMethod; they must match the server's names exactly.
    /// </summary>
    public static readonly string METHOD_checkfirmware = "checkfirmware";
    public static readonly string METHOD_loadfirmware = "loadfirmware";

    #region JBODGlobalObject virtual method
    //
    // JBODGlobalObject Virtual Method, directory copied from GalnorenObject virtual method.
    //
    protected override string GetObjectType()
    {
      // Object type used to select the single global JBOD object.
      return OBJECT_TYPE;
    }

    protected override string GetObjectSubtype()
    {
      // Returns null because OBJECT_SUBTYPE is never set.
      return OBJECT_SUBTYPE;
    }

    protected override List<string> GetKeyAttributes()
    {
      // No key attributes, because there is one global object per Storage Center.
      return new List<string>(0);
    }
    #endregion

    //
    // Creating a JBODGlobal Object will be kept private to prevent users from using them.
    // The Get method will return a populated JBODGlobal Object back to the caller.
    //
    private JBODGlobalObject(XmlNodeList iNodes) : base(iNodes) { }

    /// <summary>
    /// Get method gets the specified JBODGlobal information based on 
    /// StorageCenter.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <param name="attributes">Array of attribute values to search</param>
    /// <returns>A populated JBODGlobal Object</returns>
    /// <seealso cref="JBODGlobalObject"/>
    public static JBODGlobalObject Get(StorageCenter iSystemCom, params string[] attributes)
    {
      // Null key values are passed, since the global object needs no index.
      return GetInternal<JBODGlobalObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, null, attributes);
    }

    /// <summary>
    /// ResetDefaultValues method is called to reset the JBODGlobal attribute values to their default values.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <returns>True if the reset is successful, false if the reset is not successful</returns>
    public bool ResetDefaultValues(StorageCenter iSystemCom)
    {
      //
      // Reset the attributes to their default values.
      //
      UpdatesAllowed = false;
      // UpdatesAvailable is set to false, like the other two flags.
      UpdatesAvailable = false;
      // All three values are assigned before ModifyObject runs, so one call sends them together.
      UpdatesInProgress = false;

      //
      // Perform the call to reset the values of the attributes back to their original default values.
      //
      return ModifyObject(iSystemCom);
    }

    /// <summary>
    /// CheckFirmware method executes the checkfirmware method.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <returns>True if the call is successful, false if the call is unsuccessful</returns>
    public bool CheckFirmware(StorageCenter iSystemCom)
    {
      //
      // Method is checkfirmware
      //
      return RunMethod(iSystemCom, METHOD_checkfirmware);
    }

    /// <summary>
    /// LoadFirmware method executes the loadfirmware method.
    /// </summary>
    /// <param name="iSystemCom">Storage Center Communication Object</param>
    /// <returns>True if the call is successful, false if the call is unsuccessful</returns>
    public bool LoadFirmware(StorageCenter iSystemCom)
    {
      //
      // Method is loadfirmware
      //
      return RunMethod(iSystemCom, METHOD_loadfirmware);
    }

    #region ATTRIBUTES
    //
    // Properties
    //
    public bool UpdatesAllowed
    {
      // Setting a value only updates this object; it reaches the array through ModifyObject, as in
      // ResetDefaultValues.
      set => SetAttributeBool(ATTRIBUTE_UpdatesAllowed, value, 1, 0);
      get => GetAttributeBool(ATTRIBUTE_UpdatesAllowed, 1, 0, false);
    }

    public bool UpdatesAvailable
    {
      set => SetAttributeBool(ATTRIBUTE_UpdatesAvailable, value, 1, 0);
      // Reads 1 as true and 0 as false, with false as the fallback, the same value that
      // ResetDefaultValues sets.
      get => GetAttributeBool(ATTRIBUTE_UpdatesAvailable, 1, 0, false);
    }

    public bool UpdatesInProgress
    {
      set => SetAttributeBool(ATTRIBUTE_UpdatesInProgress, value, 1, 0);
      get => GetAttributeBool(ATTRIBUTE_UpdatesInProgress, 1, 0, false);
    }
    #endregion
  }
}

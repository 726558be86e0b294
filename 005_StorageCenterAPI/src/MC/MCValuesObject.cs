using StorageCenterAPI.XML;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.MC
{
   /// <summary>
   /// Class to hold MCValues data.
   /// </summary>
   public class MCValuesObject : GalnorenObject
   {
      #region Fields and Constants

      /// <summary>
      /// The web services object type for this class.
      /// Used for error handling, should be set in inheriting classes.
      /// </summary>
      protected static readonly string OBJECT_TYPE = "MCVALUES";

      /// <summary>
      /// The web services object subtype for this class.
      /// Used for error handling, should be set in inheriting classes.
      /// </summary>
      protected static readonly string OBJECT_SUBTYPE = null;

      /// <summary>
      /// The Key attribute in the XML which encompasses all of the data for this classe's type of object.
      /// </summary>
      protected static readonly string OBJECT_XML_KEY = "MCValues";

      /// <summary>
      /// The AlertProcAdminStatus attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_AlertProcAdminStatus = "AlertProcAdminStatus";

      /// <summary>
      /// The DisallowNonSSL attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_DisallowNonSSL = "DisallowNonSSL";

      /// <summary>
      /// The DiskFileVer attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_DiskFileVer = "DiskFileVer";

      /// <summary>
      /// The DiskInfo attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_DiskInfo = "DiskInfo";

      /// <summary>
      /// The DiskPoolAlert attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_DiskPoolAlert = "DiskPoolAlert";

      /// <summary>
      /// The JbodFileVer attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_JbodFileVer = "JbodFileVer";

      /// <summary>
      /// The JvmUrl attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_JvmUrl = "JvmUrl";

      /// <summary>
      /// The MCErrContLimit attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCErrContLimit = "MCErrContLimit";

      /// <summary>
      /// The MCErrFileVer attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCErrFileVer = "MCErrFileVer";

      /// <summary>
      /// The MCErrorAdminStatus attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCErrorAdminStatus = "MCErrorAdminStatus";

      /// <summary>
      /// The MCErrorMaxCount attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCErrorMaxCount = "MCErrorMaxCount";

      /// <summary>
      /// The MCErrorTimeout attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCErrorTimeout = "MCErrorTimeout";

      /// <summary>
      /// The MCSLPDAList attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCSLPDAList = "MCSLPDAList";

      /// <summary>
      /// The MCSSHEnable attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCSSHEnable = "MCSSHEnable";

      /// <summary>
      /// The MCSSHIPAddr attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCSSHIPAddr = "MCSSHIPAddr";

      /// <summary>
      /// The MCSSHServer attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCSSHServer = "MCSSHServer";

      /// <summary>
      /// The MCTestEmail attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCTestEmail = "MCTestEmail";

      /// <summary>
      /// The MCTestEnable attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCTestEnable = "MCTestEnable";

      /// <summary>
      /// The MCTestPHome attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCTestPHome = "MCTestPHome";

      /// <summary>
      /// The MCTestSMTPServer attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MCTestSMTPServer = "MCTestSMTPServer";

      /// <summary>
      /// The ManagementServer attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_ManagementServer = "ManagementServer";

      /// <summary>
      /// The MgmtSvrNonSSL attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MgmtSvrNonSSL = "MgmtSvrNonSSL";

      /// <summary>
      /// The MgmtSvrPort attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_MgmtSvrPort = "MgmtSvrPort";

      /// <summary>
      /// The PHServerLastIPAddr attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_PHServerLastIPAddr = "PHServerLastIPAddr";

      /// <summary>
      /// The PagePoolAlert attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_PagePoolAlert = "PagePoolAlert";

      /// <summary>
      /// The SRMAdminStatus attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_SRMAdminStatus = "SRMAdminStatus";

      /// <summary>
      /// The SSLHostName attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_SSLHostName = "SSLHostName";

      /// <summary>
      /// The SSLMisconfigured attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_SSLMisconfigured = "SSLMisconfigured";

      /// <summary>
      /// The SchedulerAdminStatus attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_SchedulerAdminStatus = "SchedulerAdminStatus";

      /// <summary>
      /// The StatsAdminStatus attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_StatsAdminStatus = "StatsAdminStatus";

      /// <summary>
      /// The SysLogFacility attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_SysLogFacility = "SysLogFacility";

      /// <summary>
      /// The SysLogServer attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_SysLogServer = "SysLogServer";

      /// <summary>
      /// The WebAdminStatus attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_WebAdminStatus = "WebAdminStatus";

      /// <summary>
      /// The AltPhHomeIPAddr attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_AltPhHomeIPAddr = "AltPhHomeIPAddr";

      /// <summary>
      /// The UseAltPhHomeIPAddr attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_UseAltPhHomeIPAddr = "UseAltPhHomeIPAddr";

      /// <summary>
      /// The UsePhHomeProxy attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_UsePhHomeProxy = "UsePhHomeProxy";

      /// <summary>
      /// The PhHomeProxyString attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_PhHomeProxyString = "PhHomeProxyString";

      /// <summary>
      /// The PhHomeProxyUsername attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_PhHomeProxyUsername = "PhHomeProxyUsername";

      /// <summary>
      /// The PhHomeProxyPassword attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_PhHomeProxyPassword = "PhHomeProxyPassword";

      /// <summary>
      /// The AltPhHomeIPPort attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_AltPhHomeIPPort = "AltPhHomeIPPort";
      #endregion

      #region Base Class Overrides

      /// <summary>
      /// Method to retrive the object type for this class to aid with error reporting.
      /// </summary>
      /// <returns>The object type for this class.</returns>
      protected override string GetObjectType()
      {
         // Passed to GetBulkInternal as the request type, as well as for error reporting.
         return OBJECT_TYPE;
      }

      /// <summary>
      /// Method to retrive the object subtype for this class to aid with error reporting.
      /// </summary>
      /// <returns>The object subtype, or <code>null</code> if the object type has no subtype.</returns>
      protected override string GetObjectSubtype()
      {
         // Null means MCValues requests and error reports carry no subtype.
         return OBJECT_SUBTYPE;
      }

      /// <summary>
      /// Retrieves a list of attributes needed to uniquely identify an object of this class.
      /// </summary>
      /// <returns>Returns a List of Strings, each one an attribute that must be queried to uniquely
      /// identify an object of this class.</returns>
      protected override List<string> GetKeyAttributes()
      {
         // There are no key attributes, so Get takes the first object of an unfiltered query
         // instead of filtering by key.
         return new List<string>();
      }
      #endregion
      #region Constructors

      /// <summary>
      /// Constructor. Do not directly instantiate this class, use Get or GetBulk instead.
      /// </summary>
      /// <param name="iNodes">The raw XML data to populate the values.</param>
      private MCValuesObject(XmlNodeList iNodes)
         : base(iNodes)
      {
      }
      #endregion
      #region static methods

      /// <summary>
      /// Gets a single MCValues from the Storage Center. Recommended for noninteractive debugging only.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <returns>An instance of the class.</returns>
      public static MCValuesObject Get(StorageCenter iSystemCom)
      {
         // An empty filter dictionary is passed here, where MCTestObject.Get passes null. Capacity
         // is 0 because no entries are added.
         Dictionary<string, string> filter = new Dictionary<string, string>(0);
         //MCValues needs no attributes to retrieve it and is guaranteed to be the only one
         List<MCValuesObject> list = GetBulk(iSystemCom, null, filter, false);
         MCValuesObject retVal = null;
         // Only the first object is used. The result is null when the list is null or empty, so
         // callers must check.
         if (list != null && list.Count > 0)
         {
            retVal = list[0];
         }

         return retVal;
      }

      /// <summary>
      /// Returns multiple MCValuesObject's from the Storage Center. Recommended for noninteractive debugging only..
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <param name="iAttributes">The attributes to query for.</param>
      /// <param name="iFilter">The filter to use when querying for the set of MCValuesObject's, or null to retrieve all of them.</param>
      /// <param name="iDoAsync">Flag for whether to retrieve this information synchronously or asynchronously. Should default to false for getter methods.</param>
      /// <returns>A List of MCValuesObject class instances.</returns>
      public static List<MCValuesObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
      {
         // Starts empty, so no matching node lists gives an empty list, not null.
         List<MCValuesObject> retVal = new List<MCValuesObject>();
         List<XmlNodeList> objects = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE,
             OBJECT_SUBTYPE, OBJECT_XML_KEY);
         foreach (XmlNodeList objData in objects)
         {
            // One object per node list, in the order returned.
            retVal.Add(new MCValuesObject(objData));
         }
         return retVal;
      }

      /// <summary>
      /// Returns multiple MCValuesObject's from the Storage Center. Recommended for noninteractive debugging only.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <param name="iDoAsync">Flag for whether to retrieve this information synchronously or asynchronously. Should default to false for getter methods.</param>
      /// <returns>A List of MCValuesObject class instances.</returns>
      public static List<MCValuesObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
      {
         // Null attributes and filter; only the async flag is passed on.
         return GetBulk(iSystemCom, null, null, iDoAsync);
      }

      /// <summary>
      /// Gets multiple MCValuesObject's from the Storage Center.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <param name="iFilter">The filter to use when querying for the set of MCValuesObject's, or null to retrieve all of them.</param>
      /// <returns>A List of MCValuesObject class instances.</returns>
      public static List<MCValuesObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
      {
         return GetBulk(iSystemCom, null, iFilter, false);
      }

      /// <summary>
      /// Returns multiple MCValuesObject's from the Storage Center.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <param name="iAttributes">The attributes to query for.</param>
      /// <returns>A List of MCValuesObject class instances.</returns>
      public static List<MCValuesObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
      {
         return GetBulk(iSystemCom, iAttributes, null, false);
      }

      /// <summary>
      /// Returns multiple MCValuesObject's from the Storage Center.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <returns>A List of MCValuesObject class instances.</returns>
      public static List<MCValuesObject> GetBulk(StorageCenter iSystemCom)
      {
         return GetBulk(iSystemCom, null, null, false);
      }
      #endregion
      #region class methods

      /// <summary>
      /// Method to run the DiskInfo Method. Experimental, for internal use only. Please do not use.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to run this command on</param>
      /// <returns>True if the command executed correctly, false if it did not.</returns>
      public bool DiskInfoMethod(StorageCenter iSystemCom)
      {
         // Named DiskInfoMethod because the class already has a DiskInfo property, and C# does not
         // allow a method and a property with the same name in one class.
         return RunMethod(iSystemCom, METHOD_DiskInfo);
      }

      /// <summary>
      /// Method to run the GenNewCerts Method. This is the command used to generate new
      /// certificates for the Storage Center.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to run this command on</param>
      /// <returns>True if the command executed correctly, false if it did not.</returns>
      public bool GenerateNewCerts(StorageCenter iSystemCom)
      {
         // The METHOD_ constants are declared at the end of the class. As static fields they are
         // initialized before any instance exists, so their position does not matter here.
         return RunMethod(iSystemCom, METHOD_GenNewCerts);
      }

      /// <summary>
      /// Method to run the PhBMCLogs Method. Experimental, for internal use only. Please do not use.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to run this command on</param>
      /// <returns>True if the command executed correctly, false if it did not.</returns>
      public bool PhoneHomeBMCLogs(StorageCenter iSystemCom)
      {
         // Runs on this instance, so an object from Get or GetBulk is needed first.
         return RunMethod(iSystemCom, METHOD_PhBMCLogs);
      }

      /// <summary>
      /// Method to run the TestEmail Method. This method will test the current email settings.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to run this command on</param>
      /// <returns>True if the command executed correctly, false if it did not.</returns>
      public bool TestEmail(StorageCenter iSystemCom)
      {
         return RunMethod(iSystemCom, METHOD_TestEmail);
      }

      /// <summary>
      /// Method to run the TestPHome Method. This method will test the current phone home settings.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to run this command on</param>
      /// <returns>True if the command executed correctly, false if it did not.</returns>
      public bool TestPhoneHome(StorageCenter iSystemCom)
      {
         return RunMethod(iSystemCom, METHOD_TestPHome);
      }

      #endregion
      #region accessors
      /// <summary>
      /// Method to retrieve the AlertProcAdminStatus attribute, and to set it.
      /// </summary>
      public AdminStatus AlertProcessAdminStatus
      {
         set
         {
            // Stored as the enum's int value. The getter casts back, so any int read back is
            // accepted even without a named AdminStatus member.
            SetAttributeInt(ATTRIBUTE_AlertProcAdminStatus, (int)value);
         }
         get
         {
            // The cast does not check the number; an int with no named member becomes an unnamed
            // AdminStatus value.
            return (AdminStatus)GetAttributeInt(ATTRIBUTE_AlertProcAdminStatus);
         }
      }

      /// <summary>
      /// Method to retrieve the DisallowNonSSL attribute.
      /// </summary>
      public bool DisallowNonSSL
      {
         get
         {
            // Read-only flag; there is no setter for DisallowNonSSL.
            return GetAttributeBool(ATTRIBUTE_DisallowNonSSL, 1, 0, false);
         }
      }

      /// <summary>
      /// Method to retrieve the DiskFileVer attribute, and to set it.
      /// </summary>
      public uint DiskFileVersion
      {
         set
         {
            SetAttributeUInt(ATTRIBUTE_DiskFileVer, value);
         }
         get
         {
            return GetAttributeUInt(ATTRIBUTE_DiskFileVer);
         }
      }

      /// <summary>
      /// Method to retrieve the DiskInfo attribute, and to set it.
      /// </summary>
      public uint DiskInfo
      {
         set
         {
            // This property reads and writes the DiskInfo attribute. The DiskInfo command is run
            // separately through DiskInfoMethod with METHOD_DiskInfo.
            SetAttributeUInt(ATTRIBUTE_DiskInfo, value);
         }
         get
         {
            return GetAttributeUInt(ATTRIBUTE_DiskInfo);
         }
      }

      /// <summary>
      /// Method to retrieve the DiskPoolAlert attribute, and to set it.
      /// </summary>
      public uint DiskPoolAlert
      {
         set
         {
            SetAttributeUInt(ATTRIBUTE_DiskPoolAlert, value);
         }
         get
         {
            return GetAttributeUInt(ATTRIBUTE_DiskPoolAlert);
         }
      }

      /// <summary>
      /// Method to retrieve the JbodFileVer attribute, and to set it.
      /// </summary>
      public uint JBODFileVersion
      {
         set
         {
            // The property is JBODFileVersion, but the attribute is JbodFileVer.
            SetAttributeUInt(ATTRIBUTE_JbodFileVer, value);
         }
         get
         {
            return GetAttributeUInt(ATTRIBUTE_JbodFileVer);
         }
      }

      /// <summary>
      /// Method to retrieve the JvmUrl attribute, and to set it.
      /// </summary>
      public string JVMURL
      {
         set
         {
            // The property is JVMURL, but the attribute is JvmUrl.
            SetAttributeString(ATTRIBUTE_JvmUrl, value);
         }
         get
         {
            return GetAttributeString(ATTRIBUTE_JvmUrl);
         }
      }

      /// <summary>
      /// Method to retrieve the MCErrContLimit attribute, and to set it.
      /// </summary>
      public uint MCErrorCountLimit
      {
         set
         {
            // The property is MCErrorCountLimit, but the attribute is MCErrContLimit; the names
            // differ.
            SetAttributeUInt(ATTRIBUTE_MCErrContLimit, value);
         }
         get
         {
            return GetAttributeUInt(ATTRIBUTE_MCErrContLimit);
         }
      }

      /// <summary>
      /// Method to retrieve the MCErrFileVer attribute, and to set it.
      /// </summary>
      public uint MCErrorFileVersion
      {
         set
         {
            SetAttributeUInt(ATTRIBUTE_MCErrFileVer, value);
         }
         get
         {
            return GetAttributeUInt(ATTRIBUTE_MCErrFileVer);
         }
      }

      /// <summary>
      /// Method to retrieve the MCErrorAdminStatus attribute, and to set it.
      /// </summary>
      public AdminStatus MCErrorAdminStatus
      {
         set
         {
            SetAttributeInt(ATTRIBUTE_MCErrorAdminStatus, (int)value);
         }
         get
         {
            return (AdminStatus)GetAttributeInt(ATTRIBUTE_MCErrorAdminStatus);
         }
      }

      /// <summary>
      /// Method to retrieve the MCErrorMaxCount attribute, and to set it.
      /// </summary>
      public uint MCErrorMaxCount
      {
         set
         {
            SetAttributeUInt(ATTRIBUTE_MCErrorMaxCount, value);
         }
         get
         {
            return GetAttributeUInt(ATTRIBUTE_MCErrorMaxCount);
         }
      }

      /// <summary>
      /// Method to retrieve the MCErrorTimeout attribute, and to set it.
      /// </summary>
      public uint MCErrorTimeout
      {
         set
         {
            SetAttributeUInt(ATTRIBUTE_MCErrorTimeout, value);
         }
         get
         {
            return GetAttributeUInt(ATTRIBUTE_MCErrorTimeout);
         }
      }

      /// <summary>
      /// Method to retrieve the MCSLPDAList attribute, and to set it.
      /// </summary>
      public string MCSLPDAList
      {
         set
         {
            SetAttributeString(ATTRIBUTE_MCSLPDAList, value);
         }
         get
         {
            return GetAttributeString(ATTRIBUTE_MCSLPDAList);
         }
      }

      /// <summary>
      /// Method to retrieve the MCTestEmail attribute, and to set it.
      /// </summary>
      public string MCTestEmail
      {
         set
         {
            SetAttributeString(ATTRIBUTE_MCTestEmail, value);
         }
         get
         {
            return GetAttributeString(ATTRIBUTE_MCTestEmail);
         }
      }

      /// <summary>
      /// Method to retrieve the MCTestEnable attribute, and to set it.
      /// </summary>
      public bool MCTestEnable
      {
         set
         {
            // The setter and getter pass the same 1 and 0 arguments, so the flag keeps one
            // encoding both ways.
            SetAttributeBool(ATTRIBUTE_MCTestEnable, value, 1, 0);
         }
         get
         {
            return GetAttributeBool(ATTRIBUTE_MCTestEnable, 1, 0, false);
         }
      }

      /// <summary>
      /// Method to retrieve the MCTestPHome attribute, and to set it.
      /// </summary>
      public uint MCTestPhoneHome
      {
         set
         {
            // Unlike MCTestEnable, MCTestPHome is a uint, not a flag.
            SetAttributeUInt(ATTRIBUTE_MCTestPHome, value);
         }
         get
         {
            return GetAttributeUInt(ATTRIBUTE_MCTestPHome);
         }
      }

      /// <summary>
      /// Method to retrieve the MCTestSMTPServer attribute, and to set it.
      /// </summary>
      public string MCTestSMTPServer
      {
         set
         {
            SetAttributeString(ATTRIBUTE_MCTestSMTPServer, value);
         }
         get
         {
            return GetAttributeString(ATTRIBUTE_MCTestSMTPServer);
         }
      }

      /// <summary>
      /// Method to retrieve the MgmtSvrNonSSL attribute, and to set it.
      /// </summary>
      public bool ManagementServerNonSSL
      {
         set
         {
            // Same 1 and 0 pair in setter and getter, as with MCTestEnable.
            SetAttributeBool(ATTRIBUTE_MgmtSvrNonSSL, value, 1, 0);
         }
         get
         {
            return GetAttributeBool(ATTRIBUTE_MgmtSvrNonSSL, 1, 0, false);
         }
      }

      /// <summary>
      /// Method to retrieve the MgmtSvrPort attribute, and to set it.
      /// </summary>
      public int ManagementServerPort
      {
         set
         {
            // Plain int with no range check; a value outside the TCP port range of 0 to 65535 is
            // passed on unchanged.
            SetAttributeInt(ATTRIBUTE_MgmtSvrPort, value);
         }
         get
         {
            return GetAttributeInt(ATTRIBUTE_MgmtSvrPort);
         }
      }

      /// <summary>
      /// Method to retrieve the PagePoolAlert attribute, and to set it.
      /// </summary>
      public uint PagePoolAlert
      {
         set
         {
            SetAttributeUInt(ATTRIBUTE_PagePoolAlert, value);
         }
         get
         {
            return GetAttributeUInt(ATTRIBUTE_PagePoolAlert);
         }
      }

      /// <summary>
      /// Method to retrieve the PHServerLastIPAddr attribute, and to set it.
      /// </summary>
      public string PhoneHomeServerLastIPAddress
      {
         set
         {
            // The property is PhoneHomeServerLastIPAddress, but the attribute is
            // PHServerLastIPAddr.
            SetAttributeString(ATTRIBUTE_PHServerLastIPAddr, value);
         }
         get
         {
            return GetAttributeString(ATTRIBUTE_PHServerLastIPAddr);
         }
      }

      /// <summary>
      /// Method to retrieve the SchedulerAdminStatus attribute, and to set it.
      /// </summary>
      public AdminStatus SchedulerAdminStatus
      {
         set
         {
            // Same int round trip as AlertProcessAdminStatus, with no check on the value.
            SetAttributeInt(ATTRIBUTE_SchedulerAdminStatus, (int)value);
         }
         get
         {
            return (AdminStatus)GetAttributeInt(ATTRIBUTE_SchedulerAdminStatus);
         }
      }

      /// <summary>
      /// Method to retrieve the SRMAdminStatus attribute, and to set it.
      /// </summary>
      public AdminStatus SRMAdminStatus
      {
         set
         {
            SetAttributeInt(ATTRIBUTE_SRMAdminStatus, (int)value);
         }
         get
         {
            return (AdminStatus)GetAttributeInt(ATTRIBUTE_SRMAdminStatus);
         }
      }

      /// <summary>
      /// Method to retrieve the SSLHostName attribute, and to set it.
      /// </summary>
      public string SSLHostName
      {
         set
         {
            SetAttributeString(ATTRIBUTE_SSLHostName, value);
         }
         get
         {
            return GetAttributeString(ATTRIBUTE_SSLHostName);
         }
      }

      /// <summary>
      /// Method to retrieve the SSLMisconfigured attribute.
      /// </summary>
      public bool SSLMisconfigured
      {
         get
         {
            // Read-only flag; there is no setter for SSLMisconfigured.
            return GetAttributeBool(ATTRIBUTE_SSLMisconfigured, 1, 0, false);
         }
      }

      /// <summary>
      /// Method to retrieve the StatsAdminStatus attribute, and to set it.
      /// </summary>
      public AdminStatus StatsAdminStatus
      {
         set
         {
            SetAttributeInt(ATTRIBUTE_StatsAdminStatus, (int)value);
         }
         get
         {
            return (AdminStatus)GetAttributeInt(ATTRIBUTE_StatsAdminStatus);
         }
      }

      /// <summary>
      /// Method to retrieve the SysLogFacility attribute, and to set it.
      /// </summary>
      public int SysLogFacility
      {
         set
         {
            // Stored as a plain int with no range check.
            SetAttributeInt(ATTRIBUTE_SysLogFacility, value);
         }
         get
         {
            return GetAttributeInt(ATTRIBUTE_SysLogFacility);
         }
      }

      /// <summary>
      /// Method to retrieve the SysLogServer attribute, and to set it.
      /// </summary>
      public string SysLogServer
      {
         set
         {
            SetAttributeString(ATTRIBUTE_SysLogServer, value);
         }
         get
         {
            return GetAttributeString(ATTRIBUTE_SysLogServer);
         }
      }

      /// <summary>
      /// Method to retrieve the WebAdminStatus attribute, and to set it.
      /// </summary>
      public AdminStatus WebAdminStatus
      {
         set
         {
            SetAttributeInt(ATTRIBUTE_WebAdminStatus, (int)value);
         }
         get
         {
            return (AdminStatus)GetAttributeInt(ATTRIBUTE_WebAdminStatus);
         }
      }

      /// <summary>
      /// Method to retrieve the AltPhHomeIPAddr attribute, and to set it.
      /// </summary>
      public string AltPhHomeIPAddr
      {
         set
         {
            SetAttributeString(ATTRIBUTE_AltPhHomeIPAddr, value);
         }
         get
         {
            return GetAttributeString(ATTRIBUTE_AltPhHomeIPAddr);
         }
      }

      /// <summary>
      /// Method to retrieve the UseAltPhHomeIPAddr attribute, and to set it.
      /// </summary>
      public bool UseAltPhHomeIPAddr
      {
         set
         {
            // Same 1 and 0 pair in setter and getter as the other flags.
            SetAttributeBool(ATTRIBUTE_UseAltPhHomeIPAddr, value, 1, 0);
         }
         get
         {
            return GetAttributeBool(ATTRIBUTE_UseAltPhHomeIPAddr, 1, 0, false);
         }
      }

      /// <summary>
      /// Method to retrieve the UsePhHomeProxy attribute, and to set it.
      /// </summary>
      public bool UsePhHomeProxy
      {
         set
         {
            // Same 1 and 0 pair in setter and getter as the other flags.
            SetAttributeBool(ATTRIBUTE_UsePhHomeProxy, value, 1, 0);
         }
         get
         {
            return GetAttributeBool(ATTRIBUTE_UsePhHomeProxy, 1, 0, false);
         }
      }

      /// <summary>
      /// Method to retrieve the PhHomeProxyString attribute, and to set it.
      /// </summary>
      public string PhHomeProxyString
      {
         set
         {
            SetAttributeString(ATTRIBUTE_PhHomeProxyString, value);
         }
         get
         {
            return GetAttributeString(ATTRIBUTE_PhHomeProxyString);
         }
      }

      /// <summary>
      /// Method to retrieve the PhHomeProxyUsername attribute, and to set it.
      /// </summary>
      public string PhHomeProxyUsername
      {
         set
         {
            SetAttributeString(ATTRIBUTE_PhHomeProxyUsername, value);
         }
         get
         {
            return GetAttributeString(ATTRIBUTE_PhHomeProxyUsername);
         }
      }

      /// <summary>
      /// Method to retrieve the PhHomeProxyPassword attribute, and to set it.
      /// </summary>
      public string PhHomeProxyPassword
      {
         set
         {
            // Read and written as a plain attribute string, like the proxy user name.
            SetAttributeString(ATTRIBUTE_PhHomeProxyPassword, value);
         }
         get
         {
            return GetAttributeString(ATTRIBUTE_PhHomeProxyPassword);
         }
      }

      /// <summary>
      /// Method to retrieve the AltPhHomeIPPort attribute, and to set it.
      /// </summary>
      public int AltPhHomeIPPort
      {
         set
         {
            // Plain int with no range check, like ManagementServerPort.
            SetAttributeInt(ATTRIBUTE_AltPhHomeIPPort, value);
         }
         get
         {
            return GetAttributeInt(ATTRIBUTE_AltPhHomeIPPort);
         }
      }

      /// <summary>
      /// The MethodManifest for the DiskInfo Method.
      /// </summary>
      public static readonly string METHOD_DiskInfo = "DiskInfo";

      /// <summary>
      /// The MethodManifest for the GenNewCerts Method.
      /// </summary>
      public static readonly string METHOD_GenNewCerts = "GenNewCerts";

      /// <summary>
      /// The MethodManifest for the PhBMCLogs Method.
      /// </summary>
      public static readonly string METHOD_PhBMCLogs = "PhBMCLogs";

      /// <summary>
      /// The MethodManifest for the TestEmail Method.
      /// </summary>
      public static readonly string METHOD_TestEmail = "TestEmail";

      /// <summary>
      /// The MethodManifest for the TestPHome Method.
      /// </summary>
      public static readonly string METHOD_TestPHome = "TestPHome";
      #endregion
   }
}

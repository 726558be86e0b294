using StorageCenterAPI.XML;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.MC
{
   /// <summary>
   /// Class to hold MCTest data. This class is meant to aid with testing the web services connection to the Storage Center.
   /// </summary>
   public class MCTestObject : GalnorenObject
   {
      #region Fields and Constants

      /// <summary>
      /// The web services object type for this class.
      /// Used for error handling, should be set in inheriting classes.
      /// </summary>
      protected static readonly string OBJECT_TYPE = "MCTEST";

      /// <summary>
      /// The web services object subtype for this class.
      /// Used for error handling, should be set in inheriting classes.
      /// </summary>
      protected static readonly string OBJECT_SUBTYPE = null;

      /// <summary>
      /// The Key attribute in the XML which encompasses all of the data for this classe's type of object.
      /// </summary>
      protected static readonly string OBJECT_XML_KEY = "MCTest";

      /// <summary>
      /// The TestData attribute of this class.
      /// </summary>
      public static readonly string ATTRIBUTE_TestData = "TestData";

      /// <summary>
      /// The MethodManifest for the GetTestData Method.
      /// </summary>
      public static readonly string METHOD_GetTestData = "GetTestData";
      #endregion

      #region Base Class Overrides

      /// <summary>
      /// Method to retrive the object type for this class to aid with error reporting.
      /// </summary>
      /// <returns>The object type for this class.</returns>
      protected override string GetObjectType()
      {
         // This string also goes to GetBulkInternal and CallMethod as the request type. Changing
         // it changes what the Storage Center is asked for, not only the error text.
         return OBJECT_TYPE;
      }

      /// <summary>
      /// Method to retrive the object subtype for this class to aid with error reporting.
      /// </summary>
      /// <returns>The object subtype, or <code>null</code> if the object type has no subtype.</returns>
      protected override string GetObjectSubtype()
      {
         // Null means requests and error reports for MCTest carry no subtype.
         return OBJECT_SUBTYPE;
      }

      /// <summary>
      /// Retrieves a list of attributes needed to uniquely identify an object of this class.
      /// </summary>
      /// <returns>Returns an empty list as there is no instantiated object to be retrieved.</returns>
      protected override List<string> GetKeyAttributes()
      {
         // There are no key attributes, so Get takes the first object of an unfiltered GetBulk
         // instead of filtering by key.
         return new List<string>();
      }
      #endregion
      #region Constructors

      /// <summary>
      /// Constructor. Do not directly instantiate this class, use Get or GetBulk instead.
      /// </summary>
      /// <param name="iNodes">The raw XML data to populate the values.</param>
      private MCTestObject(XmlNodeList iNodes)
         : base(iNodes)
      {
      }
      #endregion
      #region static methods

      /// <summary>
      /// Gets a single MCTestObject from the Storage Center. Recommended for noninteractive debugging only.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <returns>An instance of the class.</returns>
      public static MCTestObject Get(StorageCenter iSystemCom)
      {
         // Unfiltered, synchronous fetch with no attribute list.
         List<MCTestObject> objs = GetBulk(iSystemCom);
         MCTestObject retVal = null;
         //MCTest needs no attributes to retrieve it and is guaranteed to be the only one
         if (objs != null && objs.Count > 0)
         {
            // Only the first object is kept; any further objects in the list are dropped.
            retVal = objs[0];
         }

         // Null when GetBulk returned null or an empty list, so callers must check before use.
         return retVal;
      }

      /// <summary>
      /// Returns multiple MCTestObject's from the Storage Center. Recommended for noninteractive debugging only..
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <param name="iAttributes">The attributes to query for.</param>
      /// <param name="iFilter">The filter to use when querying for the set of MCTestObject's, or null to retrieve all of them.</param>
      /// <param name="iDoAsync">Flag for whether to retrieve this information synchronously or asynchronously. Should default to false for getter methods.</param>
      /// <returns>A List of MCTestObject class instances.</returns>
      public static List<MCTestObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
      {
         // Starts empty, so a query that yields no node lists returns an empty list rather than
         // null.
         List<MCTestObject> retVal = new List<MCTestObject>();
         List<XmlNodeList> objects = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE,
             OBJECT_SUBTYPE, OBJECT_XML_KEY);
         foreach (XmlNodeList objData in objects)
         {
            // One object per node list, kept in the order GetBulkInternal returned them.
            retVal.Add(new MCTestObject(objData));
         }
         return retVal;
      }

      /// <summary>
      /// Returns multiple MCTestObject's from the Storage Center. Recommended for noninteractive debugging only.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <param name="iDoAsync">Flag for whether to retrieve this information synchronously or asynchronously. Should default to false for getter methods.</param>
      /// <returns>A List of MCTestObject class instances.</returns>
      public static List<MCTestObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
      {
         // Null attributes and null filter; only the async flag is passed through.
         return GetBulk(iSystemCom, null, null, iDoAsync);
      }

      /// <summary>
      /// Gets multiple MCTestObject's from the Storage Center.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <param name="iFilter">The filter to use when querying for the set of MCTestObject's, or null to retrieve all of them.</param>
      /// <returns>A List of MCTestObject class instances.</returns>
      public static List<MCTestObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
      {
         // Null attributes, synchronous; only the filter is passed through.
         return GetBulk(iSystemCom, null, iFilter, false);
      }

      /// <summary>
      /// Returns multiple MCTestObject's from the Storage Center.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <param name="iAttributes">The attributes to query for.</param>
      /// <returns>A List of MCTestObject class instances.</returns>
      public static List<MCTestObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
      {
         return GetBulk(iSystemCom, iAttributes, null, false);
      }

      /// <summary>
      /// Returns multiple MCTestObject's from the Storage Center.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to get data from.</param>
      /// <returns>A List of MCTestObject class instances.</returns>
      public static List<MCTestObject> GetBulk(StorageCenter iSystemCom)
      {
         return GetBulk(iSystemCom, null, null, false);
      }

      /// <summary>
      /// Method to run the IOTraceOn command for testing web services connectivity.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to run this command on.</param>
      /// <returns>Returns true if the command executed without error.</returns>
      public static bool IOTraceOn(StorageCenter iSystemCom)
      {
         // This is a static call with an empty argument dictionary, so no fetched instance is
         // needed. Any error code other than NoError gives false.
         return NorvaNorFactory.CallMethod(iSystemCom, OBJECT_TYPE, new Dictionary<string, string>(), "IOTraceOn").
            ErrorCode == ErrorCode.NoError;
      }

      #endregion
      #region class methods

      /// <summary>
      /// Returns MCTest data. This is NOT a user command.
      /// </summary>
      /// <param name="iSystemCom">The Storage Center to run this command on</param>
      /// <returns>True if the command executed correctly, false if it did not.</returns>
      public bool GetTestData(StorageCenter iSystemCom)
      {
         // Unlike IOTraceOn, this runs on an instance, so the object must first be obtained
         // through Get or GetBulk.
         return RunMethod(iSystemCom, METHOD_GetTestData);
      }

      #endregion
      #region accessors

      /// <summary>
      /// The TestData attribute of this object.
      /// </summary>
      public string TestData
      {
         get
         {
            // Read-only; there is no setter for TestData.
            return GetAttributeString(ATTRIBUTE_TestData);
         }
      }
      #endregion
   }
}

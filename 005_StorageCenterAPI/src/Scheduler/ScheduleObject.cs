using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Scheduler
{
    /// <summary>
    /// Provides an interface for the Schedule class part of the Storage Center API
    /// </summary>
    public class ScheduleObject : GalnorenObject
    {
        /// <summary>
        /// SCHEDULE has no subtype, so an empty subtype is passed with every request.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "SCHEDULE";
        protected static readonly string OBJECT_SUBTYPE = "";
        /// <summary>
        /// Element name of each schedule inside an XML result. Create and the bulk queries both
        /// split results on this key.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "MCSchedule";

        // Attribute Defintions

        public static readonly string ATTRIBUTE_Date                        = "Date";
        public static readonly string ATTRIBUTE_Day                         = "Day";
        public static readonly string ATTRIBUTE_EndDateTime                 = "EndDateTime";
        public static readonly string ATTRIBUTE_EndTime                     = "EndTime";
        public static readonly string ATTRIBUTE_Index                       = "Index";
        public static readonly string ATTRIBUTE_IntervalUnit                = "IntervalUnit";
        public static readonly string ATTRIBUTE_IntervalValue               = "IntervalValue";
        public static readonly string ATTRIBUTE_Month                       = "Month";
        public static readonly string ATTRIBUTE_NoDelete                    = "NoDelete";
        public static readonly string ATTRIBUTE_StartDate                   = "StartDate";
        public static readonly string ATTRIBUTE_StartDateTime               = "StartDateTime";
        public static readonly string ATTRIBUTE_StartTime                   = "StartTime";
        public static readonly string ATTRIBUTE_Week                        = "Week";



        // GalnorenObject class functions --- 

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Index alone identifies a schedule. Get builds its filter from it, and the generic delete
        /// presumably addresses the object by it.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<String>() { ATTRIBUTE_Index };
        }


        /// <summary>
        /// Constructor is private. Use static Get and GetBulk functions provided in the class
        /// </summary>
        private ScheduleObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }



        // Class-Specific Factory Functions ---    

        /// <summary>
        /// Provides individual access to a single object
        /// </summary>
        /// <param name="iSystemCom">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iIndex">The Index attribute of the desired instance</param>
        /// <returns></returns>
        public static ScheduleObject Get(StorageCenter iSystemCom, UInt32 iIndex, params string[] attributes)
        {
            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(1);
            // Index is sent as a decimal string, for example 7 becomes "7".
            attributeFilter.Add(ATTRIBUTE_Index, iIndex.ToString());

            // Passing no attribute names leaves the attribute list to GetInternal.
            return GetInternal<ScheduleObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, attributeFilter, attributes);
        }

        /// <summary>
        /// Gets a list of objects from Storage Center using the supplied parameters
        /// </summary>
        /// <param name="iSystemCom">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iAttributes">The list of attributes which API users want Storage Center to return for each object</param>
        /// <param name="iFilter">The filter against which Storage Center is requested to filter return values, based on a C# Dictionary<string, string></param>
        /// <returns></returns>
        public static List<ScheduleObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            List<ScheduleObject> outList = new List<ScheduleObject>();

            // Return all results in their simplest form
            List<System.Xml.XmlNodeList> xmlNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // Convert all results to the desired format and return
            foreach (System.Xml.XmlNodeList iNodes in xmlNodes)
                outList.Add(new ScheduleObject(iNodes));

            return outList;
        }

        /// <summary>
        /// Gets a list of objects from Storage Center using default request parameters
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <returns></returns>
        public static List<ScheduleObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, null, null, iDoSync);
        }


        /// <summary>
        /// Gets a list of objects from Storage Center using the supplied attribute filter
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iFilter">The filter against which Storage Center is requested to filter return values, based on a C# Dictionary<string, string></param>
        /// <returns></returns>
        public static List<ScheduleObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets a list of objects from Storage Center using the supplied attribute list
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iAttributes">The list of attributes which API users want Storage Center to return for each object</param>
        /// <returns></returns>
        public static List<ScheduleObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }


        /// <summary>
        /// Gets a list of objects from Storage Center using default request parameters
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <returns></returns>
        public static List<ScheduleObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Gets a list of objects from Storage Center using the supplied parameters and performing case-sensitive matching using RegExe
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iFilter"></param>
        /// <returns></returns>
        public static List<ScheduleObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            // Always runs synchronously and requests all attributes. An empty filter list is
            // handed on unchanged.
            List<ScheduleObject> outList = new List<ScheduleObject>();

            // Return all results in their simplest form
            List<System.Xml.XmlNodeList> xmlNodes = GetBulkInternalRegEx(iSystemCom, null, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // Convert all results to the desired format and return
            foreach (System.Xml.XmlNodeList iNodes in xmlNodes)
                outList.Add(new ScheduleObject(iNodes));

            return outList;
        }



        /// <summary>
        /// Creates an instance of this object type
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iStartDateTime"></param>
        /// <param name="iEndDateTime"></param>
        /// <param name="iStartDate"></param>
        /// <param name="iStartTime"></param>
        /// <param name="iEndTime"></param>
        /// <param name="iMonth"></param>
        /// <param name="iDate"></param>
        /// <param name="iWeek"></param>
        /// <param name="iIntervalUnit"></param>
        /// <param name="iIntervalValue"></param>
        /// <param name="iNoDelete"></param>
        /// <returns></returns>
        public static ScheduleObject Create(StorageCenter iSystemCom, string iStartDateTime, string iEndDateTime, string iStartDate, string iStartTime, string iEndTime, string iMonth, string iDate, string iWeek, UInt32 iIntervalUnit, UInt32 iIntervalValue, bool iNoDelete)
        {
            // Eleven entries, one per argument. Adding another attribute means raising this
            // capacity and adding it here.
            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(11);

            attributeFilter.Add(ATTRIBUTE_StartDateTime,    iStartDateTime);
            attributeFilter.Add(ATTRIBUTE_EndDateTime,      iEndDateTime);
            attributeFilter.Add(ATTRIBUTE_Month,            iMonth);
            attributeFilter.Add(ATTRIBUTE_StartTime,        iStartTime);
            attributeFilter.Add(ATTRIBUTE_Date,             iDate);
            attributeFilter.Add(ATTRIBUTE_Week,             iWeek);
            // Interval unit and value are sent as decimal strings, for example unit 2 and value 15
            // become "2" and "15".
            attributeFilter.Add(ATTRIBUTE_IntervalUnit,     Convert.ToString(iIntervalUnit));
            attributeFilter.Add(ATTRIBUTE_IntervalValue,    Convert.ToString(iIntervalValue));
            attributeFilter.Add(ATTRIBUTE_StartDate,        iStartDate);
            attributeFilter.Add(ATTRIBUTE_EndTime,          iEndTime);
            // The NoDelete property reads and writes the attribute as 1 or 0, so the flag is sent
            // the same way.
            attributeFilter.Add(ATTRIBUTE_NoDelete,         iNoDelete ? "1" : "0");



            // The array assigns the new schedule's Index. The returned object is the only way to
            // learn it.
            XMLResult result = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, attributeFilter);

            ScheduleObject outObj = null;

            // The method returns null if the call fails, the array reports an error, or the result
            // holds no schedule element.
            if (result != null && result.ErrorCode == ErrorCode.NoError)
            {
                List<System.Xml.XmlNodeList> xmlNodes = result.GetChildNodes(OBJECT_XML_KEY);

                if (xmlNodes != null && xmlNodes.Count > 0)
                {
                    // Only the first returned schedule element is used.
                    outObj = new ScheduleObject(xmlNodes[0]);
                }
            }

            return outObj;
        }

        public bool DeleteObject(StorageCenter iSystemCom)
        {
            return DeleteObjectGeneric(iSystemCom);
        }


        /// <summary>
        /// Deletes every schedule on the array. A failed delete does not stop the loop; the
        /// remaining schedules are still tried.
        /// </summary>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            bool hasWorked = true;

            // Get All Objects
            List<ScheduleObject> scheduleObjects = GetBulk(iSystemCom);

            if (scheduleObjects == null)
            {
                Logger.WriteError("Error getting schedule objects from system");
                return false;
            }

            foreach (ScheduleObject obj in scheduleObjects)
            {
                // The &= keeps running the delete on later objects even after one fails. The
                // overall result is false if any single delete failed.
                hasWorked &= obj.DeleteObject(iSystemCom);
            }
            

            // Returns true when no schedules exist, because the loop never runs.
            return hasWorked;
        }

        // Attributes ---

        public string Date
        {
            get { return GetAttributeString(ATTRIBUTE_Date); }
            set { SetAttributeString(ATTRIBUTE_Date, value); }
        }

        public string Day
        {
            get { return GetAttributeString(ATTRIBUTE_Day); }
            set { SetAttributeString(ATTRIBUTE_Day, value); }
        }

        public string EndDateTime
        {
            get { return GetAttributeString(ATTRIBUTE_EndDateTime); }
            set { SetAttributeString(ATTRIBUTE_EndDateTime, value); }
        }

        public string EndTime
        {
            get { return GetAttributeString(ATTRIBUTE_EndTime); }
            set { SetAttributeString(ATTRIBUTE_EndTime, value); }
        }

        /// <summary>
        /// Read-only because Index is the key assigned by the array.
        /// </summary>
        public UInt32 Index                                      { get { return GetAttributeUInt(ATTRIBUTE_Index); } }


        /// <summary>
        /// The stored number is cast to and from the enum without range checks. An unknown value
        /// from the array becomes an unnamed enum value.
        /// </summary>
        public ScheduleIntervalUnit IntervalUnit
        {
            get { return (ScheduleIntervalUnit)GetAttributeUInt(ATTRIBUTE_IntervalUnit); }
            set { SetAttributeUInt(ATTRIBUTE_IntervalUnit, (UInt32)value); }
        }

        public UInt32 IntervalValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_IntervalValue); }
            set { SetAttributeUInt(ATTRIBUTE_IntervalValue, value); }
        }

        public string Month
        {
            get { return GetAttributeString(ATTRIBUTE_Month); }
            set { SetAttributeString(ATTRIBUTE_Month, value); }
        }

        /// <summary>
        /// The array stores this flag as 1 or 0. A missing value reads as false.
        /// </summary>
        public bool NoDelete
        {
            get { return GetAttributeBool(ATTRIBUTE_NoDelete, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_NoDelete, value, 1, 0); }
        }

        public string StartDate
        {
            get { return GetAttributeString(ATTRIBUTE_StartDate); }
            set { SetAttributeString(ATTRIBUTE_StartDate, value); }
        }

        public string StartDateTime
        {
            get { return GetAttributeString(ATTRIBUTE_StartDateTime); }
            set { SetAttributeString(ATTRIBUTE_StartDateTime, value); }
        }

        public string StartTime
        {
            get { return GetAttributeString(ATTRIBUTE_StartTime); }
            set { SetAttributeString(ATTRIBUTE_StartTime, value); }
        }

        public string Week
        {
            get { return GetAttributeString(ATTRIBUTE_Week); }
            set { SetAttributeString(ATTRIBUTE_Week, value); }
        }
    }
}

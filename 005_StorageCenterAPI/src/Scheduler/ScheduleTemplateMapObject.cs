using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Scheduler
{
    /// <summary>
    /// Provides an interface for the TemplateMap class part of the Storage Center API
    /// </summary>
    public class ScheduleTemplateMapObject : GalnorenObject
    {
        /// <summary>
        /// TEMPLATE_MAP has no subtype, so an empty subtype is passed with every request.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "TEMPLATE_MAP";
        protected static readonly string OBJECT_SUBTYPE = "";
        /// <summary>
        /// Element name of each link inside an XML result. Create and the bulk queries both split
        /// results on this key.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "MCSchedTemplateMap";

        // Attribute Defintions

        public static readonly string ATTRIBUTE_Name                        = "Name";
        public static readonly string ATTRIBUTE_Priority                    = "Priority";
        public static readonly string ATTRIBUTE_ScheduleIndex               = "ScheduleIndex";
        public static readonly string ATTRIBUTE_TemplateIndex               = "TemplateIndex";
        public static readonly string ATTRIBUTE_TimeToLive                  = "TimeToLive";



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
        /// A link is identified by the pair of template index and schedule index. Get filters on
        /// both.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<String>() 
            {
                ATTRIBUTE_TemplateIndex,
                ATTRIBUTE_ScheduleIndex
            };
        }


        /// <summary>
        /// Constructor is private. Use static Get and GetBulk functions provided in the class
        /// </summary>
        private ScheduleTemplateMapObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }



        // Class-Specific Factory Functions ---    

        /// <summary>
        /// Provides individual access to a single object
        /// </summary>
        /// <param name="iSystemCom">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iTemplateIndex">The TemplateIndex attribute of the desired instance</param>
        /// <param name="iScheduleIndex">The ScheduleIndex attribute of the desired instance</param>
        /// <returns></returns>
        public static ScheduleTemplateMapObject Get(StorageCenter iSystemCom, uint iTemplateIndex, uint iScheduleIndex, params string[] attributes)
        {

            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(2);
            // Both indexes are sent as decimal strings, for example template 4 and schedule 9
            // become "4" and "9".
            attributeFilter.Add(ATTRIBUTE_TemplateIndex, iTemplateIndex.ToString());
            attributeFilter.Add(ATTRIBUTE_ScheduleIndex, iScheduleIndex.ToString());

            return GetInternal<ScheduleTemplateMapObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, attributeFilter, attributes);
        }

        /// <summary>
        /// Gets a list of objects from Storage Center using the supplied parameters
        /// </summary>
        /// <param name="iSystemCom">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iAttributes">The list of attributes which API users want Storage Center to return for each object</param>
        /// <param name="iFilter">The filter against which Storage Center is requested to filter return values, based on a C# Dictionary<string, string></param>
        /// <returns></returns>
        public static List<ScheduleTemplateMapObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            List<ScheduleTemplateMapObject> outList = new List<ScheduleTemplateMapObject>();

            // Return all results in their simplest form
            List<System.Xml.XmlNodeList> xmlNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // Convert all results to the desired format and return
            foreach (System.Xml.XmlNodeList iNodes in xmlNodes)
                outList.Add(new ScheduleTemplateMapObject(iNodes));

            return outList;
        }

        /// <summary>
        /// Gets a list of objects from Storage Center using default request parameters
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <returns></returns>
        public static List<ScheduleTemplateMapObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, null, null, iDoSync);
        }


        /// <summary>
        /// Gets a list of objects from Storage Center using the supplied attribute filter
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iFilter">The filter against which Storage Center is requested to filter return values, based on a C# Dictionary<string, string></param>
        /// <returns></returns>
        public static List<ScheduleTemplateMapObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Gets a list of objects from Storage Center using the supplied attribute list
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <param name="iAttributes">The list of attributes which API users want Storage Center to return for each object</param>
        /// <returns></returns>
        public static List<ScheduleTemplateMapObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }


        /// <summary>
        /// Gets a list of objects from Storage Center using default request parameters
        /// </summary>
        /// <param name="iSystemObj">An instance of the GalnorenAPI class used to communicate with the debicted Storage Center</param>
        /// <returns></returns>
        public static List<ScheduleTemplateMapObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Creates an instance of this object type
        /// </summary>
        /// <param name="iSystemCom"></param>
        /// <param name="iScheduleIndex"></param>
        /// <param name="iTemplateIndex"></param>
        /// <param name="iName"></param>
        /// <param name="iPriority"></param>
        /// <param name="iTimeToLive"></param>
        /// <returns></returns>
        public static ScheduleTemplateMapObject Create(StorageCenter iSystemCom, UInt32 iScheduleIndex, UInt32 iTemplateIndex, string iName, UInt32 iPriority, UInt32 iTimeToLive)
        {
            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(5);

            attributeFilter.Add(ATTRIBUTE_ScheduleIndex,    Convert.ToString(iScheduleIndex));
            attributeFilter.Add(ATTRIBUTE_TemplateIndex,    Convert.ToString(iTemplateIndex));
            attributeFilter.Add(ATTRIBUTE_Name,             iName);
            attributeFilter.Add(ATTRIBUTE_TimeToLive,       Convert.ToString(iTimeToLive));

            // A priority of 0 leaves the attribute out of the request, so the array's own default
            // applies. This also means 0 can never be sent explicitly.
            if (iPriority != 0)
                attributeFilter.Add(ATTRIBUTE_Priority,         Convert.ToString(iPriority));



            // The returned object reflects what the array stored, not just the values sent.
            XMLResult result = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, attributeFilter);

            ScheduleTemplateMapObject outObj = null;

            // The method returns null if the call fails, the array reports an error, or no link
            // element comes back.
            if (result != null && result.ErrorCode == ErrorCode.NoError)
            {
                List<System.Xml.XmlNodeList> xmlNodes = result.GetChildNodes(OBJECT_XML_KEY);

                if (xmlNodes != null && xmlNodes.Count > 0)
                {
                    outObj = new ScheduleTemplateMapObject(xmlNodes[0]);
                }
            }

            return outObj;
        }

        public bool DeleteObject(StorageCenter iSystemCom)
        {
            return DeleteObjectGeneric(iSystemCom);
        }


        /// <summary>
        /// Deletes every schedule-to-template link on the array. Each failure clears the result,
        /// but the loop keeps going.
        /// </summary>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            bool hasWorked = true;

            // Get All Objects
            List<ScheduleTemplateMapObject> scheduleObjects = GetBulk(iSystemCom);

            if (scheduleObjects == null)
            {
                Logger.WriteError("Error getting schedule map objects from system");
                return false;
            }

            foreach (ScheduleTemplateMapObject obj in scheduleObjects)
            {
                // The &= keeps running the delete on later links even after one fails. The overall
                // result is false if any single delete failed.
                hasWorked &= obj.DeleteObject(iSystemCom);
            }


            // Returns true when no links exist, because the loop never runs.
            return hasWorked;
        }


        public string Name
        {
            get { return GetAttributeString(ATTRIBUTE_Name); }
            set { SetAttributeString(ATTRIBUTE_Name, value); }
        }

        public UInt32 Priority
        {
            get { return GetAttributeUInt(ATTRIBUTE_Priority); }
            set { SetAttributeUInt(ATTRIBUTE_Priority, value); }
        }

        /// <summary>
        /// Read-only because these two indexes form the key that identifies the link.
        /// </summary>
        public UInt32 ScheduleIndex                             { get { return GetAttributeUInt(ATTRIBUTE_ScheduleIndex); } }
        public UInt32 TemplateIndex                             { get { return GetAttributeUInt(ATTRIBUTE_TemplateIndex); } }

        public UInt32 TimeToLive
        {
            get { return GetAttributeUInt(ATTRIBUTE_TimeToLive); }
            set { SetAttributeUInt(ATTRIBUTE_TimeToLive, value); }
        }
    }
}

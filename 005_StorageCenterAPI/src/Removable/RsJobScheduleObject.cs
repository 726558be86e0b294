using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Removable
{
    /// <summary>
    /// A class to handle access to RSJOBSCHEDULE objects
    /// </summary>
    public class RsJobScheduleObject : GalnorenObject
    {
        /// <summary>
        /// Storage for GetObjectType to ensure only one 
        /// string object is made for the object type
        /// </summary>
        protected static readonly string OBJECT_TYPE = "RSJOBSCHEDULE";

        /// <summary>
        /// Storage for GetObjectSubtype to ensure only one
        /// string object is made for the object subtype
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = null;

        /// <summary>
        /// Storage for GetObjectXMLKey to ensure only one 
        /// string object is made for the object xml helper key
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "RSJobSchedule";

        /// <summary>
        /// Gets the CanRun attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_CanRun = "CanRun";

        /// <summary>
        /// Gets the CountValue attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_CountValue = "CountValue";

        /// <summary>
        /// Gets the Index attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_Index = "Index";

        /// <summary>
        /// Gets the JobMaxCount attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_JobMaxCount = "JobMaxCount";

        /// <summary>
        /// Gets the Name attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_Name = "Name";

        /// <summary>
        /// Gets the ParallelRequestCount attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_ParallelRequestCount = "ParallelRequestCount";

        /// <summary>
        /// Gets the Schedule attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_Schedule = "Schedule";

        /// <summary>
        /// Gets the ScheduleDebug attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_ScheduleDebug = "ScheduleDebug";

        /// <summary>
        /// Gets the object type for a RsJobScheduleObject object
        /// </summary>
        protected override string GetObjectType()
        {
            // Returned by the override so the base class can address this object kind without a
            // copy of the type string. Changing the literal changes which object type every
            // base-class request names.
            return OBJECT_TYPE;
        }

        /// <summary>
        /// Gets the (null in case) subtype for a RsJobScheduleObject object
        /// </summary>
        protected override string GetObjectSubtype()
        {
            // The type has no subtype. Null is the stored value here and is passed on unchanged to
            // GetInternal, GetBulkInternal and CreateObject.
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Defines the base key attributes of RsJobScheduleObject
        /// for GetInternal & NorvaNorFactory.CreateObject usage
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            // Index alone identifies a schedule. Get builds its argument dictionary from this same
            // single key, so the two must stay in step.
            return new List<string>(1) { ATTRIBUTE_Index };
        }

        /// <summary>
        /// Internal constructor.  Only called from helper methods of this class.
        /// Loads values generically.
        /// </summary>
        /// <param name="iNodes">Passed to base object load helper</param>
        private RsJobScheduleObject(XmlNodeList iNodes) : base(iNodes) { }

        /// <summary>
        /// Gets a single RsJobScheduleObject object by its index.
        /// </summary>
        /// <param name="iSystemCom">Passed to base object getter helper</param>
        /// <param name="iIndex">Index of the job schedule</param>
        /// <param name="attributes">Passed to base object getter helper</param>
        /// <returns>RsJobScheduleObject object</returns>
        public static RsJobScheduleObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // Create generic args from passed in arguments specific to this GetInternal method
            Dictionary<string, string> iArgs = new Dictionary<string, string>(1);
            // The key goes over as its decimal text, so a uint of 7 is sent as "7". A key name
            // that is not in GetKeyAttributes would not match the object.
            iArgs.Add(ATTRIBUTE_Index, iIndex.ToString());

            // Call generic GetInternal with arguments and return its return
            return GetInternal<RsJobScheduleObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, iArgs, attributes);
        }

        /// <summary>
        /// Gets a list of RsJobScheduleObject objects.
        /// </summary>
        /// <param name="iSystemCom">Passed to base object getter helper</param>
        /// <param name="iAttributes">Attributes to retrieve</param>
        /// <param name="iFilter">Filter applied to the objects</param>
        /// <param name="iDoAsync">Whether to retrieve the objects asynchronously</param>
        /// <returns>List of RsJobScheduleObject objects that the attributes/filters & sync/async defined.  May be empty.</returns>
        public static List<RsJobScheduleObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // Create temporary storage that will get passed back at the end
            List<RsJobScheduleObject> tmpList = new List<RsJobScheduleObject>();

            // Get bulk list using a general call to GetBulkInternal.  Passed back return value is a processed list of XmlNodeList
            // objects.
            List<XmlNodeList> nodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // If node list is null notify the log... no other processing necessary
            if (nodeLists == null)
            {
                // A null list from GetBulkInternal is only logged. The caller still gets an empty
                // list, never null, so it cannot tell a failed fetch from zero schedules.
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                // Otherwise, iterate over the lists
                foreach (XmlNodeList nodeList in nodeLists)
                {
                    // Add new objects to the temporary return list
                    tmpList.Add(new RsJobScheduleObject(nodeList));
                }
            }

            // Return the updated list (could be empty... =( )
            return tmpList;
        }

        #region Optional arguments get bulk methods

        /// <summary>
        /// Omits attributes and filter by passing null for both. Everything else is left to
        /// GetBulkInternal's defaults.
        /// </summary>
        public static List<RsJobScheduleObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Filter-only form that always fetches synchronously.
        /// </summary>
        public static List<RsJobScheduleObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Attribute-only form with no filter that always fetches synchronously.
        /// </summary>
        public static List<RsJobScheduleObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Fetches with no attribute list, no filter and synchronously.
        /// </summary>
        public static List<RsJobScheduleObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }


        #endregion


        /// <summary>
        /// Creates a schedule and returns the object the system sends back. Returns null when the
        /// result is missing, not Success, or holds no RSJobSchedule node. Callers must check for
        /// null, because no exception reports the failure.
        /// </summary>
        public static RsJobScheduleObject Create(StorageCenter iSystemObj, string schedule, int parallel, int maxJobs)
        {

            // Setup the arguments for object creation
            Dictionary<string, string> iArgs = new Dictionary<string, string>();
            // A null schedule string is still added as a key with a null value. Only the three
            // attributes below are sent, so Name and the other fields must be set after creation.
            iArgs.Add(ATTRIBUTE_Schedule, schedule);
            // The signed int is converted as is, so a negative count is sent as text such as "-1".
            // The read-back ParallelRequestCount property is a uint.
            iArgs.Add(ATTRIBUTE_ParallelRequestCount, Convert.ToString(parallel));
            // This has the same signed-to-text conversion as the parallel count. A value of 0 is
            // sent as "0".
            iArgs.Add(ATTRIBUTE_JobMaxCount, Convert.ToString(maxJobs));

            // Call the create object function
            XMLResult iRes = NorvaNorFactory.CreateObject(iSystemObj, OBJECT_TYPE, OBJECT_SUBTYPE, iArgs);

            // Declare return value
            RsJobScheduleObject outObj = null;

            // Process the result
            if (iRes != null && iRes.ErrorCode == ErrorCode.NoError)
            {
                // Get output object nodes
                List<XmlNodeList> outNodeLists = iRes.GetChildNodes(OBJECT_XML_KEY);

                // Get the value of the output object nodes
                if (outNodeLists != null && outNodeLists.Count > 0)
                {
                    // Only the first returned node list is used. Any extra nodes in the reply are
                    // ignored.
                    outObj = new RsJobScheduleObject(outNodeLists[0]);
                }

            }

            return outObj;
        }

        #region Instance methods

        /// <summary>
        /// Gets a value from this RsJobScheduleObject object (from iSystemCom) specified by
        /// the CanRun attribute.
        /// </summary>
        public bool CanRun
        {
            get 
            {
                // The two numbers are passed as the values to compare the attribute against. The
                // final false is passed as the fallback, so a schedule whose CanRun is absent or
                // unrecognized reads as false.
                return GetAttributeBool(ATTRIBUTE_CanRun, 1, 0, false);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsJobScheduleObject object (from iSystemCom) specified by
        /// the CountValue attribute.
        /// </summary>
        public uint CountValue
        {
            get 
            {
                // This property is read-only here, so CountValue cannot be changed through this
                // object.
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsJobScheduleObject object (from iSystemCom) specified by
        /// the Index attribute.
        /// </summary>
        public uint Index
        {
            get 
            {
                // Index is the key attribute and is read-only. Changing it would detach the object
                // from the record it was fetched by.
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsJobScheduleObject object (from iSystemCom) specified by
        /// the JobMaxCount attribute.
        /// </summary>
        public uint JobMaxCount
        {
            get 
            {
                return GetAttributeUInt(ATTRIBUTE_JobMaxCount);
            }
            set 
            {
                // Unlike the int taken by Create, this takes a uint, so negative values cannot be
                // written through the property.
                SetAttributeUInt(ATTRIBUTE_JobMaxCount, value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsJobScheduleObject object (from iSystemCom) specified by
        /// the Name attribute.
        /// </summary>
        public string Name
        {
            get 
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
            set 
            {
                SetAttributeString(ATTRIBUTE_Name, value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsJobScheduleObject object (from iSystemCom) specified by
        /// the ParallelRequestCount attribute.
        /// </summary>
        public uint ParallelRequestCount
        {
            get 
            {
                return GetAttributeUInt(ATTRIBUTE_ParallelRequestCount);
            }
            set 
            {
                SetAttributeUInt(ATTRIBUTE_ParallelRequestCount, value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsJobScheduleObject object (from iSystemCom) specified by
        /// the Schedule attribute.
        /// </summary>
        public string Schedule
        {
            get 
            {
                return GetAttributeString(ATTRIBUTE_Schedule);
            }
            set 
            {
                SetAttributeString(ATTRIBUTE_Schedule, value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsJobScheduleObject object (from iSystemCom) specified by
        /// the ScheduleDebug attribute.
        /// </summary>
        public string ScheduleDebug
        {
            get 
            {
                return GetAttributeString(ATTRIBUTE_ScheduleDebug);
            }
            set 
            {
                SetAttributeString(ATTRIBUTE_ScheduleDebug, value);
            } 
        }
                
        #endregion

        #region Documented Instance Methods


        /// <summary>
        /// Deletes the rs job schedule object.
        /// </summary>
        /// <param name="iSystemObj">The i system object.</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public bool DeleteObject(StorageCenter iSystemObj)
        {
            // Delete goes through the shared base helper, which locates the record by the key
            // attributes. On failure it reports false rather than throwing.
            return DeleteObjectGeneric(iSystemObj);
        }


        #endregion

    }
}

/*
 * Wraps a RAID rebuild launcher, keyed by controller number, as a typed view over XML attributes.
 * Launchers share the RAID type with devices and extents and are selected by the RebuildLauncher
 * subtype and XML key. Get and GetBulk follow the same pattern as the other RAID classes, and
 * properties read launcher state by attribute name. Wakeup sends the wakeup method through
 * RunMethod along with a one-entry controller dictionary.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.RAID
{
    public class RAIDRebuildLauncherObject : GalnorenObject
    {
        #region Constant values/methods

        #region Object types/Attributes

        protected static readonly string OBJECT_TYPE = "RAID";
        /// <summary>
        /// The subtype and the XML key use the same text.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = "RebuildLauncher";
        protected static readonly string OBJECT_XML_KEY = "RebuildLauncher";

        public static readonly string ATTRIBUTE_Controller = "Controller";
        public static readonly string ATTRIBUTE_LastLaunchTime = "LastLaunchTime";
        public static readonly string ATTRIBUTE_LockAcquired = "LockAcquired";
        public static readonly string ATTRIBUTE_Running = "Running";

        #endregion

        #region Methods

        public static readonly string METHOD_wakeup = "wakeup";
        #endregion

        #endregion

        #region GalnorenObject Overrides

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Controller is the only key attribute, the same one that Get and Wakeup put in their
        /// dictionaries.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>()
                {
                    ATTRIBUTE_Controller
                };
        }
        #endregion

        #region Constructor

        private RAIDRebuildLauncherObject(XmlNodeList iNodes)
            : base(iNodes)
        {
            
        }
        #endregion

        #region Get Methods

        /// <summary>
        /// The controller number becomes its decimal string; for example, 1 is sent as Controller =
        /// "1".
        /// </summary>
        public static new RAIDRebuildLauncherObject Get(StorageCenter iSystemCom, uint iControllerIndex, params string[] attributes)
        {
            Dictionary<string, string> testObj = new Dictionary<string, string>(1);
            testObj.Add(ATTRIBUTE_Controller, iControllerIndex.ToString());
            return GetInternal<RAIDRebuildLauncherObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, testObj, attributes);
        }

        /// <summary>
        /// The other overloads call this form, wrapping each returned node list in order. An empty
        /// result gives an empty list.
        /// </summary>
        public static new List<RAIDRebuildLauncherObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {

            List<XmlNodeList> temp = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            List<RAIDRebuildLauncherObject> returnValue = new List<RAIDRebuildLauncherObject>();
            foreach (XmlNodeList xnl in temp)
            {
                returnValue.Add(new RAIDRebuildLauncherObject(xnl));
            }

            return returnValue;
        }

        /// <summary>
        /// Passes null attributes and filter; the caller chooses async.
        /// </summary>
        public static new List<RAIDRebuildLauncherObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Passes the filter only, synchronously.
        /// </summary>
        public static new List<RAIDRebuildLauncherObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Passes the attribute list only, synchronously.
        /// </summary>
        public static new List<RAIDRebuildLauncherObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Passes null attributes and filter, synchronously.
        /// </summary>
        public static new List<RAIDRebuildLauncherObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Unlike the device operations, this passes RunMethod a one-entry dictionary. The
        /// dictionary is built from the iController argument, not from this instance's Controller
        /// property. Convert.ToString gives the same decimal text as ToString.
        /// </summary>
        public bool Wakeup(StorageCenter iSystemCom, uint iController)
        {
            Dictionary<string, string> testObj = new Dictionary<string, string>(1);
            testObj.Add(ATTRIBUTE_Controller, Convert.ToString(iController));
            return RunMethod(iSystemCom, METHOD_wakeup, testObj);
        }

        #endregion

        #region Properties

        public uint Controller
        {
            get {return GetAttributeUInt(ATTRIBUTE_Controller); }
        }

        public string LastLaunchTime
        {
            get { return GetAttributeString(ATTRIBUTE_LastLaunchTime); }
        }
        /// <summary>
        /// Converts LastLaunchTime through TimestampToDate on every read.
        /// </summary>
        public DateTime LastLaunchTimeDate
        {
            get { return TimestampToDate(LastLaunchTime); }
        }


        public bool LockAcquired
        {
            get { return GetAttributeBool(ATTRIBUTE_LockAcquired); }
        }

        public bool Running 
        {
            get { return GetAttributeBool(ATTRIBUTE_Running); }
        }

        #endregion
    }
}

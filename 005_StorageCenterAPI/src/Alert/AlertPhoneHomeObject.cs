/*
 * Wraps records of type ALERT, subtype ALERT_PHOME, read under the XML key AlertHomePhone and
 * keyed by ControllerIndex and Index. Get fetches one record and GetBulk fetches a list; both pass
 * the class constants to the base helpers and build instances through the private constructor.
 * Deletion comes in two forms. The static DeleteAll fetches every record and deletes each through
 * DeleteObject, while DeleteAllMethod asks the system to run its DeleteAll method through
 * RunMethod on one instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Alert
{
    public class AlertPhoneHomeObject : GalnorenObject
    {
        #region Class Constants

        protected static readonly string OBJECT_TYPE = "ALERT";
        protected static readonly string OBJECT_SUBTYPE = "ALERT_PHOME";
        protected static readonly string OBJECT_XML_KEY = "AlertHomePhone";

        #endregion //Class Constants

        #region Class Properties

        public static readonly string ATTRIBUTE_Category = "Category";
        public static readonly string ATTRIBUTE_ControllerID = "ControllerID";
        public static readonly string ATTRIBUTE_ControllerIndex = "ControllerIndex";
        public static readonly string ATTRIBUTE_Correlate = "Correlate";
        public static readonly string ATTRIBUTE_EventGroup = "EventGroup";
        public static readonly string ATTRIBUTE_EventType = "EventType";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Message = "Message";
        public static readonly string ATTRIBUTE_Severity = "Severity";

        #endregion //Class Properties

        #region Class Methods

        /// <summary>
        /// Used only by DeleteAllMethod; the static DeleteAll does not use it.
        /// </summary>
        public static readonly string METHOD_DeleteAll = "DeleteAll";

        #endregion //Class Methods

        #region Protected Methods

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override String GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            // Both key attributes are read-only properties below, and Get supplies both.
            return new List<string>(2) { ATTRIBUTE_ControllerIndex, ATTRIBUTE_Index };

        }

        #endregion //Protected Methods

        #region Private Methods

        private AlertPhoneHomeObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #endregion //Private Methods

        #region Public Methods

        #region Static Methods

        /// <summary>
        /// For controller 2 and index 5 the key dictionary is {ControllerIndex: "2", Index: "5"}.
        /// </summary>
        public static AlertPhoneHomeObject Get(StorageCenter iSystemCom, uint iControllerIndex, int iIndex, params string[] attributes)
        {
            Dictionary<string, string> tKeyAttributes = new Dictionary<string, string>(2);
            tKeyAttributes.Add(ATTRIBUTE_ControllerIndex, Convert.ToString(iControllerIndex));
            tKeyAttributes.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<AlertPhoneHomeObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, tKeyAttributes, attributes);
        }

        /// <summary>
        /// Each XmlNodeList from GetBulkInternal becomes one object, in yield order. No node lists
        /// gives an empty list.
        /// </summary>
        public static List<AlertPhoneHomeObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<AlertPhoneHomeObject> tNewObjs = new List<AlertPhoneHomeObject>();

            foreach (XmlNodeList tNodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                tNewObjs.Add(new AlertPhoneHomeObject(tNodes));
            }

            return tNewObjs;
        }

        /// <summary>
        /// The shorter overloads forward with null for omitted attributes and filter and false for
        /// iDoAsync.
        /// </summary>
        public static List<AlertPhoneHomeObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<AlertPhoneHomeObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<AlertPhoneHomeObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<AlertPhoneHomeObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion //Static Methods

        public bool DeleteObject(StorageCenter iSystemCom)
        {
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// The non-short-circuit &amp;= keeps deleting after a failure. Returns true only if every
        /// delete succeeds, and true when there is nothing to delete.
        /// </summary>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            bool tRet = true;
            List<AlertPhoneHomeObject> tObjs = GetBulk(iSystemCom);

            if (tObjs == null)
            {
                Logger.WriteError("Error getting alert phone home objects from system");
                return false;
            }

            foreach (AlertPhoneHomeObject tObj in tObjs)
            {
                tRet &= tObj.DeleteObject(iSystemCom);
            }

            return tRet;
        }

        /// <summary>
        /// Needs an existing instance because RunMethod is an instance call. Unlike DeleteAll, it
        /// sends one method request rather than one delete per record.
        /// </summary>
        public bool DeleteAllMethod(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_DeleteAll);
        }

        #endregion //Public Methods

        #region Object Properties

        public int Category
        {
            get { return GetAttributeInt(ATTRIBUTE_Category); }
            set { SetAttributeInt(ATTRIBUTE_Category, value); }
        }

        public uint ControllerID
        {
            get { return GetAttributeUInt(ATTRIBUTE_ControllerID); }
            set { SetAttributeUInt(ATTRIBUTE_ControllerID, value); }
        }

        public uint ControllerIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_ControllerIndex); }
        }

        /// <summary>
        /// Read and written as an unsigned value through the UInt helpers.
        /// </summary>
        public uint Correlate
        {
            get { return GetAttributeUInt(ATTRIBUTE_Correlate); }
            set { SetAttributeUInt(ATTRIBUTE_Correlate, value); }
        }

        public int EventType
        {
            get { return GetAttributeInt(ATTRIBUTE_EventType); }
            set { SetAttributeInt(ATTRIBUTE_EventType, value); }
        }

        public int EventGroup
        {
            get { return GetAttributeInt(ATTRIBUTE_EventGroup); }
            set { SetAttributeInt(ATTRIBUTE_EventGroup, value); }
        }

        public int Index
        {
            get { return GetAttributeInt(ATTRIBUTE_Index); }
        }

        public String Message
        {
            get { return GetAttributeString(ATTRIBUTE_Message); }
            set { SetAttributeString(ATTRIBUTE_Message, value); }
        }

        public int Severity
        {
            get { return GetAttributeInt(ATTRIBUTE_Severity); }
            set { SetAttributeInt(ATTRIBUTE_Severity, value); }
        }

        #endregion //Object Properties

    }
}

/*
 * Represents an alert history record of type ALERT, read under the XML key AlertHist and keyed by
 * ControllerIndex plus Index. Get and GetBulk send key or filter values with the class constants
 * to GetInternal or GetBulkInternal, and each returned XmlNodeList becomes an instance through the
 * private constructor. Records can be deleted one at a time by DeleteObject, all in turn by
 * DeleteAll, or through the DeleteUserAll method call. acknowledgeAlert sends a modify request
 * with the object's keys and a State of 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Alert
{
    public class AlertObject : GalnorenObject
    {
        #region Class Constants

        protected static readonly string OBJECT_TYPE = "ALERT";
        /// <summary>
        /// Has no initializer, so it holds null, and that null is what Get, GetBulk and
        /// GetObjectSubtype pass as the subtype.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "AlertHist";

        #endregion //Class Constants

        #region Class Properties

        public static readonly string ATTRIBUTE_Attributes = "Attributes";
        public static readonly string ATTRIBUTE_Category = "Category";
        public static readonly string ATTRIBUTE_ControllerID = "ControllerID";
        public static readonly string ATTRIBUTE_ControllerIndex = "ControllerIndex";
        public static readonly string ATTRIBUTE_Correlate = "Correlate";
        public static readonly string ATTRIBUTE_EventGroup = "EventGroup";
        public static readonly string ATTRIBUTE_EventType = "EventType";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Message = "Message";
        public static readonly string ATTRIBUTE_Resolution = "Resolution";
        public static readonly string ATTRIBUTE_SeqNumber = "SeqNumber";
        public static readonly string ATTRIBUTE_Severity = "Severity";
        public static readonly string ATTRIBUTE_State = "State";
        public static readonly string ATTRIBUTE_UserId = "UserId";

        #endregion //Class Properties

        #region Class Methods

        /// <summary>
        /// Name of the method that DeleteUserAll runs through RunMethod.
        /// </summary>
        public static readonly string METHOD_DeleteUserAll = "DeleteUserAll";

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
            // Two-part key: a record needs both ControllerIndex and Index, and both properties are
            // read-only.
            return new List<string>(2) { ATTRIBUTE_ControllerIndex, ATTRIBUTE_Index };

        }

        #endregion //Protected Methods

        #region Private Methods

        private AlertObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #endregion //Private Methods

        #region Public Methods

        #region Static Methods

        /// <summary>
        /// For controller 1 and index 42 the key dictionary is {Index: "42", ControllerIndex: "1"}.
        /// The controller index is a uint, so it cannot be negative.
        /// </summary>
        public static AlertObject Get(StorageCenter iSystemCom, uint iControllerIndex, int iIndex, params string[] attributes)
        {
            Dictionary<string, string> tKeyAttributes = new Dictionary<string, string>(2);
            tKeyAttributes.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));
            tKeyAttributes.Add(ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());

            return GetInternal<AlertObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, tKeyAttributes, attributes);
        }

        /// <summary>
        /// Never returns null: the list starts empty and gains one object per node list from
        /// GetBulkInternal.
        /// </summary>
        public static List<AlertObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<AlertObject> tNewObjs = new List<AlertObject>();

            foreach (XmlNodeList tNodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                tNewObjs.Add(new AlertObject(tNodes));
            }

            return tNewObjs;
        }

        public static List<AlertObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<AlertObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<AlertObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<AlertObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion //Static Methods

        public bool DeleteObject(StorageCenter iSystemCom)
        {
            return DeleteObjectGeneric(iSystemCom);
        }

        /// <summary>
        /// Fetches every record with the plain GetBulk, then deletes them one by one. The &amp;= on
        /// bools does not short-circuit, so a failed delete does not stop later ones. The result is
        /// true only if every delete returned true, and it is also true for an empty list.
        /// </summary>
        public static bool DeleteAll(StorageCenter iSystemCom)
        {
            bool tRet = true;
            List<AlertObject> tObjs = GetBulk(iSystemCom);

            if (tObjs == null)
            {
                Logger.WriteError("Error getting alert objects from system");
                return false;
            }

            foreach (AlertObject tObj in tObjs)
            {
                tRet &= tObj.DeleteObject(iSystemCom);
            }

            return tRet;
        }

        /// <summary>
        /// Runs the DeleteUserAll method on this instance through RunMethod, rather than deleting
        /// records itself.
        /// </summary>
        public bool DeleteUserAll(StorageCenter iSystemCom)
        {
            return RunMethod(iSystemCom, METHOD_DeleteUserAll);
        }

        /// <summary>
        /// FormatKeyAttributes fills the dictionary first so the modify request names this record;
        /// State is then added as "2". Only the type is passed to ModifyObject, not a subtype.
        /// Returns false for a null result or any error code other than NoError. The local State
        /// attribute is left unchanged.
        /// </summary>
        public bool acknowledgeAlert(StorageCenter iSystemCom)
        {
            Dictionary<string, string> tKeyAtts = new Dictionary<string, string>();
            FormatKeyAttributes(tKeyAtts);
            tKeyAtts.Add(ATTRIBUTE_State, "2");

            XMLResult tRes = NorvaNorFactory.ModifyObject(iSystemCom, OBJECT_TYPE, tKeyAtts);
            if (tRes != null && tRes.ErrorCode == ErrorCode.NoError)
            {
                return true;
            }

            return false;
        }

        #endregion //Public Methods

        #region Object Properties

        public String Attributes
        {
            get { return GetAttributeString(ATTRIBUTE_Attributes); }
            set { SetAttributeString(ATTRIBUTE_Attributes, value); }
        }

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

        public int EventGroup
        {
            get { return GetAttributeInt(ATTRIBUTE_EventGroup); }
            set { SetAttributeInt(ATTRIBUTE_EventGroup, value); }
        }

        public int EventType
        {
            get { return GetAttributeInt(ATTRIBUTE_EventType); }
            set { SetAttributeInt(ATTRIBUTE_EventType, value); }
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

        public String Resolution
        {
            get { return GetAttributeString(ATTRIBUTE_Resolution); }
            set { SetAttributeString(ATTRIBUTE_Resolution, value); }
        }

        /// <summary>
        /// The property name differs from the attribute it maps to, which is SeqNumber.
        /// </summary>
        public int SequenceNumber
        {
            get { return GetAttributeInt(ATTRIBUTE_SeqNumber); }
            set { SetAttributeInt(ATTRIBUTE_SeqNumber, value); }
        }

        public int Severity
        {
            get { return GetAttributeInt(ATTRIBUTE_Severity); }
            set { SetAttributeInt(ATTRIBUTE_Severity, value); }
        }

        public int State
        {
            get { return GetAttributeInt(ATTRIBUTE_State); }
            set { SetAttributeInt(ATTRIBUTE_State, value); }
        }

        /// <summary>
        /// Maps to the attribute UserId.
        /// </summary>
        public int UserID
        {
            get { return GetAttributeInt(ATTRIBUTE_UserId); }
            set { SetAttributeInt(ATTRIBUTE_UserId, value); }
        }

        #endregion //Object Properties

    }
}

/*
 * Wraps user map records of type ALERT, subtype ALERT_USERMAP, read under the XML key UserMap and
 * keyed by Index, CatIndex and UserIndex together. Get needs all three keys. GetBulk returns every
 * matching record, turning each XmlNodeList from GetBulkInternal into an instance through the
 * private constructor. Each record holds seven numbered actions, each a flag plus a text
 * attribute, exposed as bool and string properties. The three key attributes are exposed
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Alert
{
    public class AlertUserMapObject : GalnorenObject
    {
        #region Class Constants

        protected static readonly string OBJECT_TYPE = "ALERT";
        protected static readonly string OBJECT_SUBTYPE = "ALERT_USERMAP";
        protected static readonly string OBJECT_XML_KEY = "UserMap";

        #endregion //Class Constants

        #region Class Properties

        /// <summary>
        /// Names come in pairs: ActionN holds the flag and ActionNStr holds its text, for N from 1
        /// to 7.
        /// </summary>
        public static readonly string ATTRIBUTE_Action1 = "Action1";
        public static readonly string ATTRIBUTE_Action1Str = "Action1Str";
        public static readonly string ATTRIBUTE_Action2 = "Action2";
        public static readonly string ATTRIBUTE_Action2Str = "Action2Str";
        public static readonly string ATTRIBUTE_Action3 = "Action3";
        public static readonly string ATTRIBUTE_Action3Str = "Action3Str";
        public static readonly string ATTRIBUTE_Action4 = "Action4";
        public static readonly string ATTRIBUTE_Action4Str = "Action4Str";
        public static readonly string ATTRIBUTE_Action5 = "Action5";
        public static readonly string ATTRIBUTE_Action5Str = "Action5Str";
        public static readonly string ATTRIBUTE_Action6 = "Action6";
        public static readonly string ATTRIBUTE_Action6Str = "Action6Str";
        public static readonly string ATTRIBUTE_Action7 = "Action7";
        public static readonly string ATTRIBUTE_Action7Str = "Action7Str";
        public static readonly string ATTRIBUTE_CatIndex = "CatIndex";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_UserIndex = "UserIndex";

        #endregion //Class Properties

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
            // Three-part key: all three attributes are needed to address one record, and none of
            // them has a setter.
            return new List<string>(3) { ATTRIBUTE_Index, ATTRIBUTE_CatIndex, ATTRIBUTE_UserIndex };

        }

        #endregion //Protected Methods

        #region Private Methods

        private AlertUserMapObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #endregion //Private Methods

        #region Public Methods

        #region Static Methods

        /// <summary>
        /// Entries are added in CatIndex, UserIndex, Index order, not parameter order. For index 0,
        /// category 4 and user 9 the dictionary holds {CatIndex: "4", UserIndex: "9", Index: "0"}.
        /// </summary>
        public static AlertUserMapObject Get(StorageCenter iSystemCom, int iIndex, int iCatIndex, int iUserIndex, params string[] attributes)
        {
            Dictionary<string, string> tKeyAttributes = new Dictionary<string, string>(3);
            tKeyAttributes.Add(ATTRIBUTE_CatIndex, Convert.ToString(iCatIndex));
            tKeyAttributes.Add(ATTRIBUTE_UserIndex, Convert.ToString(iUserIndex));
            tKeyAttributes.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<AlertUserMapObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, tKeyAttributes, attributes);
        }

        /// <summary>
        /// Never returns null; if GetBulkInternal yields nothing, the result is an empty list.
        /// </summary>
        public static List<AlertUserMapObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<AlertUserMapObject> tNewObjs = new List<AlertUserMapObject>();

            foreach (XmlNodeList tNodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                tNewObjs.Add(new AlertUserMapObject(tNodes));
            }

            return tNewObjs;
        }

        /// <summary>
        /// Forwards with null attributes, null filter and false for iDoAsync.
        /// </summary>
        public static List<AlertUserMapObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<AlertUserMapObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<AlertUserMapObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<AlertUserMapObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion //Static Methods

        #endregion //Public Methods

        #region Object Properties

        /// <summary>
        /// The getter and setter both pass the pair 1 and 0 to the base bool helpers, and the
        /// getter also passes false as its last argument. Any change must keep the pair matched in
        /// both directions, and the same applies to Action2 through Action7.
        /// </summary>
        public bool Action1
        {
            get { return GetAttributeBool(ATTRIBUTE_Action1, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_Action1, value, 1, 0); }
        }

        /// <summary>
        /// Text companion of Action1, stored in Action1Str.
        /// </summary>
        public String Action1String
        {
            get { return GetAttributeString(ATTRIBUTE_Action1Str); }
            set { SetAttributeString(ATTRIBUTE_Action1Str, value); }
        }

        public bool Action2
        {
            get { return GetAttributeBool(ATTRIBUTE_Action2, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_Action2, value, 1, 0); }
        }

        public String Action2String
        {
            get { return GetAttributeString(ATTRIBUTE_Action2Str); }
            set { SetAttributeString(ATTRIBUTE_Action2Str, value); }
        }

        public bool Action3
        {
            get { return GetAttributeBool(ATTRIBUTE_Action3, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_Action3, value, 1, 0); }
        }

        public String Action3String
        {
            get { return GetAttributeString(ATTRIBUTE_Action3Str); }
            set { SetAttributeString(ATTRIBUTE_Action3Str, value); }
        }

        public bool Action4
        {
            get { return GetAttributeBool(ATTRIBUTE_Action4, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_Action4, value, 1, 0); }
        }

        public String Action4String
        {
            get { return GetAttributeString(ATTRIBUTE_Action4Str); }
            set { SetAttributeString(ATTRIBUTE_Action4Str, value); }
        }

        public bool Action5
        {
            get { return GetAttributeBool(ATTRIBUTE_Action5, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_Action5, value, 1, 0); }
        }

        public String Action5String
        {
            get { return GetAttributeString(ATTRIBUTE_Action5Str); }
            set { SetAttributeString(ATTRIBUTE_Action5Str, value); }
        }

        public bool Action6
        {
            get { return GetAttributeBool(ATTRIBUTE_Action6, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_Action6, value, 1, 0); }
        }

        public String Action6String
        {
            get { return GetAttributeString(ATTRIBUTE_Action6Str); }
            set { SetAttributeString(ATTRIBUTE_Action6Str, value); }
        }

        public bool Action7
        {
            get { return GetAttributeBool(ATTRIBUTE_Action7, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_Action7, value, 1, 0); }
        }

        public String Action7String
        {
            get { return GetAttributeString(ATTRIBUTE_Action7Str); }
            set { SetAttributeString(ATTRIBUTE_Action7Str, value); }
        }

        /// <summary>
        /// Key attributes have getters only.
        /// </summary>
        public int Index
        {
            get { return GetAttributeInt(ATTRIBUTE_Index); }
        }

        public int CatIndex
        {
            get { return GetAttributeInt(ATTRIBUTE_CatIndex); }
        }

        public int UserIndex
        {
            get { return GetAttributeInt(ATTRIBUTE_UserIndex); }
        }

        #endregion //Object Properties

    }
}

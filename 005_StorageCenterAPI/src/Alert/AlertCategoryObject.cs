/*
 * Wraps an alert category record of type ALERT, subtype ALERT_CATEGORY, read under the XML key
 * AlertCategory, as a GalnorenObject whose values live in named attributes. The static Get builds
 * a one-entry key dictionary from the index and hands it, with the three class constants, to
 * GetInternal. GetBulk passes the same constants to GetBulkInternal and turns each XmlNodeList it
 * yields into an instance through the private constructor, so these two static paths are the only
 * way callers obtain instances. The typed properties read and write attributes by their ATTRIBUTE_
 * names, and the protected overrides give the base class the type, subtype and key list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Alert
{
    public class AlertCategoryObject : GalnorenObject
    {
        #region Class Constants

        /// <summary>
        /// Type, subtype and XML key are always passed together to GetInternal and GetBulkInternal,
        /// so they must stay consistent with each other.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "ALERT";
        protected static readonly string OBJECT_SUBTYPE = "ALERT_CATEGORY";
        protected static readonly string OBJECT_XML_KEY = "AlertCategory";

        #endregion //Class Constants

        #region Class Properties

        /// <summary>
        /// These are public so callers can use them in the iAttributes and iFilter arguments of
        /// GetBulk; the properties below use the same names.
        /// </summary>
        public static readonly string ATTRIBUTE_Access = "Access";
        public static readonly string ATTRIBUTE_Description = "Description";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_IndexLevel = "IndexLevel";
        public static readonly string ATTRIBUTE_Level = "Level";
        public static readonly string ATTRIBUTE_Name = "Name";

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
            // Index is the only key attribute. It matches the single entry Get puts in its key
            // dictionary, and the Index property is read-only.
            return new List<string>(1) { ATTRIBUTE_Index };

        }

        #endregion //Protected Methods

        #region Private Methods

        private AlertCategoryObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #endregion //Private Methods

        #region Public Methods

        #region Static Methods

        /// <summary>
        /// For iIndex 7 the key dictionary is {Index: "7"}. Any requested attribute names pass
        /// through unchanged, and GetInternal's result is returned as is.
        /// </summary>
        public static AlertCategoryObject Get(StorageCenter iSystemCom, int iIndex, params string[] attributes)
        {
            Dictionary<string, string> tKeyAttributes = new Dictionary<string, string>(1);
            tKeyAttributes.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<AlertCategoryObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, tKeyAttributes, attributes);
        }

        /// <summary>
        /// Starts with a fresh list and appends one object per node list, in the order
        /// GetBulkInternal yields them. If nothing is yielded the result is an empty list, not
        /// null.
        /// </summary>
        public static List<AlertCategoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<AlertCategoryObject> tNewObjs = new List<AlertCategoryObject>();

            foreach (XmlNodeList tNodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                tNewObjs.Add(new AlertCategoryObject(tNodes));
            }

            return tNewObjs;
        }

        /// <summary>
        /// The shorter overloads forward to the four-argument form, using null for omitted
        /// attributes and filter and false for iDoAsync.
        /// </summary>
        public static List<AlertCategoryObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<AlertCategoryObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<AlertCategoryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<AlertCategoryObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #endregion //Static Methods

        #endregion //Public Methods

        #region Object Properties

        public int Access
        {
            get { return GetAttributeInt(ATTRIBUTE_Access); }
            set { SetAttributeInt(ATTRIBUTE_Access, value); }
        }

        public String Description
        {
            get { return GetAttributeString(ATTRIBUTE_Description); }
            set { SetAttributeString(ATTRIBUTE_Description, value); }
        }

        /// <summary>
        /// Index has no setter because it is the key attribute.
        /// </summary>
        public int Index
        {
            get { return GetAttributeInt(ATTRIBUTE_Index); }
        }

        public int IndexLevel
        {
            get { return GetAttributeInt(ATTRIBUTE_IndexLevel); }
            set { SetAttributeInt(ATTRIBUTE_IndexLevel, value); }
        }

        public int Level
        {
            get { return GetAttributeInt(ATTRIBUTE_Level); }
            set { SetAttributeInt(ATTRIBUTE_Level, value); }
        }

        public String Name
        {
            get { return GetAttributeString(ATTRIBUTE_Name); }
            set { SetAttributeString(ATTRIBUTE_Name, value); }
        }

        #endregion //Object Properties

    }
}

/*
 * Reads storage center log entries in bulk and wraps each one as a read-only object whose
 * properties return the entry's fields. Queries go through GalnorenObject.GetBulkInternal with the
 * LOG type, and each node list found under a logentry element becomes one instance. With no key
 * attributes there is no single-entry Get, so entries are selected only through the optional
 * filter dictionary. Most fields come back as raw strings; only the controller number and the
 * timestamp are converted.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.StorageSystem
{
    public class SystemLogEntryObject : GalnorenObject
    {

        /// <summary>
        /// Query type and the reply element name for one entry; unlike the other object types here,
        /// the element name is lower case.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "LOG";
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "logentry";

        #region Standard Galnoren Object Attributes
        /// <summary>
        /// Attribute names as the reply spells them; the properties below map them to longer names,
        /// for example msgid to MessageID.
        /// </summary>
        public static readonly string ATTRIBUTE_controller = "controller";
        public static readonly string ATTRIBUTE_timestmp = "timestmp";
        public static readonly string ATTRIBUTE_level = "level";
        public static readonly string ATTRIBUTE_subsys = "subsys";
        public static readonly string ATTRIBUTE_instance = "instance";
        public static readonly string ATTRIBUTE_funcname = "funcname";
        public static readonly string ATTRIBUTE_filename = "filename";
        public static readonly string ATTRIBUTE_fileline = "fileline";
        public static readonly string ATTRIBUTE_msgid = "msgid";
        public static readonly string ATTRIBUTE_message = "message";
        #endregion

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            // An empty key list, so instances have no identifying attributes of their own.
            return new List<string>(0) {  };
        }

        private SystemLogEntryObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// iDoSync is passed in the fourth position of GetBulkInternal, the slot the other object
        /// classes fill with their async flag; the shorter overloads pass false.
        /// </summary>
        public static List<SystemLogEntryObject> GetBulk(StorageCenter iSystemCom,
                                                    string[] iAttributes,
                                                    Dictionary<string, string> iFilter,
                                                    bool iDoSync)
        {
            List<SystemLogEntryObject> blockObjs = new List<SystemLogEntryObject>();
            List<XmlNodeList> nodeList = GalnorenObject.GetBulkInternal(iSystemCom,
                                                 iAttributes,
                                                 iFilter,
                                                 iDoSync,
                                                 OBJECT_TYPE,
                                                 OBJECT_SUBTYPE,
                                                 OBJECT_XML_KEY);
            foreach (XmlNodeList nodeCol in nodeList)
            {
                blockObjs.Add(new SystemLogEntryObject(nodeCol));
            }
            return blockObjs;
        }

        public static List<SystemLogEntryObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        public static List<SystemLogEntryObject> GetBulk(StorageCenter iSystemCom,
                                                    Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<SystemLogEntryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<SystemLogEntryObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #region Attributes-controller
        /// <summary>
        /// Controller is the only field read as a number.
        /// </summary>
        public uint Controller
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_controller);
            }
        }
        #endregion //Attributes-controller

        #region Attributes-fileline
        /// <summary>
        /// The source line number is kept as text rather than parsed.
        /// </summary>
        public string FileLine
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_fileline);
            }
        }
        #endregion //Attributes-fileline

        #region Attributes-filename
        public string FileName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_filename);
            }
        }
        #endregion //Attributes-filename

        #region Attributes-funcname
        public string FunctionName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_funcname);
            }
        }
        #endregion //Attributes-funcname

        #region Attributes-instance
        public string Instance
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_instance);
            }
        }
        #endregion //Attributes-instance

        #region Attributes-level
        public string Level
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_level);
            }
        }
        #endregion //Attributes-level

        #region Attributes-message
        public string Message
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_message);
            }
        }
        #endregion //Attributes-message

        #region Attributes-msgid
        public string MessageID
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_msgid);
            }
        }
        #endregion //Attributes-msgid

        #region Attributes-subsys
        public string Subsystem
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_subsys);
            }
        }
        #endregion //Attributes-subsys

        #region Attributes-timestmp
        /// <summary>
        /// TimeStamp returns the text as received, while TimeStampDate below converts the same
        /// attribute through the base-class TimestampToDate.
        /// </summary>
        public string TimeStamp
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_timestmp);
            }
        }

        public DateTime TimeStampDate
        {
            get
            {
                return TimestampToDate(GetAttributeString(ATTRIBUTE_timestmp));
            }
        }
        #endregion //Attributes-timestmp
    }

}

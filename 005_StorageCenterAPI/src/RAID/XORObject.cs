/*
 * Wraps an XOR device record of type XOR and subtype XORDevice, identified by a controller index
 * and a sub-index. Get looks up one record by those two keys, and GetBulk wraps each XmlNodeList
 * returned by GetBulkInternal in a new instance. The properties decode stored attributes into
 * numbers and enums, and only AdminStatus can be set.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.RAID
{
    public class XORObject : GalnorenObject
    {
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
            // Key order matches the dictionary Get builds: controller index first, then sub-index.
            return new List<string>(new string[] { ATTRIBUTE_ControllerIndex, ATTRIBUTE_SubIndex });
        }

        private XORObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        /// <summary>
        /// The sub-index arrives as a signed int and is formatted with ToString. Controller 0,
        /// sub-index 1 gives {ControllerIndex: "0", SubIndex: "1"}, and the SubIndex property reads
        /// the same attribute back as UInt32.
        /// </summary>
        public static XORObject Get(StorageCenter iSystemCom, UInt32 iControllerIndex, int iSubIndex, params string[] attributes)
        {
			Dictionary<string, string> aDict = new Dictionary<string, string>(2);
			aDict.Add(ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
			aDict.Add(ATTRIBUTE_SubIndex, iSubIndex.ToString());
			return GetInternal<XORObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, aDict, attributes);
        }

		/// <summary>
		/// The boolean flag is forwarded unchanged into the same argument position the RAID classes
		/// use for their async flag; the overloads below default it to false.
		/// </summary>
		public static List<XORObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
		{
			List<XORObject> aList = new List<XORObject>();
			List<XmlNodeList> aNodeList = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
			foreach (XmlNodeList aNode in aNodeList)
				aList.Add(new XORObject(aNode));
			return aList;
		}

		public static List<XORObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
		{
			return GetBulk(iSystemCom, null, null, iDoSync);
		}

		public static List<XORObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
		{
			return GetBulk(iSystemCom, null, iFilter, false);
		}

		public static List<XORObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
		{
			return GetBulk(iSystemCom, iAttributes, null, false);
		}

		public static List<XORObject> GetBulk(StorageCenter iSystemCom)
		{
			return GetBulk(iSystemCom, null, null, false);
		}

		#region Attributes
        protected static readonly string OBJECT_TYPE = "XOR";
        protected static readonly string OBJECT_SUBTYPE = "XORDevice";
        /// <summary>
        /// Static initializers run in textual order, so OBJECT_SUBTYPE is already set here; moving
        /// this line above it would leave the key null.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        public AdminStatus AdminStatus
        {
            get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_AdminStatus); }
            set { SetAttributeUInt(ATTRIBUTE_AdminStatus, (uint)value); }
        }
        public UInt32 Blocks
        {
            get { return GetAttributeUInt(ATTRIBUTE_Blocks); }
        }
        public UInt32 ControllerIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_ControllerIndex); }
        }
        /// <summary>
        /// Cast from the stored number with no range check, so an undefined value comes back as
        /// that raw number; Type is read the same way.
        /// </summary>
        public XOROperMode OperMode
        {
            get { return (XOROperMode)GetAttributeUInt(ATTRIBUTE_OperMode); }
        }
        public OperStatus OperStatus
        {
            get { return (OperStatus)GetAttributeUInt(ATTRIBUTE_OperStatus); }
        }
        public UInt32 Requests
        {
            get { return GetAttributeUInt(ATTRIBUTE_Requests); }
        }
        public UInt32 SubIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_SubIndex); }
        }
        public XORType Type
        {
            get { return (XORType)GetAttributeUInt(ATTRIBUTE_Type); }
        }
        public UInt32 UseCount
        {
            get { return GetAttributeUInt(ATTRIBUTE_UseCount); }
        }

        /// <summary>
        /// Keys the properties read by; each must match the XML attribute name exactly.
        /// </summary>
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly string ATTRIBUTE_Blocks = "Blocks";
        public static readonly string ATTRIBUTE_ControllerIndex = "ControllerIndex";
        public static readonly string ATTRIBUTE_OperMode = "OperMode";
        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        public static readonly string ATTRIBUTE_Requests = "Requests";
        public static readonly string ATTRIBUTE_SubIndex = "SubIndex";
        public static readonly string ATTRIBUTE_Type = "Type";
        public static readonly string ATTRIBUTE_UseCount = "UseCount";
        #endregion
    }
}

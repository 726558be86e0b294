/*
 * Wraps policy constraint records, fetched with type "MCPolicy" and subtype "PolicyConstraint" and
 * keyed by Index. Get filters on one Index, while the GetBulk overloads fill in default arguments
 * and funnel into the four-argument form, which turns each node list of the reply into one
 * instance. Unlike the action and rule wrappers, most properties here have setters, which write
 * through typed base class helpers; Index and Name stay read-only. Enum properties are stored as
 * integers and cast in both directions.
 */
using System;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using System.Xml;

namespace StorageCenterAPI.MC
{
    public class MCPolicyConstraintObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "MCPolicy";
        protected static readonly string OBJECT_SUBTYPE = "PolicyConstraint";
        /// <summary>
        /// Relies on OBJECT_SUBTYPE being declared first, since static initializers run in textual
        /// order.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }
        /// <summary>
        /// A fresh list on each call, with Index as the lone key attribute.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) 
            {
                ATTRIBUTE_Index,
            };
        }

        #region "Constructors"

        /// <summary>
        /// Private, so outside code reaches instances only through Get and GetBulk, as this class
        /// has no Create.
        /// </summary>
        private MCPolicyConstraintObject(XmlNodeList iNodes) : base(iNodes) { }
        #endregion

        public static readonly string ATTRIBUTE_FirstConstraint = "FirstConstraint";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_IndexAttrNumber = "IndexAttrNumber";
        public static readonly string ATTRIBUTE_IndexAttrValue = "IndexAttrValue";
        public static readonly string ATTRIBUTE_Name = "Name";
        public static readonly string ATTRIBUTE_SecondConstraint = "SecondConstraint";
        public static readonly string ATTRIBUTE_SubsystemId = "SubsystemId";
        public static readonly string ATTRIBUTE_TableId = "TableId";
        public static readonly string ATTRIBUTE_Type = "Type";

        #region "Get and Create" Functions

        /// <summary>
        /// Gets the specified object by index
        /// </summary>
        /// <param name="iSystemCom">The comm object</param>
        /// <param name="iIndex">The index</param>
        /// <returns>The object</returns>
        public static MCPolicyConstraintObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // Index becomes a decimal string, so iIndex 9 sends {Index: "9"} together with
            // whatever attribute names the caller lists.
            Dictionary<string, string> lFilter = new Dictionary<string, string>(1);
            lFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<MCPolicyConstraintObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lFilter, attributes);
        }

        /// <summary>
        /// Gets a bulk list of objects
        /// </summary>
        /// <param name="iSystemCom">The comm object</param>
        /// <returns>The list of objects</returns>
        static public List<MCPolicyConstraintObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<MCPolicyConstraintObject> retList = new List<MCPolicyConstraintObject>();
            // Each XmlNodeList is one constraint; an empty reply gives an empty list.
            List<XmlNodeList> lNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList lNode in lNodes)
            {
                retList.Add(new MCPolicyConstraintObject(lNode));
            }

            return retList;
        }

        /// <summary>
        /// Shorthand forms use null for an omitted attribute list or filter, and false for async
        /// unless it is given.
        /// </summary>
        static public List<MCPolicyConstraintObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        static public List<MCPolicyConstraintObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        static public List<MCPolicyConstraintObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        static public List<MCPolicyConstraintObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region "Attribute Properties"
		/// <summary>
		/// FirstConstraint and SecondConstraint are stored and returned as plain unsigned numbers,
		/// with no lookup of any other object.
		/// </summary>
		public uint FirstConstraint {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_FirstConstraint);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_FirstConstraint, value);
            }
        }
	  	public uint Index {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
		public uint IndexAttrNumber {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_IndexAttrNumber);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_IndexAttrNumber, value);
            }
        }
		public uint IndexAttrValue {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_IndexAttrValue);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_IndexAttrValue, value);
            }
        }
		/// <summary>
		/// Name has only a getter, like Index, so it can be read but not changed through this
		/// class.
		/// </summary>
		public string Name {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
        }
		public uint SecondConstraint {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_SecondConstraint);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_SecondConstraint, value);
            }
        }
		/// <summary>
		/// The enum round-trips through an int: setting a member writes its numeric value to the
		/// "SubsystemId" attribute, and reading casts that number back.
		/// </summary>
		public Subsystem SubsystemID {
            get
            {
                return (Subsystem)GetAttributeInt(ATTRIBUTE_SubsystemId);
            }
            set
            {
			    SetAttributeInt(ATTRIBUTE_SubsystemId, (int)value);
            }
        }
		/// <summary>
		/// Reads and writes the "TableId" attribute as an unsigned number.
		/// </summary>
		public uint TableID {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_TableId);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_TableId, value);
            }
        }
		/// <summary>
		/// Same int round-trip as SubsystemID; an integer that matches no ConstraintType member
		/// still casts without error.
		/// </summary>
		public ConstraintType Type {
            get
            {
                return (ConstraintType)GetAttributeInt(ATTRIBUTE_Type);
            }
            set
            {
			    SetAttributeInt(ATTRIBUTE_Type, (int)value);
            }
        }
		#endregion
	}
    
 
}

/*
 * Exposes policy rule records read from the system under type "MCPolicy" and subtype "PolicyRule",
 * keyed by Index. Get builds a one-entry Index filter and hands it to the generic GetInternal
 * helper. The GetBulk overloads reduce to one form that wraps every node list of the reply in its
 * own instance. All properties are getters only, and there is no Create or delete, so the class
 * reads rules without changing them.
 */
using System;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using System.Xml;

namespace StorageCenterAPI.MC
{
    
    
    public class MCPolicyRuleObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "MCPolicy";
        protected static readonly string OBJECT_SUBTYPE = "PolicyRule";
        /// <summary>
        /// Takes the subtype's value because static fields initialize in declaration order; moving
        /// this above OBJECT_SUBTYPE would make it null.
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
        /// Index is the single key attribute; a new list is built on each call.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) 
            {
                ATTRIBUTE_Index,
            };
        }

        #region "Constructors"

        private MCPolicyRuleObject(XmlNodeList iNodes) : base(iNodes) { }
        #endregion

        public static readonly string ATTRIBUTE_Action = "Action";
        public static readonly string ATTRIBUTE_Constraint = "Constraint";
        public static readonly string ATTRIBUTE_Description = "Description";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_Name = "Name";
        public static readonly string ATTRIBUTE_Type = "Type";

        #region "Get and Create" Functions

        /// <summary>
        /// Gets the specified object by index
        /// </summary>
        /// <param name="iSystemCom">The comm object</param>
        /// <param name="iIndex">The index</param>
        /// <returns>The object</returns>
        public static MCPolicyRuleObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // Index 4 becomes the filter {Index: "4"}, since Convert.ToString on a uint gives
            // plain digits.
            Dictionary<string, string> lFilter = new Dictionary<string, string>(1);
            lFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<MCPolicyRuleObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lFilter, attributes);
        }

        /// <summary>
        /// Gets a bulk list of objects
        /// </summary>
        /// <param name="iSystemCom">The comm object</param>
        /// <returns>The list of objects</returns>
        static public List<MCPolicyRuleObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<MCPolicyRuleObject> retList = new List<MCPolicyRuleObject>();
            // One rule per node list, added in the order the reply gives them.
            List<XmlNodeList> lNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList lNode in lNodes)
            {
                retList.Add(new MCPolicyRuleObject(lNode));
            }

            return retList;
        }

        /// <summary>
        /// Omitted arguments become null, and async defaults to false.
        /// </summary>
        static public List<MCPolicyRuleObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        static public List<MCPolicyRuleObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        static public List<MCPolicyRuleObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        static public List<MCPolicyRuleObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region "Attribute Properties"
		/// <summary>
		/// Action and Constraint are kept as unsigned numbers; no lookup of the matching action or
		/// constraint object is done here.
		/// </summary>
		public uint Action {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Action);
            }
        }
		public uint Constraint {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Constraint);
            }
        }
		public string Description {
            get
            {
                return GetAttributeString(ATTRIBUTE_Description);
            }
        }
	  	public uint Index {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }
		public string Name {
            get
            {
                return GetAttributeString(ATTRIBUTE_Name);
            }
        }
		/// <summary>
		/// The integer attribute is cast directly to PolicyRuleType, so an unknown value does not
		/// throw.
		/// </summary>
		public PolicyRuleType Type {
            get
            {
                return (PolicyRuleType)GetAttributeInt(ATTRIBUTE_Type);
            }
        }
		#endregion
	}
    
 
}

/*
 * Gives read-only access to policy action records fetched from the system under type "MCPolicy"
 * and subtype "PolicyAction". Get looks up one record by its Index. The GetBulk overloads all
 * funnel into the four-argument form, which turns each node list of the reply into one instance
 * through the private constructor. The class has no Create, no delete and no property setters, so
 * instances only report what was read.
 */
using System;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using System.Xml;

namespace StorageCenterAPI.MC
{
    
    
    public class MCPolicyActionObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "MCPolicy";
        protected static readonly string OBJECT_SUBTYPE = "PolicyAction";
        /// <summary>
        /// Static fields initialize in textual order, so OBJECT_SUBTYPE already holds
        /// "PolicyAction" here; declaring this line above it would leave the key null.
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
        /// Returns a new one-entry list on each call, so Index is the only key attribute the base
        /// class gets.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) 
            {
                ATTRIBUTE_Index,
            };
        }

        #region "Constructors"

        private MCPolicyActionObject(XmlNodeList iNodes) : base(iNodes) { }
        #endregion

        public static readonly string ATTRIBUTE_Constraint = "Constraint";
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
        public static MCPolicyActionObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            // For iIndex 5 the filter is {Index: "5"}; the attributes array is passed on as given
            // and is empty when the caller names none.
            Dictionary<string, string> lFilter = new Dictionary<string, string>(1);
            lFilter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GetInternal<MCPolicyActionObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, lFilter, attributes);
        }

        /// <summary>
        /// Gets a bulk list of objects
        /// </summary>
        /// <param name="iSystemCom">The comm object</param>
        /// <returns>The list of objects</returns>
        static public List<MCPolicyActionObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<MCPolicyActionObject> retList = new List<MCPolicyActionObject>();
            List<XmlNodeList> lNodes = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // One instance per node list, kept in reply order.
            foreach (XmlNodeList lNode in lNodes)
            {
                retList.Add(new MCPolicyActionObject(lNode));
            }

            return retList;
        }

        /// <summary>
        /// These overloads fill omitted arguments with null and run synchronously unless iDoAsync
        /// says otherwise.
        /// </summary>
        static public List<MCPolicyActionObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }
        static public List<MCPolicyActionObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        static public List<MCPolicyActionObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        static public List<MCPolicyActionObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region "Attribute Properties"
		/// <summary>
		/// Read as an unsigned number; this class does not resolve it to a constraint object.
		/// </summary>
		public uint Constraint {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Constraint);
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
		/// The stored integer is cast straight to PolicyActionType; a value with no matching member
		/// still casts without error and shows as a bare number.
		/// </summary>
		public PolicyActionType Type {
            get
            {
                return (PolicyActionType)GetAttributeInt(ATTRIBUTE_Type);
            }
        }
		#endregion
	}
    
 
}

using System;
using System.Globalization;
using System.Xml;
using System.Collections.Generic;
using System.Text;

using StorageCenterAPI.XML;
using StorageCenterAPI.StorageSystem;

using System.Text.RegularExpressions;
using System.Runtime.Serialization;

using StorageCenterAPI.Logging;
using System.Collections;

namespace StorageCenterAPI
{
	public abstract class GalnorenObject : IComparable
	{
		public static readonly string ATTRIBUTE_AbnormalDesc = "AbnormalDesc";
		public static readonly string ATTRIBUTE_ActiveController = "ActiveController";
		public static readonly string ATTRIBUTE_CreateTime = "CreateTime";
		public static readonly string ATTRIBUTE_CreateUser = "CreateUser";
		public static readonly string ATTRIBUTE_MasterObject = "MasterObject";
		public static readonly string ATTRIBUTE_ModifyTime = "ModifyTime";
		public static readonly string ATTRIBUTE_ModifyUser = "ModifyUser";
		public static readonly string ATTRIBUTE_OperatingNormal = "OperatingNormal";
		public static readonly string ATTRIBUTE_SlaveObject = "SlaveObject";
		public static readonly string ATTRIBUTE_XMLData = "XMLData";

		/// <summary>
		/// Logging switch settable by clients of the system
		/// </summary>
		public static bool LogErrors
		{
			get;
			set;
		}

		/// <summary>
		/// expose attributes dictionary for indexing
		/// </summary>
		public string this[string iAttributeName]
		{
			get { return GetAttributeDirect(iAttributeName); }
			set { SetAttributeDirect(iAttributeName, value); }
		}

		/// <summary>
		/// Creation time of the object
		/// </summary>
		public DateTime CreateTime
		{
			get
			{
				string timeStr = GetAttributeString(ATTRIBUTE_CreateTime);

				// An empty or unparseable CreateTime comes back as tick 0 (DateTime.MinValue), not
				// as an exception.
				try
				{
                    return Convert.ToDateTime(timeStr, StorageCenter.CultureInfo);
				}
				catch
				{
					return new DateTime(0);
				}
			}
		}

		/// <summary>
		/// Last modified time of the object
		/// </summary>
		public DateTime ModifyTime
		{
			get
			{
				string timeStr = GetAttributeString(ATTRIBUTE_ModifyTime);

				// An empty or unparseable ModifyTime comes back as tick 0, just as CreateTime
				// does.
				try
				{
					return Convert.ToDateTime(timeStr, StorageCenter.CultureInfo);
				}
				catch
				{
					return new DateTime(0);
				}
			}
		}

		/// <summary>
		/// create user
		/// </summary>
		public string CreateUser
		{
			get
			{
				return GetAttributeDirect(ATTRIBUTE_CreateUser);
			}
		}

		/// <summary>
		/// modifying user
		/// </summary>
		public string ModifyUser
		{
			get
			{
				return GetAttributeDirect(ATTRIBUTE_ModifyUser);
			}
		}

		/// <summary>
		/// 0 for controller 0, 1 for controller 1, 0xFF for unknown
		/// </summary>
		public uint ActiveController
		{
			get { return GetAttributeUInt(ATTRIBUTE_ActiveController); }
		}

		/// <summary>
		/// Indicates the master objects index for slave objects like remote instances and slave volumes
		/// </summary>
		public string MasterObject
		{
			get { return GetAttributeString(ATTRIBUTE_MasterObject); }
		}

		/// <summary>
		/// Parse the input list of xml values and save them internally as attribute value pairs
		/// </summary>
		/// <param name="iNodes">the source nodelist</param>
		protected void ParseAttributes(XmlNodeList iNodes)
		{
			if (iNodes == null)
				return;

			// Any attributes held before are replaced entirely. A null list keeps the current
			// ones.
			attributes = new Dictionary<string, AttributeValue>(iNodes.Count);

			foreach (XmlNode x in iNodes)
			{
				// A bare text node is stored under its parent element's name. Any other node is
				// stored under its own name. A duplicate name in the list makes Dictionary.Add
				// throw.
				if (x.NodeType == XmlNodeType.Text)
					attributes.Add(x.ParentNode.Name, new AttributeValue(x.InnerText));
				else
					attributes.Add(x.Name, new AttributeValue(x.InnerText));
			}
		}

		/// <summary>
		/// store all the attribute values here
		/// </summary>
		protected Dictionary<string, AttributeValue> attributes = new Dictionary<string, AttributeValue>();

		/// <summary>
		/// caching the object representation for better performance
		/// </summary>
		protected string cachedToStringValue = null;

		/// <summary>
		/// base class constructor, only sets the attributes, no queries required
		/// </summary>
		/// <param name="iNodeList">The nodelist containing the object attributes</param>
		protected GalnorenObject(XmlNodeList iNodeList)
		{
			ParseAttributes(iNodeList);
		}

		protected abstract List<string> GetKeyAttributes();

		protected abstract string GetObjectType();

		protected abstract string GetObjectSubtype();


		/// <summary>
		/// Get all attribute name/value pairs.
		/// We use a dictionary to directly get the internal attributes without going through the
		/// checking that GetAttribute() would do.
		/// </summary>
		protected Dictionary<string, string> GetAllAttributesDirect()
		{
			Dictionary<string, string> d = new Dictionary<string, string>();

			if (attributes != null)
			{
				foreach (KeyValuePair<string, AttributeValue> iter in attributes)
					d.Add(iter.Key, iter.Value.Value);
			}

			return d;
		}

		/// <summary>
		/// Get the value of the attribute a
		/// </summary>
		/// <param name="iAttribute">name of the attribute to get the value of</param>
		/// <returns>The value of the attribute, or an empty string if not found
		/// </returns>
		protected string GetAttributeDirect(string iAttribute)
		{
			// A missing attribute reads as an empty string, and the numeric getters then turn that
			// into 0.
			if (attributes.ContainsKey(iAttribute))
				return attributes[iAttribute].Value;

			if (LogErrors)
				Logger.WriteWarning("Attribute '{0}' not found in attributes collection for class '{1}'", iAttribute, GetType().ToString());

			return "";
		}

		/// <summary>
		/// Force the value of an attribute, bypassing the hasChanged logic. This is useful for cloned objects that need to be updated with real information from a query.
		/// </summary>
		/// <param name="iAttribute">Name of the attribute to set</param>
		/// <param name="iValue">Value to set</param>
		/// <returns>True if the value of the attribute was changed, false otherwise</returns>
		protected bool OverrideAttributeDirect(string iAttribute, string iValue)
		{
			// Unlike SetAttributeDirect, this changes only attributes that already exist and never
			// sets HasChanged. It still returns true when the name was not found.
			if (iAttribute == null)
				return false;

			if (attributes.ContainsKey(iAttribute))
				attributes[iAttribute].Value = iValue;

			return true;
		}

		/// <summary>
		/// Set the value of an attribute
		/// </summary>
		/// <param name="iAttribute">Name of the attribute to set</param>
		/// <param name="iValue">Value to set</param>
		/// <returns>True if the value of the attribute was changed, false otherwise</returns>
		protected bool SetAttributeDirect(string iAttribute, string iValue)
		{
			if (iAttribute == null)
				return false;

			if (attributes.ContainsKey(iAttribute))
			{
				// The comparison ignores case, so a value that differs only in case is not marked
				// changed and is not sent by ModifyObject.
				if (String.Compare(attributes[iAttribute].Value, iValue, true) != 0)
				{
					Logger.WriteVerbose("Attribute '{0}' is being set to '{1}'", iAttribute, iValue);
					attributes[iAttribute].Value = iValue;
					attributes[iAttribute].HasChanged = true;
				}
			}
			else
			{
				//If the attribute does not already exist in the attribute list when this function is called,
				//give a warning and add the attribute anyway
				Logger.WriteWarning("Attribute '{0}' is being set but it did not exist in the attributes list. This may just mean the attribute had not been fetched.", iAttribute);
				// An attribute that is not known yet is added as already changed, so the next
				// ModifyObject sends it.
				attributes.Add(iAttribute, new AttributeValue(iValue, true));
			}

			return true;
		}

		/// <summary>
		/// Get the value of the attribute a as a string
		/// </summary>
		/// <param name="iAttribute">name of the attribute to get the value of</param>
		/// <returns>The value of the attribute or "" if not found</returns>
		protected string GetAttributeString(string iAttribute)
		{
			return GetAttributeDirect(iAttribute);
		}

		/// <summary>
		/// Set the value of an attribute
		/// </summary>
		/// <param name="iAttribute">Name of the attribute to set</param>
		/// <param name="iValue">Value to set</param>
		/// <returns>True if the value of the attribute was changed, false otherwise</returns>
		protected bool SetAttributeString(string iAttribute, string iValue)
		{
			return SetAttributeDirect(iAttribute, iValue);
		}

		/// <summary>
		/// Get the value of the attribute a as a long
		/// </summary>
		/// <param name="iAttribute">name of the attribute to get the value of</param>
		/// <returns>The value of the attribute or 0 if not found</returns>
		protected long GetAttributeLong(string iAttribute)
		{
			string attribute = GetAttributeDirect(iAttribute);
			long i = 0;

			// A value that is missing, not numeric, or out of range for a long gives 0, so 0
			// cannot be told apart from absent.
			if (!long.TryParse(attribute, out i))
				return 0;

			return i;
		}

		/// <summary>
		/// Set the value of an attribute
		/// </summary>
		/// <param name="iAttribute">Name of the attribute to set</param>
		/// <param name="iValue">Value to set</param>
		/// <returns>True if the value of the attribute was changed, false otherwise</returns>
		protected bool SetAttributeLong(string iAttribute, long iValue)
		{
			return SetAttributeDirect(iAttribute, Convert.ToString(iValue));
		}

		/// <summary>
		/// Get the value of the attribute a as an uint
		/// </summary>
		/// <param name="iAttribute">name of the attribute to get the value of</param>
		/// <returns>The value of the attribute or 0 if not found</returns>
		protected uint GetAttributeUInt(string iAttribute)
		{
			string attribute = GetAttributeDirect(iAttribute);
			uint i = 0;

			// A negative value, such as "-1", also gives 0 here because it does not parse as a
			// uint.
			if (!uint.TryParse(attribute, out i))
				return 0;

			return i;
		}

		/// <summary>
		/// Set the value of an attribute
		/// </summary>
		/// <param name="iAttribute">Name of the attribute to set</param>
		/// <param name="iValue">Value to set</param>
		/// <returns>True if the value of the attribute was changed, false otherwise</returns>
		protected bool SetAttributeUInt(string iAttribute, uint iValue)
		{
			return SetAttributeDirect(iAttribute, Convert.ToString(iValue));
		}

		/// <summary>
		/// Get the value of the attribute a as a ulong
		/// </summary>
		/// <param name="iAttribute">name of the attribute to get the value of</param>
		/// <returns>The value of the attribute or 0 if not found</returns>
		protected ulong GetAttributeULong(string iAttribute)
		{
			string attribute = GetAttributeDirect(iAttribute);
			ulong i = 0;

			if (!ulong.TryParse(attribute, out i))
				return 0;

			return i;
		}

		/// <summary>
		/// Set the value of an attribute
		/// </summary>
		/// <param name="iAttribute">Name of the attribute to set</param>
		/// <param name="iValue">Value to set</param>
		/// <returns>True if the value of the attribute was changed, false otherwise</returns>
		protected bool SetAttributeULong(string iAttribute, ulong iValue)
		{
			return SetAttributeDirect(iAttribute, Convert.ToString(iValue));
		}

		/// <summary>
		/// Get the value of the attribute a as an int
		/// </summary>
		/// <param name="iAttribute">name of the attribute to get the value of</param>
		/// <returns>The value of the attribute or 0 if not found</returns>
		protected int GetAttributeInt(string iAttribute)
		{
			string attribute = GetAttributeDirect(iAttribute);
			int i = 0;

			if (!int.TryParse(attribute, out i))
				return 0;

			return i;
		}

		/// <summary>
		/// Set the value of an attribute
		/// </summary>
		/// <param name="iAttribute">Name of the attribute to set</param>
		/// <param name="iValue">Value to set</param>
		/// <returns>True if the value of the attribute was changed, false otherwise</returns>
		protected bool SetAttributeInt(string iAttribute, int iValue)
		{
			return SetAttributeDirect(iAttribute, Convert.ToString(iValue));
		}

		/// <summary>
		/// Get the value of the attribute a as a bool
		/// </summary>
		/// <param name="iAttribute">name of the attribute to get the value of</param>
		/// <param name="iTrueValue">int representing the true condition</param>
		/// <param name="iFalseValue">int representing the false condition</param>
		/// <param name="iDefault">Value to return if the actual value is not the true or false int</param>
		/// <returns>True/False value depending on condition handed in, or the provided default if the attribute value
		/// can't be determined.</returns>
		protected bool GetAttributeBool(string iAttribute, int iTrueValue, int iFalseValue, bool iDefault)
		{
			// The stored value is read as an int, so a missing or non-numeric value becomes 0. If
			// iTrueValue or iFalseValue is 0, a missing attribute therefore counts as that value
			// and not as iDefault.
			int i = GetAttributeInt(iAttribute);

			if (i == iTrueValue)
				return true;
			else if (i == iFalseValue)
				return false;

			return iDefault;
		}

		/// <summary>
		/// Set the value of an attribute
		/// </summary>
		/// <param name="iAttribute">Name of the attribute to set</param>
		/// <param name="iValue">Boolean value to translate to appropriate int value</param>
		/// <param name="iTrueValue">int representing the true condition</param>
		/// <param name="iFalseValue">int representing the false condition</param>
		/// <returns>True/False depending on if execution was successful</returns>
		protected bool SetAttributeBool(string iAttribute, bool iValue, int iTrueValue, int iFalseValue)
		{
			if (iValue)
				return SetAttributeDirect(iAttribute, Convert.ToString(iTrueValue));

			return SetAttributeDirect(iAttribute, Convert.ToString(iFalseValue));
		}

		/// <summary>
		/// Get the value of the attribute as a bool, 1 being true and 0 false; any other value is false.
		/// </summary>
		protected bool GetAttributeBool(string iAttribute)
		{
			return GetAttributeBool(iAttribute, 1, 0, false);
		}

		/// <summary>
		/// Get the value of the attribute as a bool; a value that is neither int is false.
		/// </summary>
		protected bool GetAttributeBool(string iAttribute, int iTrueValue, int iFalseValue)
		{
			return GetAttributeBool(iAttribute, iTrueValue, iFalseValue, false);
		}

		protected bool GetAttributeBool(string iAttribute, uint iTrueValue, uint iFalseValue, bool iDefault)
		{
			uint i = GetAttributeUInt(iAttribute);

			if (i == iTrueValue)
				return true;
			else if (i == iFalseValue)
				return false;

			return iDefault;
		}

		/// <summary>
		/// Set the value of an attribute as 1 for true and 0 for false.
		/// </summary>
		protected bool SetAttributeBool(string iAttribute, bool iValue)
		{
			return SetAttributeBool(iAttribute, iValue, 1, 0);
		}

		protected bool SetAttributeBool(string iAttribute, bool iValue, uint iTrueValue, uint iFalseValue)
		{
			return SetAttributeDirect(iAttribute, Convert.ToString(iValue ? iTrueValue : iFalseValue));
		}

		//"MM/dd/yyyy hh:mm:ss tt"
		protected static CultureInfo usCulture = CultureInfo.CreateSpecificCulture("en-US");
		protected static DateTime TimestampToDate(string iDateString)
		{
			// The pattern only accepts text shaped like "03/15/2024 10:05:07 PM" before the en-US
			// parse is tried. Text that does not match returns the current time, and text that
			// matches but fails to parse returns tick 0.
			Match m = Regex.Match(iDateString, "(?<Month>\\d{2})/(?<Day>\\d{2})/(?<Year>\\d{4}).(?<Hour>\\d{1,2}):(?<Minute>\\d{1,2}):(?<Second>\\d{1,2}).(?<AP>\\w{2})");

			if (m == null || m == Match.Empty)
				return DateTime.Now;

			try
			{
				return DateTime.Parse(iDateString, usCulture);
			}
			catch
			{
				return new DateTime(0);
			}
		}

		/// <summary>
		/// Converts an list of unsigned ints ints to a comma delimetered string with no spaces
		/// </summary>
		/// <param name="arrayValues">list of unsigned ints</param>
		/// <returns>A comma delimetered string with no spaces</returns>
		protected static string IntArrayToString(IEnumerable arrayValues)
		{
			return ArrayToString(arrayValues, ',');
		}

		protected static string ArrayToString(IEnumerable arrayValues, char delim)
		{
			StringBuilder arrayString = new StringBuilder();

			foreach (object g in arrayValues)
			{
				if (arrayString.Length != 0)
					arrayString.Append(delim);

				arrayString.Append(g.ToString());
			}

			return arrayString.ToString();
		}


		protected void FormatKeyAttributes(Dictionary<string, string> iCollection)
		{
			// Every key attribute must already be loaded. A key that is missing from attributes
			// makes the indexer throw KeyNotFoundException.
			foreach (string s in GetKeyAttributes())
				iCollection.Add(s, attributes[s].Value);
		}

		/// <summary>
		/// flagged if any attribute changed. dirty flag is handled centrally.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				bool result = false;

				// The loop goes through every attribute so that each changed one is logged, even
				// after the result is already true.
				foreach (KeyValuePair<string, AttributeValue> kvp in attributes)
				{
					if (kvp.Value.HasChanged)
						Logger.WriteVerbose("Attribute: {0} Value: {1}", kvp.Key, kvp.Value.Value);

					result |= kvp.Value.HasChanged;
				}

				return result;
            }
		}


		/// <summary>
		/// commit changes to a storage system via the ModifyObject command.
		/// </summary>
		public bool ModifyObject(StorageCenter iSystemCom)
		{
			// When nothing has changed, no request is sent and the result is success.
			if (!IsDirty)
				return true;

			// The key attributes go first so the service can identify the object. A changed
			// attribute that is also a key would make Add throw, because the key is already
			// present.
			Dictionary<string, string> indexes = new Dictionary<string, string>();
			FormatKeyAttributes(indexes);

			foreach (KeyValuePair<string, AttributeValue> kvp in attributes)
			{
				// Change flags are cleared only after the request succeeds. Changes whose value
				// is null are not sent and keep their flag.
				if (kvp.Value.HasChanged && kvp.Value.Value != null)
				{
					indexes.Add(kvp.Key, kvp.Value.Value);
				}
			}

			bool success = NorvaNorFactory.ModifyObject(iSystemCom, GetObjectType(), indexes, GetObjectSubtype()).ErrorCode == ErrorCode.NoError;

			if (success)
			{
				foreach (KeyValuePair<string, AttributeValue> kvp in attributes)
				{
					if (kvp.Value.HasChanged && kvp.Value.Value != null)
						kvp.Value.HasChanged = false;
				}
			}

			return success;
		}

		protected bool RunMethod(StorageCenter iSystemCom, string iMethod, Dictionary<string, string> iArguments, bool iAsync)
		{
			return RunMethodResult(iSystemCom, iMethod, iArguments, iAsync).ErrorCode == ErrorCode.NoError;
		}

		/// <summary>
		/// RunMethod on the CompObjFactory with the provided parameters.
		/// Returns the XMLResults returned. 
		/// </summary>
		/// <param name="iSystemCom"></param>
		/// <param name="iMethod"></param>
		/// <param name="iArguments"></param>
		/// <param name="iAsync"></param>
		/// <returns></returns>
		protected XMLResult RunMethodResult(StorageCenter iSystemCom, string iMethod, Dictionary<string, string> iArguments, bool iAsync)
		{
			Dictionary<string, string> indexes = new Dictionary<string, string>();
			FormatKeyAttributes(indexes);

			XMLResult xmlr;

			if (iArguments != null)
			{
				foreach (KeyValuePair<string, string> kvp in iArguments)
				{
					// Key attributes win over caller arguments that have the same name. Such
					// arguments are dropped silently.
					if (!indexes.ContainsKey(kvp.Key))
						indexes.Add(kvp.Key, kvp.Value);
				}
			}
				
			// A subtyped object goes through CallSubMethod, and that path does not pass the async
			// name.
			if (GetObjectSubtype() != null)
				xmlr = NorvaNorFactory.CallSubMethod(iSystemCom, GetObjectType(), indexes, iMethod, GetObjectSubtype());
			else
				xmlr = NorvaNorFactory.CallMethod(iSystemCom, GetObjectType(), indexes, iMethod, iAsync ? iMethod : null);

			// A null result is replaced by an XMLException result, so callers always get an object
			// back and the error text is also stored on iSystemCom.
			if (xmlr == null)
			{
				iSystemCom.ErrorString = "XML result from system was null.";
				xmlr = new XMLResult();
				xmlr.ErrorCode = ErrorCode.XMLException;
				xmlr.ErrorMessage = iSystemCom.ErrorString;
			}

			return xmlr;
		}

		protected bool RunMethod(StorageCenter iSystemCom, string iMethod)
		{
			return RunMethod(iSystemCom, iMethod, null, false);
		}

		protected bool RunMethod(StorageCenter iSystemCom, string iMethod, bool iAsync)
		{
			return RunMethod(iSystemCom, iMethod, null, iAsync);
		}

		protected bool RunMethod(StorageCenter iSystemCom, string iMethod, Dictionary<string, string> iArguments)
		{
			return RunMethod(iSystemCom, iMethod, iArguments, false);
		}

		protected bool RunSubMethod(StorageCenter iSystemCom, string iSubMethod, Dictionary<string, string> iArguments, bool iAsync)
		{
			Dictionary<string, string> indexes = new Dictionary<string, string>();
			FormatKeyAttributes(indexes);

			if (iArguments != null)
			{
				// Unlike RunMethodResult, an argument that repeats a key attribute name makes Add
				// throw here.
				foreach (KeyValuePair<string, string> kvp in iArguments)
					indexes.Add(kvp.Key, kvp.Value);
			}

			return NorvaNorFactory.CallSubMethod(iSystemCom, GetObjectType(), indexes, iSubMethod,
				GetObjectSubtype(), iAsync ? iSubMethod : null).ErrorCode == ErrorCode.NoError;
		}

		protected bool RunSubMethod(StorageCenter iSystemCom, string iSubMethod, bool iAsync)
		{
			return RunSubMethod(iSystemCom, iSubMethod, null, iAsync);
		}

		protected bool RunSubMethod(StorageCenter iSystemCom, string iSubMethod, Dictionary<string, string> iArguments)
		{
			return RunSubMethod(iSystemCom, iSubMethod, iArguments, false);
		}

		protected bool RunSubMethod(StorageCenter iSystemCom, string iSubMethod)
		{
			return RunSubMethod(iSystemCom, iSubMethod, null, false);
		}

		protected bool DeleteObjectGeneric(StorageCenter iSystemCom)
		{
			Dictionary<string, string> indexes = new Dictionary<string, string>();
			FormatKeyAttributes(indexes);

			XMLResult xmlr = null;

			if (GetObjectSubtype() != null)
				xmlr = NorvaNorFactory.DeleteObject(iSystemCom, GetObjectType(), indexes, GetObjectSubtype());
			else
				xmlr = NorvaNorFactory.DeleteObject(iSystemCom, GetObjectType(), indexes);

			// A null result is treated as a failure, and the reason is stored on the connection.
			if (xmlr == null)
			{
				iSystemCom.ErrorString = "Result was null when attempting to delete object";
				return false;
			}

			return xmlr.ErrorCode == ErrorCode.NoError;
		}

		protected bool DeleteObjectGenericAsync(StorageCenter iSystemCom, string iDeletionKey)
		{
			Dictionary<string, string> indexes = new Dictionary<string, string>();
			FormatKeyAttributes(indexes);

			XMLResult xmlr = null;
			
            // Async delete is only done for objects without a subtype. Subtyped objects are
            // refused before any request is sent.
            if (GetObjectSubtype() != null)
			{
				iSystemCom.ErrorString = "Attempted to delete subtyped object, not supported.";
				return false;
			}

			xmlr = NorvaNorFactory.DeleteObjectAsync(iSystemCom, GetObjectType(), indexes, iDeletionKey);

			if (xmlr == null)
			{
				iSystemCom.ErrorString = "Result was null when attempting to delete object";
				return false;
			}

			return xmlr.ErrorCode == ErrorCode.NoError;
		}

		protected static List<XmlNodeList> GetBulkInternal(StorageCenter iSystemCom, string[] iAttributes,
			Dictionary<string, string> iFilter, bool iDoAsync, string iObjectType,
			string iObjectSubType, string iObjectTypeXML)
		{

			List<XMLFilter> xmlFilters = null;
            // A null filter is passed on as a null list, not as an empty one.
            if (iFilter != null)
			{
				xmlFilters = new List<XMLFilter>();
				foreach(KeyValuePair<string, string> kvp in iFilter)
					xmlFilters.Add(new XMLFilter(kvp.Key, kvp.Value));
			}

			return GetBulkInternalRegEx(iSystemCom, iAttributes, xmlFilters, iDoAsync, iObjectType, iObjectSubType, iObjectTypeXML);
		}

		protected static List<XmlNodeList> GetBulkInternalRegEx(StorageCenter iSystemCom, string[] iAttributes,
		List<XMLFilter> iXmlFilter, bool iDoAsync, string iObjectType,
		string iObjectSubType, string iObjectTypeXML)
		{
			Dictionary<string, string> attributes = null;
			// Each requested attribute name is sent with a null value. A null list leaves the
			// dictionary null and sends no attribute names.
			if (iAttributes != null)
			{
				attributes = new Dictionary<string, string>(iAttributes.Length);
				foreach (string x in iAttributes)
					attributes.Add(x, null);
			}

			string asyncName = null;
			// The async job name comes from the object type, for example "GetBulk-Controller".
			if (iDoAsync)
				asyncName = string.Format("GetBulk-{0}", iObjectType);

			XMLResult xmlResult = NorvaNorFactory.GetBulkWithFilter(iSystemCom, iObjectType, attributes, iObjectSubType, asyncName, iXmlFilter);
			List<XmlNodeList> resultList = new List<XmlNodeList>();

			// A failed or null result gives an empty list, never null.
			if (xmlResult != null && xmlResult.ErrorCode == ErrorCode.NoError)
				resultList = xmlResult.GetChildNodes(iObjectTypeXML);

			return resultList;
		}

		/// <summary>
		/// Do a query to get the object of type <tt>T</tt>.
		/// The first object of the result that can be created is returned.
		/// </summary>
		/// <typeparam name="T">Type of the object</typeparam>
		/// <param name="storageCenter">Instance of the storage system communication object</param>
		/// <param name="objectType">type in the new xml API notation</param>
		/// <param name="objectSubType">sub type like Fctape for example if any</param>
		/// <param name="indexes">key-value pairs that contain the index field names and values to identify an object in the list</param>
		/// <param name="attributes">list of attributes or null for all</param>
		/// <returns></returns>
		protected static T GetInternal<T>(StorageCenter storageCenter, string objectType, string objectSubType, string objectTypeXML, Dictionary<string, string> indexes, string[] attributes) where T : GalnorenObject
		{
			Dictionary<string, string> allIndexes = new Dictionary<string, string>();
			XMLResult result;

			if (indexes != null)
			{
				// Index values come first. Requested attribute names are then added with a null
				// value only when they are not already there, so an index value is never replaced
				// by null.
				foreach (KeyValuePair<string, string> kvp in indexes)
				{
					if (!allIndexes.ContainsKey(kvp.Key))
						allIndexes.Add(kvp.Key, kvp.Value);
				}
			}

			if (attributes != null)
			{
				foreach (string att in attributes)
				{
					if (!allIndexes.ContainsKey(att))
						allIndexes.Add(att, null);
				}
			}

			result = NorvaNorFactory.Get(storageCenter, objectType, allIndexes, objectSubType);

			if (result != null && result.ErrorCode == ErrorCode.NoError)
			{
				// The first node list that builds without an exception is returned. If a list
				// fails, its error is logged and the next one is tried.
				foreach (XmlNodeList subNodes in result.GetChildNodes(objectTypeXML))
				{
					try
					{
						// The object is created without running any constructor, so T needs no
						// usable constructor. Only ParseAttributes fills it, and field
						// initializers do not run, which leaves attributes null until
						// ParseAttributes assigns it.
						T obj = (T)(FormatterServices.GetUninitializedObject(typeof(T)));
						obj.ParseAttributes(subNodes);

						return obj;
					}
					catch (Exception e)
					{
						Logger.WriteError("Problem getting instance of type {0}: {1}", typeof(T), e.Message);
						continue;
					}
				}
			}

			// This returns null when the request fails, when it returns an error code, or when no
			// node list could be turned into a T.
			return default(T);
		}

		/// <summary>
		/// Provides an implementation of <see cref="IComparable.CompareTo"/>.
		/// </summary>
		/// <param name="obj">The object to be compared to this object.</param>
		/// <returns>The return value is negative if the object comes before the object passed to <see cref="object.CompareTo"/>,
		/// positive if the object comes after the object passed to <see cref="object.CompareTo"/>,or zero if the two objects occur in the same position in the sort order.</returns>
		public int CompareTo(object obj)
		{
			if (obj == null)
				return 1;

			// Objects of the same type are ordered by their key attributes in GetKeyAttributes
			// order, each compared as a long. A key that is missing or not numeric counts as 0.
			if (obj.GetType().Equals(GetType()))
			{
				foreach (string key in GetKeyAttributes())
				{
					long thisLong = GetAttributeLong(key);
					long otherLong = ((GalnorenObject)obj).GetAttributeLong(key);

					if (thisLong > otherLong)
						return 1;
					else if (thisLong < otherLong)
						return -1;
				}
			}
			else if (obj is GalnorenObject)
			{
				if (this.GetObjectType() == null)
				{
					if (((GalnorenObject)obj).GetObjectType() != null)
						return -1;
				}
				else
				{
					if (((GalnorenObject)obj).GetObjectType() == null)
						return 1;

					int i = this.GetObjectType().CompareTo(((GalnorenObject)obj).GetObjectType());

					if (i != 0)
						return i;
				}


				if (this.GetObjectSubtype() == null)
				{
					if (((GalnorenObject)obj).GetObjectSubtype() != null)
						return-1;
				}
				else
				{
					if (((GalnorenObject)obj).GetObjectSubtype() == null)
						return 1;

					int i = this.GetObjectSubtype().CompareTo(((GalnorenObject)obj).GetObjectSubtype());

					if (i != 0)
						return i;
				}
            }

			// This is reached when all keys match, when the type and subtype both match, or when
			// obj is not an GalnorenObject.
			return 0;
		}

		/// <summary>
		/// Return string representation of this object: implementation for ToString()
		/// </summary>
		/// <returns>The object Type(Index1, Index2, ...)</returns>
		public override string ToString()
		{
			// The text is built once and reused. Later edits to key attributes do not change it,
			// because cachedToStringValue is never reset here.
			if (cachedToStringValue == null)
			{
				StringBuilder sb = new StringBuilder();

				// The type name is cut after its last dot, so a type such as
				// StorageCenterAPI.StorageSystem.VolumeObject gives "VolumeObject". Each key value
				// is then added in brackets in GetKeyAttributes order, for example
				// "VolumeObject[12][3]".
				sb.Append(GetType().ToString().Substring(GetType().ToString().LastIndexOf(".") + 1));

				Dictionary<string, string> indexes = new Dictionary<string, string>();
				FormatKeyAttributes(indexes);

				if (indexes.Count == 0)
					sb.Append("[nokey]");
				else
				{
					foreach (KeyValuePair<string, string> item in indexes)
						sb.AppendFormat("[{0}]", item.Value);
				}

				cachedToStringValue = sb.ToString();
			}

			return cachedToStringValue;
		}

		/// <summary>
		/// Compares the current instance with another object of the same type.
		/// </summary>
		/// <returns>
		/// true if the current instance is equal to the other parameter; otherwise, false.
		/// </returns>
		/// <param name="iObject">An object to compare with this instance. </param>
		public override bool Equals(object iObject)
		{
			// Equality follows CompareTo. Two objects of the same type are equal when every key
			// attribute compares equal as a long.
			return CompareTo(iObject) == 0;
		}

		/// <summary>
		/// Serves as a hash function for a particular type, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			int i = 0;
			StringBuilder sb = new StringBuilder();

			Dictionary<string, string> indexes = new Dictionary<string, string>();
			FormatKeyAttributes(indexes);

			// An object with no key attributes hashes as the text "0", which parses to 0.
			if (indexes.Count == 0)
				sb.Append("0");
			else
			{
				foreach (KeyValuePair<string, string> item in indexes)
					sb.Append(item.Value);
			}

			// The key values are joined with no separator and parsed as an int. Keys 12 and 3 give
			// 123. If the joined text does not fit in an int or is not numeric, TryParse leaves i
			// at 0, so such objects all hash to 0.
			int.TryParse(sb.ToString(), out i);

			return i;
		}

		public void LogObjectAttributes()
		{
			Logger.WriteVerbose(ToString());

			Dictionary<string, string> d = GetAllAttributesDirect();
			foreach (string key in d.Keys)
				Logger.WriteVerbose("{0,-20} : {1}", key, d[key]);
		}
	}
}

/*
 * Represents one remote "PITC" object of the "galnoren" subtype and the commands that act on it,
 * building on the GalnorenObject base. The static Get and GetBulk methods send key or filter
 * values through the base query helpers and wrap each returned XmlNodeList in a new instance,
 * since the constructor is private. Typed properties then read or write attributes by name through
 * the base accessors. Instance methods run remote commands that carry the object's History value,
 * and GetUserStrMaxLength reads the allowed UserStr length from the system's name table.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using StorageCenterAPI;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Virtualization
{
    /// <summary>
	/// Class for PITCObject.
	/// </summary>
    public class PITCObject : GalnorenObject
    {
        #region Constant Strings
        /// <summary>
        /// Fallback length that GetUserStrMaxLength returns when the command fails, no UserStr row
        /// is found, or its Length text does not parse as an int.
        /// </summary>
        private static readonly int REPLAY_DESC_LENGTH = 32;

		/// <summary>
		/// The `new` modifier hides the base class statics of the same name, so the overrides below
		/// and the query calls in this class use the PITC values. OBJECT_XML_KEY is the element
		/// name looked up in command results.
		/// </summary>
		protected new static readonly string OBJECT_TYPE				= "PITC";
		protected new static readonly string OBJECT_SUBTYPE				= "galnoren";
		protected new static readonly string OBJECT_XML_KEY				= "PITC";

        /// <summary>
        /// Child element names read from each row of the name table that GetUserStrMaxLength scans.
        /// They are not object attributes.
        /// </summary>
        public static readonly string ELEMENT_Name = "Name";
        public static readonly string ELEMENT_Length = "Length";
		/// <summary>
		/// Attribute names used as keys for the base get and set helpers, for the Get key store and
		/// for bulk filter dictionaries, so each must match the name the system reports.
		/// </summary>
		public static readonly string ATTRIBUTE_CoalesceAttempts		= "CoalesceAttempts";
		public static readonly string ATTRIBUTE_CoalesceDesc			= "CoalesceDesc";
		public static readonly string ATTRIBUTE_Commit					= "Commit";
		public static readonly string ATTRIBUTE_CommitPayload			= "CommitPayload";
		public static readonly string ATTRIBUTE_ControlState			= "ControlState";
		public static readonly string ATTRIBUTE_CreateSource			= "CreateSource";
		public static readonly string ATTRIBUTE_CreateVolumeIndex		= "CreateVolumeIndex";
		public static readonly string ATTRIBUTE_ExpireTime				= "ExpireTime";
		public static readonly string ATTRIBUTE_FreezeTime				= "FreezeTime";
		public static readonly string ATTRIBUTE_History					= "History";
		public static readonly string ATTRIBUTE_Index					= "Index";
		public static readonly string ATTRIBUTE_Move					= "Move";
		public static readonly string ATTRIBUTE_NextIndex				= "NextIndex";
		public static readonly string ATTRIBUTE_NextOffset				= "NextOffset";
		public static readonly string ATTRIBUTE_NextPageAddress			= "NextPageAddress";
		public static readonly string ATTRIBUTE_Offset					= "Offset";
		public static readonly string ATTRIBUTE_OldOffset				= "OldOffset";
		public static readonly string ATTRIBUTE_OldPageAddress			= "OldPageAddress";
		public static readonly string ATTRIBUTE_Options					= "Options";
		public static readonly string ATTRIBUTE_OriginalCopyHistory		= "OriginalCopyHistory";
		public static readonly string ATTRIBUTE_OriginalCopyIndex		= "OriginalCopyIndex";
		public static readonly string ATTRIBUTE_OriginalSystemId		= "OriginalSystemId";
		public static readonly string ATTRIBUTE_OwnedPageCount			= "OwnedPageCount";
		public static readonly string ATTRIBUTE_PageAddress				= "PageAddress";
		public static readonly string ATTRIBUTE_PageCount				= "PageCount";
		public static readonly string ATTRIBUTE_PagePoolClassCount1		= "PagePoolClassCount1";
		public static readonly string ATTRIBUTE_PagePoolClassCount10	= "PagePoolClassCount10";
		public static readonly string ATTRIBUTE_PagePoolClassCount2		= "PagePoolClassCount2";
		public static readonly string ATTRIBUTE_PagePoolClassCount3		= "PagePoolClassCount3";
		public static readonly string ATTRIBUTE_PagePoolClassCount4		= "PagePoolClassCount4";
		public static readonly string ATTRIBUTE_PagePoolClassCount5		= "PagePoolClassCount5";
		public static readonly string ATTRIBUTE_PagePoolClassCount6		= "PagePoolClassCount6";
		public static readonly string ATTRIBUTE_PagePoolClassCount7		= "PagePoolClassCount7";
		public static readonly string ATTRIBUTE_PagePoolClassCount8		= "PagePoolClassCount8";
		public static readonly string ATTRIBUTE_PagePoolClassCount9		= "PagePoolClassCount9";
		public static readonly string ATTRIBUTE_PagePoolClassCountArray	= "PagePoolClassCountArray";
		public static readonly string ATTRIBUTE_PagePoolClassIOCount1	= "PagePoolClassIOCount1";
		public static readonly string ATTRIBUTE_PagePoolClassIOCount10	= "PagePoolClassIOCount10";
		public static readonly string ATTRIBUTE_PagePoolClassIOCount2	= "PagePoolClassIOCount2";
		public static readonly string ATTRIBUTE_PagePoolClassIOCount3	= "PagePoolClassIOCount3";
		public static readonly string ATTRIBUTE_PagePoolClassIOCount4	= "PagePoolClassIOCount4";
		public static readonly string ATTRIBUTE_PagePoolClassIOCount5	= "PagePoolClassIOCount5";
		public static readonly string ATTRIBUTE_PagePoolClassIOCount6	= "PagePoolClassIOCount6";
		public static readonly string ATTRIBUTE_PagePoolClassIOCount7	= "PagePoolClassIOCount7";
		public static readonly string ATTRIBUTE_PagePoolClassIOCount8	= "PagePoolClassIOCount8";
		public static readonly string ATTRIBUTE_PagePoolClassIOCount9	= "PagePoolClassIOCount9";
		public static readonly string ATTRIBUTE_PagePoolClassIOCountArray = "PagePoolClassIOCountArray";
		public static readonly string ATTRIBUTE_ParentIndex				= "ParentIndex";
		public static readonly string ATTRIBUTE_PayloadLength			= "PayloadLength";
		public static readonly string ATTRIBUTE_PrevIndex				= "PrevIndex";
		public static readonly string ATTRIBUTE_PrevOffset				= "PrevOffset";
		public static readonly string ATTRIBUTE_PrevPageAddress			= "PrevPageAddress";
		public static readonly string ATTRIBUTE_Priority				= "Priority";
		public static readonly string ATTRIBUTE_ProgressionTime			= "ProgressionTime";
		public static readonly string ATTRIBUTE_RuleGroup				= "RuleGroup";
		public static readonly string ATTRIBUTE_ScrubCheckPass			= "ScrubCheckPass";
		public static readonly string ATTRIBUTE_ScrubCommitOkay			= "ScrubCommitOkay";
		public static readonly string ATTRIBUTE_ScrubError				= "ScrubError";
		public static readonly string ATTRIBUTE_Scrub					= "Scrub";
		public static readonly string ATTRIBUTE_State					= "State";
		public static readonly string ATTRIBUTE_TablePageAddress		= "TablePageAddress";
		public static readonly string ATTRIBUTE_TablePageOffset			= "TablePageOffset";
		public static readonly string ATTRIBUTE_UseCount				= "UseCount";
		public static readonly string ATTRIBUTE_UserNum					= "UserNum";
		public static readonly string ATTRIBUTE_UserStr					= "UserStr";
		public static readonly string ATTRIBUTE_ViewVolumeIndex			= "ViewVolumeIndex";
		public static readonly string ATTRIBUTE_AppIdStr				= "AppIdStr";
		
		/// <summary>
		/// Remote method names passed to RunMethod or RunMethodResult by the instance methods at
		/// the end of the class.
		/// </summary>
		public static readonly string METHOD_Commit						= "Commit";
		public static readonly string METHOD_CreateView					= "CreateView";
		public static readonly string METHOD_NewSpace					= "NewSpace";
		public static readonly string METHOD_PreAllocateStop			= "PreAllocateStop";
		public static readonly string METHOD_RecoverCoalesceFailure		= "RecoverCoalesceFailure";
		public static readonly string METHOD_Recovery					= "Recovery";
		#endregion		

		#region Object_Functions
		/// <summary>
		/// Lets generic base-class code address this object with the PITC type.
		/// </summary>
		protected override string GetObjectType()
		{
			return OBJECT_TYPE;
		}

		/// <summary>
		/// Lets generic base-class code address this object with the galnoren subtype.
		/// </summary>
		protected override string GetObjectSubtype()
		{
			return OBJECT_SUBTYPE;
		}

        /// <summary>
        /// History and Index together identify one object, the same pair that Get places in its key
        /// store.
        /// </summary>
        protected override List<string> GetKeyAttributes()
		{
			return new List<string> { ATTRIBUTE_History, ATTRIBUTE_Index };
		}

		/// <summary>
		/// Private, so instances come only from node lists returned by the query methods in this
		/// class.
		/// </summary>
		private PITCObject(XmlNodeList iNodes) : base(iNodes) { }

		/// <summary>
		/// Builds a two-entry key store from the history and index numbers as decimal strings. For
		/// example, Get(sc, 3, 7) sends History "3" and Index "7". The extra attribute names are
		/// forwarded unchanged to GetInternal, which returns the object.
		/// </summary>
		public static PITCObject Get(StorageCenter iSystemCom, uint iHistoryIndex, uint iPITCIndex, params string[] attributes)
		{
			Dictionary<string, string> vKeystore = new Dictionary<string, string>(2);

			vKeystore.Add(ATTRIBUTE_History, iHistoryIndex.ToString());
			vKeystore.Add(ATTRIBUTE_Index, iPITCIndex.ToString());

			return GalnorenObject.GetInternal<PITCObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, vKeystore, attributes);
		}

		/// <summary>
		/// Wraps each XmlNodeList yielded by GetBulkInternal in a PITCObject, in the order yielded.
		/// The result is a new list, so on success it is empty rather than null when nothing
		/// matches.
		/// </summary>
		public static List<PITCObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
		{
			List<PITCObject> retPITCs = new List<PITCObject>();

			foreach (XmlNodeList vPITCNodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
			{
				retPITCs.Add(new PITCObject(vPITCNodes));
			}

			return retPITCs;
		}

		/// <summary>
		/// Convenience overloads fill omitted arguments with null and use synchronous retrieval
		/// (false), except the first, which lets the caller choose.
		/// </summary>
		public static List<PITCObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
		public static List<PITCObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
		public static List<PITCObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
		/// <summary>
		/// The cast is needed because a bare null would match both the string[] and the Dictionary
		/// overloads, which the compiler rejects as ambiguous.
		/// </summary>
		public static List<PITCObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, (string[])null); }
		/// <summary>
		/// Filters on the Index attribute using the given number as a decimal string. For example,
		/// 12 becomes the filter Index = "12".
		/// </summary>
		public static List<PITCObject> GetBulk(StorageCenter iSystemCom, uint iPagepoolIndex)
		{
			Dictionary<string, string> vKeystore = new Dictionary<string, string>(1);

			vKeystore.Add(ATTRIBUTE_Index, System.Convert.ToString(iPagepoolIndex));

			return GetBulk(iSystemCom, vKeystore);
		}

		/// <summary>
		/// Same wrapping as GetBulk, but takes XMLFilter entries through GetBulkInternalRegEx, with
		/// no attribute list and synchronous retrieval.
		/// </summary>
		public static List<PITCObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
		{
			List<PITCObject> retPITCs = new List<PITCObject>();

			foreach (XmlNodeList vPITCNodes in GetBulkInternalRegEx(iSystemCom, null, iFilter, false, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
			{
				retPITCs.Add(new PITCObject(vPITCNodes));
			}

			return retPITCs;
		}

		/// <summary>
		/// Deletes this object on the system through the base generic delete and reports its
		/// success flag.
		/// </summary>
		public bool DeleteObject(StorageCenter iSystemCom)
		{
			return base.DeleteObjectGeneric(iSystemCom);
		}

		/// <summary>
		/// Fetches every PITC object and tries to delete each one. Because of `&amp;=`, a failure
		/// does not stop the loop. The result is true only if every delete succeeded, and also true
		/// when there are no objects.
		/// </summary>
		public static bool DeleteAll(StorageCenter iSystemCom)
		{
			List<PITCObject> vPITCs = GetBulk(iSystemCom);
			bool vRetVal = true;
			
			// Logs and returns false without deleting anything when the fetch yields null.
			if (vPITCs == null)
			{
				Logging.Logger.WriteError("Error getting pitc objects from system");
				return false;
			}

			foreach (PITCObject thisPITC in vPITCs)
			{
				vRetVal &= thisPITC.DeleteObject(iSystemCom);
			}

			return vRetVal;
		}
		
		/// <summary>
		/// Runs the NAME_ATABLE command for PITC and scans the rows under the first PITC node list.
		/// It looks for the row whose Name element is UserStr and returns that row's Length as an
		/// int. For example, a row holding Name "UserStr" and Length "64" yields 64. An error code,
		/// no rows, no matching row, or Length "abc" yields 32.
		/// </summary>
		public static int GetUserStrMaxLength(StorageCenter iSystemCom)
        {
            XMLResult vObjResult = NorvaNorFactory.DoCommand(iSystemCom, "PITC", null, null, "NAME_ATABLE");
            // Any nonzero error code or null result falls through to the default length.
            if (vObjResult != null && vObjResult.ErrorCode == 0)
            {
                List<XmlNodeList> vObjectNodeList = vObjResult.GetChildNodes("PITC");
                if (vObjectNodeList != null && vObjectNodeList.Count > 0)
                {
                    foreach (XmlNode valRow in vObjectNodeList[0])
                    {
                        // Reset for each row so a Length or match from an earlier row cannot
                        // combine with a later row.
                        string uLength = string.Empty;
                        bool foundCommitment = false;
                        // The check at the bottom runs after every child, so the row matches
                        // whether Length comes before or after Name.
                        foreach (XmlNode valAttr in valRow)
                        {
                            if (valAttr.Name.Equals(PITCObject.ELEMENT_Name))
                            {
                                if (!valAttr.InnerText.Equals(ATTRIBUTE_UserStr))
                                {
                                    // Leaves only the inner loop and moves on to the next row,
                                    // because this row describes another attribute.
                                    break;
                                }

                                foundCommitment = true;
                            }
                            else if (valAttr.Name.Equals(ELEMENT_Length))
                            {
                                uLength = valAttr.InnerText;
                            }

                            if(foundCommitment && !string.IsNullOrEmpty(uLength))
                            {
                                // Returns on the first matching row, so later rows are never read.
                                // An unparsable Length still ends the search, with the default
                                // value.
                                return int.TryParse( uLength, out int lenVal ) ? lenVal : REPLAY_DESC_LENGTH;
                            }
                        }
                    }
                }
            }

            return REPLAY_DESC_LENGTH;
		}
		#endregion

		#region Object_Attributes
		/// <summary>
		/// Each getter reads the named attribute through the base helper on every access and stores
		/// no value of its own. Setters write through the matching base helper.
		/// </summary>
		public uint          CoalesceAttempts              { get { return GetAttributeUInt(ATTRIBUTE_CoalesceAttempts);}}
		public string        CoalesceDescription           { get { return GetAttributeString(ATTRIBUTE_CoalesceDesc);} set { SetAttributeString(ATTRIBUTE_CoalesceDesc, value);}}
		public uint          Commit                        { get { return GetAttributeUInt(ATTRIBUTE_Commit);}}
		public uint          CommitPayload                 { get { return GetAttributeUInt(ATTRIBUTE_CommitPayload);}}
		/// <summary>
		/// The stored number is cast straight to the enum. C# enum casts do not check the value, so
		/// an unknown number still yields a ControlState holding that number.
		/// </summary>
		public ControlState  ControlState                  { get { return (ControlState)GetAttributeUInt(ATTRIBUTE_ControlState);}}
		public CreateSource  CreateSource                  { get { return (CreateSource)GetAttributeUInt(ATTRIBUTE_CreateSource);}}
		public uint          CreateVolumeIndex             { get { return GetAttributeUInt(ATTRIBUTE_CreateVolumeIndex);}}
		public string        ExpireTime                    { get { return GetAttributeString(ATTRIBUTE_ExpireTime);} set { SetAttributeString(ATTRIBUTE_ExpireTime, value);}}
		/// <summary>
		/// Derived on each access by converting the ExpireTime string with TimestampToDate, so
		/// setting ExpireTime changes this value too.
		/// </summary>
		public System.DateTime ExpireTimeDate              { get { return TimestampToDate(ExpireTime); }}
		public string        FreezeTime                    { get { return GetAttributeString(ATTRIBUTE_FreezeTime);}}
		/// <summary>
		/// Converted from the FreezeTime string on each access. There is no setter because
		/// FreezeTime is read-only here.
		/// </summary>
		public System.DateTime FreezeTimeDate              { get { return TimestampToDate(FreezeTime); }}
		public uint          History                       { get { return GetAttributeUInt(ATTRIBUTE_History);}}
		public uint          Index                         { get { return GetAttributeUInt(ATTRIBUTE_Index);}}
		public uint          Move                          { get { return GetAttributeUInt(ATTRIBUTE_Move);}}
		public uint          NextIndex                     { get { return GetAttributeUInt(ATTRIBUTE_NextIndex);}}
		public uint          NextOffset                    { get { return GetAttributeUInt(ATTRIBUTE_NextOffset);}}
		public uint          NextPageAddress               { get { return GetAttributeUInt(ATTRIBUTE_NextPageAddress);}}
		public uint          Offset                        { get { return GetAttributeUInt(ATTRIBUTE_Offset);}}
		public uint          OldOffset                     { get { return GetAttributeUInt(ATTRIBUTE_OldOffset);}}
		public uint          OldPageAddress                { get { return GetAttributeUInt(ATTRIBUTE_OldPageAddress);}}
		public uint          Options                       { get { return GetAttributeUInt(ATTRIBUTE_Options);} set { SetAttributeUInt(ATTRIBUTE_Options, value);}}
		public uint          OriginalCopyHistory           { get { return GetAttributeUInt(ATTRIBUTE_OriginalCopyHistory);}}
		public uint          OriginalCopyIndex             { get { return GetAttributeUInt(ATTRIBUTE_OriginalCopyIndex);}}
		public uint          OriginalSystemID              { get { return GetAttributeUInt(ATTRIBUTE_OriginalSystemId);}}
		public uint          OwnedPageCount                { get { return GetAttributeUInt(ATTRIBUTE_OwnedPageCount);}}
		public uint          PageAddress                   { get { return GetAttributeUInt(ATTRIBUTE_PageAddress);}}
		public uint          PageCount                     { get { return GetAttributeUInt(ATTRIBUTE_PageCount);}}
		/// <summary>
		/// Ten numbered counters, each read separately by name.
		/// </summary>
		public uint          PagepoolClassCount1           { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassCount1);}}
		public uint          PagepoolClassCount2           { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassCount2);}}
		public uint          PagepoolClassCount3           { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassCount3);}}
		public uint          PagepoolClassCount4           { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassCount4);}}
		public uint          PagepoolClassCount5           { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassCount5);}}
		public uint          PagepoolClassCount6           { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassCount6);}}
		public uint          PagepoolClassCount7           { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassCount7);}}
		public uint          PagepoolClassCount8           { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassCount8);}}
		public uint          PagepoolClassCount9           { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassCount9);}}
		public uint          PagepoolClassCount10          { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassCount10);}}
		/// <summary>
		/// Returned as the raw attribute string. It is not split or parsed into numbers here.
		/// </summary>
		public string        PagePoolClassCountArray       { get { return GetAttributeString(ATTRIBUTE_PagePoolClassCountArray);}}
		/// <summary>
		/// Ten numbered I/O counters, each read separately, like the class counts above.
		/// </summary>
		public uint          PagepoolClassIOCount1         { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassIOCount1);}}
		public uint          PagepoolClassIOCount2         { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassIOCount2);}}
		public uint          PagepoolClassIOCount3         { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassIOCount3);}}
		public uint          PagepoolClassIOCount4         { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassIOCount4);}}
		public uint          PagepoolClassIOCount5         { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassIOCount5);}}
		public uint          PagepoolClassIOCount6         { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassIOCount6);}}
		public uint          PagepoolClassIOCount7         { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassIOCount7);}}
		public uint          PagepoolClassIOCount8         { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassIOCount8);}}
		public uint          PagepoolClassIOCount9         { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassIOCount9);}}
		public uint          PagepoolClassIOCount10        { get { return GetAttributeUInt(ATTRIBUTE_PagePoolClassIOCount10);}}
		public string        PagePoolClassIOCountArray     { get { return GetAttributeString(ATTRIBUTE_PagePoolClassIOCountArray);}}
		public uint          ParentIndex                   { get { return GetAttributeUInt(ATTRIBUTE_ParentIndex);}}
		public uint          PayloadLength                 { get { return GetAttributeUInt(ATTRIBUTE_PayloadLength);}}
		public uint          PreviousIndex                 { get { return GetAttributeUInt(ATTRIBUTE_PrevIndex);}}
		public uint          PreviousOffset                { get { return GetAttributeUInt(ATTRIBUTE_PrevOffset);}}
		public uint          PreviousPageAddress           { get { return GetAttributeUInt(ATTRIBUTE_PrevPageAddress);}}
		public uint          Priority                      { get { return GetAttributeUInt(ATTRIBUTE_Priority); } set { SetAttributeUInt(ATTRIBUTE_Priority, value); } }
		public string        ProgressionTime               { get { return GetAttributeString(ATTRIBUTE_ProgressionTime);}}
		/// <summary>
		/// Converted from the ProgressionTime string on each access.
		/// </summary>
		public System.DateTime ProgressionTimeDate          { get { return TimestampToDate(ProgressionTime); }}
		public uint          RuleGroup                     { get { return GetAttributeUInt(ATTRIBUTE_RuleGroup);} set { SetAttributeUInt(ATTRIBUTE_RuleGroup, value);}}
		public bool          ScrubCheckPass                { get { return GetAttributeBool(ATTRIBUTE_ScrubCheckPass);}}
		public bool          ScrubCommitOkay               { get { return GetAttributeBool(ATTRIBUTE_ScrubCommitOkay);} set { SetAttributeBool(ATTRIBUTE_ScrubCommitOkay, value);}}
		public uint          ScrubError                    { get { return GetAttributeUInt(ATTRIBUTE_ScrubError);}}
		public uint          Scrub                         { get { return GetAttributeUInt(ATTRIBUTE_Scrub);}}
		/// <summary>
		/// Cast to PITCState without a range check, like ControlState.
		/// </summary>
		public PITCState     State                         { get { return (PITCState)GetAttributeUInt(ATTRIBUTE_State);}}
		public uint          TablePageAddress              { get { return GetAttributeUInt(ATTRIBUTE_TablePageAddress);}}
		public uint          TablePageOffset               { get { return GetAttributeUInt(ATTRIBUTE_TablePageOffset);}}
		public uint          UseCount                      { get { return GetAttributeUInt(ATTRIBUTE_UseCount);}}
		public uint          UserNum                       { get { return GetAttributeUInt(ATTRIBUTE_UserNum);} set { SetAttributeUInt(ATTRIBUTE_UserNum, value);}}
		/// <summary>
		/// GetUserStrMaxLength reports the length the system allows for this attribute. This setter
		/// itself does not check it.
		/// </summary>
		public string        UserString                    { get { return GetAttributeString(ATTRIBUTE_UserStr);} set { SetAttributeString(ATTRIBUTE_UserStr, value);}}
		public uint          ViewVolumeIndex               { get { return GetAttributeUInt(ATTRIBUTE_ViewVolumeIndex);}}
		public string        AppIdStr                      { get { return GetAttributeString(ATTRIBUTE_AppIdStr);} set { SetAttributeString(ATTRIBUTE_AppIdStr, value);}}
		#endregion
		
		#region Object_Methods
		/// <summary>
		/// Sends the Commit method with this object's current History value as its only parameter.
		/// Index is not included. The result is RunMethod's success flag.
		/// </summary>
		public bool CommitMethod(StorageCenter iSystemCom)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>(2);

			parameters.Add(ATTRIBUTE_History, System.Convert.ToString(this.History));

			return RunMethod(iSystemCom, METHOD_Commit, parameters);
		}
		
		/// <summary>
		/// Like CommitMethod, but passes true as RunMethod's extra argument, as CreateViewEx does
		/// with RunMethodResult. Only success or failure is reported.
		/// </summary>
		public bool CreateView(StorageCenter iSystemCom)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>(2);

			parameters.Add(ATTRIBUTE_History, System.Convert.ToString(this.History));

			return RunMethod(iSystemCom, METHOD_CreateView, parameters, true);
		}

		/// <summary>
		/// Runs the same CreateView command as CreateView but keeps the XML result. When the error
		/// code is zero, it wraps the first node list found under the PITC key in a new object.
		/// Otherwise it returns null, including when the result has no such nodes.
		/// </summary>
		public PITCObject CreateViewEx(StorageCenter iSystemCom)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>(2);

			parameters.Add(ATTRIBUTE_History, System.Convert.ToString(this.History));

			XMLResult iRes = RunMethodResult(iSystemCom, METHOD_CreateView, parameters, true);
			PITCObject retVal = null;

			if (iRes != null && iRes.ErrorCode == 0)
			{
				List<XmlNodeList> vObjectNodeList = iRes.GetChildNodes(OBJECT_XML_KEY);

				if (vObjectNodeList != null && vObjectNodeList.Count > 0)
				{
					retVal = new PITCObject(vObjectNodeList[0]);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Sends NewSpace with the History value and returns the success flag.
		/// </summary>
		public bool NewSpace(StorageCenter iSystemCom)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>(2);

			parameters.Add(ATTRIBUTE_History, System.Convert.ToString(this.History));

			return RunMethod(iSystemCom, METHOD_NewSpace, parameters);
		}

		/// <summary>
		/// Sends RecoverCoalesceFailure with the History value and returns the success flag.
		/// </summary>
		public bool RecoverCoalesceFailure(StorageCenter iSystemCom)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>(2);

			parameters.Add(ATTRIBUTE_History, System.Convert.ToString(this.History));

			return RunMethod(iSystemCom, METHOD_RecoverCoalesceFailure, parameters);
		}

		/// <summary>
		/// Sends Recovery with the History value and returns the success flag.
		/// </summary>
		public bool Recovery(StorageCenter iSystemCom)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>(2);

			parameters.Add(ATTRIBUTE_History, System.Convert.ToString(this.History));

			return RunMethod(iSystemCom, METHOD_Recovery, parameters);
		}
		#endregion
	}
}

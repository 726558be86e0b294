/*
 * Models the fault manager leader record of a StorageCenter, which can be fetched, read, partly
 * written, and asked to run two named methods. Retrieval follows the same path as the other
 * objects: Get filters on Index, and GetBulk wraps each XmlNodeList returned by GetBulkInternal.
 * ignoreController and unIgnoreController call the inherited RunMethod with a method name constant
 * and return its bool result. Properties map onto attributes through the base helpers;
 * IgnoreControllerSN and LeaderSN are the writable ones.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.FaultManager
{
    public class FMLeaderObject : GalnorenObject
    {
        protected static readonly string OBJECT_TYPE = "FaultManager";
        protected static readonly string OBJECT_SUBTYPE = "Leader";

        public static readonly string ATTRIBUTE_IgnoreControllerSN = "IgnoreControllerSN";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LeaderSN = "LeaderSN";
        public static readonly string ATTRIBUTE_LeaderSoFar = "LeaderSoFar";
        public static readonly string ATTRIBUTE_SequenceNumber = "SequenceNumber";
        public static readonly string ATTRIBUTE_State = "State";
        public static readonly string ATTRIBUTE_StateTimeoutState = "StateTimeoutState";

        protected static readonly string OBJECT_XML_KEY = "Leader";

        /// <summary>
        /// Names handed to RunMethod as given. No check on them is made here, so they must match
        /// what the system accepts.
        /// </summary>
        public static readonly string METHOD_IgnoreController = "IgnoreController";
        public static readonly string METHOD_UnIgnoreController = "UnIgnoreController";

        #region Constructor

        private FMLeaderObject(XmlNodeList iNodes) : base(iNodes)
        {
        }
        #endregion
        #region Synchronous Object Instantiation
        /// <summary>
        /// Example: iIndex 2 becomes the filter {Index: "2"} through Convert.ToString.
        /// </summary>
        public static FMLeaderObject Get(StorageCenter iSystemCom, uint iIndex, params string[] attributes)
        {
            Dictionary<string, string> filter = new Dictionary<string, string>(1);
            filter.Add(ATTRIBUTE_Index, Convert.ToString(iIndex));
            return GalnorenObject.GetInternal<FMLeaderObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }
        #endregion

        #region Synchronous Object Construction - bulk
        /// <summary>
        /// Each XmlNodeList from GetBulkInternal becomes one object. No matches gives an empty
        /// list.
        /// </summary>
        public static List<FMLeaderObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<FMLeaderObject> objItems = new List<FMLeaderObject>();

            foreach (XmlNodeList nodeList in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
                                                        OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                objItems.Add(new FMLeaderObject(nodeList));
            }
            return objItems;
        }

        /// <summary>
        /// The shorter overloads supply null attributes or filter, and false for the flag unless
        /// given.
        /// </summary>
        public static List<FMLeaderObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, iDoAsync);
        }

        public static List<FMLeaderObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, (string[])null, iFilter, false);
        }

        public static List<FMLeaderObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, (Dictionary<string, string>)null, false);
        }

        public static List<FMLeaderObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, false);
        }

        /// <summary>
        /// Only the StorageCenter and the method name are passed, and RunMethod's bool comes back
        /// unchanged.
        /// </summary>
        public bool ignoreController(StorageCenter iSystemCom) { return RunMethod(iSystemCom, METHOD_IgnoreController); }
        public bool unIgnoreController(StorageCenter iSystemCom) { return RunMethod(iSystemCom, METHOD_UnIgnoreController); }
        #endregion

        #region Get Properties

        protected override string GetObjectType()
        {
            return FMLeaderObject.OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return FMLeaderObject.OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(1) { ATTRIBUTE_Index };
        }
        #endregion

        #region Attributes

        /// <summary>
        /// Writable serial-number attribute, read and written as uint through the base helpers.
        /// </summary>
        public uint IgnoreControllerSN
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_IgnoreControllerSN);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_IgnoreControllerSN, value);
            }
        }
        /// <summary>
        /// Read-only key attribute that Get filters on.
        /// </summary>
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        public uint LeaderSN
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_LeaderSN);
            }
            set
            {
                SetAttributeUInt(ATTRIBUTE_LeaderSN, value);
            }
        }

        public uint LeaderSoFar
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_LeaderSoFar);
            }
        }

        /// <summary>
        /// SequenceNumber is read as Int64, while the other numeric attributes here are uint.
        /// </summary>
        public Int64 SequenceNumber
        {
            get
            {
                return GetAttributeLong(ATTRIBUTE_SequenceNumber);
            }
        }
        /// <summary>
        /// State and StateTimeoutState come back as raw uint codes; no enum is applied to them
        /// here.
        /// </summary>
        public uint State
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_State);
            }
        }

        public uint StateTimeoutState
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_StateTimeoutState);
            }
        }
        #endregion // Attributes

    }
}

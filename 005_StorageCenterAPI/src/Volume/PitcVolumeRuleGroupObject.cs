/*
 * Reads, creates and deletes the storage system's records that link a volume to a group. Each
 * record is identified by its GroupIndex and VolumeIndex. Get and the GetBulk overloads pass key
 * or filter dictionaries, with the type "PITCVOLUMERULEGROUP" and the XML key
 * "PITCVolumeRuleGroup", to the inherited readers and wrap each returned XmlNodeList through the
 * private constructor. The public Create builds its argument dictionary and sends it through a
 * private helper to NorvaNorFactory.CreateObject. The properties are read-only views of the
 * returned attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Volume
{
    public class PitcVolumeRuleGroupObject : GalnorenObject
    {
        #region Constants
        protected static readonly String OBJECT_TYPE = "PITCVOLUMERULEGROUP";
        /// <summary>
        /// Never assigned, so it is null, and that null is what GetObjectSubtype returns and what
        /// Get and GetBulk pass as the subtype.
        /// </summary>
        protected static readonly String OBJECT_SUBTYPE;
        protected static readonly String OBJECT_XML_KEY = "PITCVolumeRuleGroup";


        public static readonly String ATTRIBUTE_CountValue = "CountValue";
        public static readonly String ATTRIBUTE_GroupIndex = "GroupIndex";
        public static readonly String ATTRIBUTE_RuleName = "RuleName";
        public static readonly String ATTRIBUTE_VolumeIndex = "VolumeIndex";
        public static readonly String ATTRIBUTE_VolumeName = "VolumeName";
        #endregion

        #region GalnorenObject Specific Methods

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
            // Group first, then volume, the same order Get fills its key dictionary.
            return new List<String>(2) { ATTRIBUTE_GroupIndex, ATTRIBUTE_VolumeIndex };
        }

        private PitcVolumeRuleGroupObject(XmlNodeList iNodes)
            : base(iNodes)
        {
            /* Do a custom created GalnorenObject here if needed.
             * When custom adding attributes to the class, remember to add it to the full list on top of the file with the other attributes!*/
        }
        #endregion

        #region Public Static Methods

        /// <summary>
        /// Both indexes are sent as decimal text. Any names in attributes are passed through
        /// unchanged.
        /// </summary>
        public static PitcVolumeRuleGroupObject Get(StorageCenter iSystemCom, UInt32 iGroupIndex, UInt32 iVolumeIndex,
                                        params String[] attributes)
        {
            Dictionary<String, String> keyAttributes = new Dictionary<string, string>(2);
            keyAttributes.Add(ATTRIBUTE_GroupIndex, iGroupIndex.ToString());
            keyAttributes.Add(ATTRIBUTE_VolumeIndex, iVolumeIndex.ToString());

            return GetInternal<PitcVolumeRuleGroupObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyAttributes, attributes);
        }


        public static List<PitcVolumeRuleGroupObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, Boolean iDoAsync)
        {
            List<PitcVolumeRuleGroupObject> tempCCOVectorBase = new List<PitcVolumeRuleGroupObject>();
            List<XmlNodeList> nodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
                                                        OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);
            // A null from GetBulkInternal is logged at verbose level and turned into an empty
            // list, so callers never receive null from any GetBulk overload.
            if (nodeLists == null)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
                return tempCCOVectorBase;
            }

            foreach (XmlNodeList nodeList in nodeLists)
            {
                tempCCOVectorBase.Add(new PitcVolumeRuleGroupObject(nodeList));
            }
            return tempCCOVectorBase;

        }

        /// <summary>
        /// Shorthand overloads: only the first chooses iDoAsync, and the rest pass false. Any
        /// attributes or filter left out are sent as null.
        /// </summary>
        public static List<PitcVolumeRuleGroupObject> GetBulk(StorageCenter iSystemCom, Boolean iDoAsync) { return GetBulk(iSystemCom, null, null, iDoAsync); }
        public static List<PitcVolumeRuleGroupObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter) { return GetBulk(iSystemCom, null, iFilter, false); }
        public static List<PitcVolumeRuleGroupObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter) { return GetBulk(iSystemCom, iAttributes, iFilter, false); }
        public static List<PitcVolumeRuleGroupObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes) { return GetBulk(iSystemCom, iAttributes, null, false); }
        public static List<PitcVolumeRuleGroupObject> GetBulk(StorageCenter iSystemCom) { return GetBulk(iSystemCom, null, null, false); }


        #endregion

        #region CreateWithArgs
        /// <summary>
        /// The result is null if the reply is null, if its ErrorCode is not 0, or if the reply has
        /// no PITCVolumeRuleGroup nodes. Otherwise the first node list is wrapped.
        /// </summary>
        private static PitcVolumeRuleGroupObject Create(StorageCenter iSystemCom, Dictionary<string, string> opts)
        {
            XMLResult result = NorvaNorFactory.CreateObject(iSystemCom, OBJECT_TYPE, opts);

            PitcVolumeRuleGroupObject tempCCO = null;
            if ((result != null) && (result.ErrorCode == 0))
            {
                var nodes = result.GetChildNodes(OBJECT_XML_KEY);
                if (nodes != null && nodes.Count > 0)
                {
                    tempCCO = new PitcVolumeRuleGroupObject(nodes[0]);
                }
            }
            return tempCCO;
        }

        /// <summary>
        /// Takes the volume index before the group index, the reverse of Get's parameter order, so
        /// check the argument order when moving between the two calls.
        /// </summary>
        public static PitcVolumeRuleGroupObject Create(StorageCenter iSystemCom, UInt32 iVolumeIndex, UInt32 iGroupIndex)
        {
            Dictionary<String, String> opts = new Dictionary<string, string>(2);
            opts.Add(ATTRIBUTE_VolumeIndex, iVolumeIndex.ToString());
            opts.Add(ATTRIBUTE_GroupIndex, iGroupIndex.ToString());

            return Create(iSystemCom, opts);
        }
        #endregion

        #region Public Instance Methods

        /// <summary>
        /// Unlike MappingObject.DeleteObject, there is no check first; the request goes straight to
        /// DeleteObjectGeneric.
        /// </summary>
        public bool DeleteObject(StorageCenter iSystemCom)
        {
            return DeleteObjectGeneric(iSystemCom);
        }

        #endregion

        #region Property Wrappers
        public UInt32 CountValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_CountValue); }
        }

        public UInt32 GroupIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_GroupIndex); }
        }

        public String RuleName
        {
            get { return GetAttributeString(ATTRIBUTE_RuleName); }
        }

        public UInt32 VolumeIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_VolumeIndex); }
        }

        public String VolumeName
        {
            get { return GetAttributeString(ATTRIBUTE_VolumeName); }
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI;
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;

namespace StorageCenterAPI.Removable
{
    /// <summary>
    /// A class to handle access to RSPITCARCHIVE objects
    /// </summary>
    public class RsPitcArchiveObject : GalnorenObject
    {
        /// <summary>
        /// Storage for GetObjectType to ensure only one 
        /// string object is made for the object type
        /// </summary>
        protected static readonly string OBJECT_TYPE = "RSPITCARCHIVE";

        /// <summary>
        /// Storage for GetObjectSubtype to ensure only one
        /// string object is made for the object subtype
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = null;

        /// <summary>
        /// Storage for GetObjectXMLKey to ensure only one 
        /// string object is made for the object xml helper key
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "RSPitcArchive";

        /// <summary>
        /// Gets the BlockCount attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_BlockCount = "BlockCount";

        /// <summary>
        /// Gets the CompressionType attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_CompressionType = "CompressionType";

        /// <summary>
        /// Gets the CopySource attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_CopySource = "CopySource";

        /// <summary>
        /// Gets the CopySystemIndex attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_CopySystemIndex = "CopySystemIndex";

        /// <summary>
        /// Gets the CopySystemUID attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_CopySystemUID = "CopySystemUID";

        /// <summary>
        /// Gets the CopyType attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_CopyType = "CopyType";

        /// <summary>
        /// Gets the CountValue attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_CountValue = "CountValue";

        /// <summary>
        /// Gets the DiskArchiveLink attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_DiskArchiveLink = "DiskArchiveLink";

        /// <summary>
        /// Gets the EncryptionSysId attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_EncryptionSysId = "EncryptionSysId";

        /// <summary>
        /// Gets the EncryptionType attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_EncryptionType = "EncryptionType";

        /// <summary>
        /// Gets the EncryptionUID attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_EncryptionUID = "EncryptionUID";

        /// <summary>
        /// Gets the FreezeTime attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_FreezeTime = "FreezeTime";

        /// <summary>
        /// Gets the GUIScratch attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_GUIScratch = "GUIScratch";

        /// <summary>
        /// Gets the Notes attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_Notes = "Notes";

        /// <summary>
        /// Gets the OriginalHistoryIndex attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_OriginalHistoryIndex = "OriginalHistoryIndex";

        /// <summary>
        /// Gets the OriginalPITCIndex attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_OriginalPITCIndex = "OriginalPITCIndex";

        /// <summary>
        /// Gets the OriginalSystemIndex attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_OriginalSystemIndex = "OriginalSystemIndex";

        /// <summary>
        /// Gets the ParentOriginalHistoryIndex attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_ParentOriginalHistoryIndex = "ParentOriginalHistoryIndex";

        /// <summary>
        /// Gets the ParentOriginalPITCIndex attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_ParentOriginalPITCIndex = "ParentOriginalPITCIndex";

        /// <summary>
        /// Gets the ParentOriginalSystemIndex attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_ParentOriginalSystemIndex = "ParentOriginalSystemIndex";

        /// <summary>
        /// Gets the PitcAttrBlob attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_PitcAttrBlob = "PitcAttrBlob";

        /// <summary>
        /// Gets the Purpose attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_Purpose = "Purpose";

        /// <summary>
        /// Gets the SegmentIndex attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_SegmentIndex = "SegmentIndex";

        /// <summary>
        /// Gets the SegmentLast attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_SegmentLast = "SegmentLast";

        /// <summary>
        /// Gets the SourceDataBlockCount attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_SourceDataBlockCount = "SourceDataBlockCount";

        /// <summary>
        /// Gets the VolumeName attribute value from the object
        /// </summary>
        public readonly static string ATTRIBUTE_VolumeName = "VolumeName";

        #region Methods that can be called from GalnorenObject (constant to reduce risk of typo error)

        /// <summary>
        /// Constant string value defining the method for use in the Calc* methods of GalnorenObject
        /// </summary>
        public static readonly string METHOD_Restore = "Restore";

        #endregion

        /// <summary>
        /// Gets the object type for a RsPitcArchiveObject object
        /// </summary>
        protected override string GetObjectType()
        {
            // The base class uses this to name the archive object kind. Changing the literal
            // changes every request it builds.
            return OBJECT_TYPE;
        }

        /// <summary>
        /// Gets the (null in case) subtype for a RsPitcArchiveObject object
        /// </summary>
        protected override string GetObjectSubtype()
        {
            // Archives have no subtype, and null is passed on to the shared getters unchanged.
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Defines the base key attributes of RsPitcArchiveObject
        /// for GetInternal & NorvaNorFactory.CreateObject usage
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            // An archive is identified by three keys together: copy system index, copy system UID
            // and segment index. Each segment of one copy is a separate record. Get must supply
            // exactly these three.
            return new List<string>(3) { ATTRIBUTE_CopySystemIndex, ATTRIBUTE_CopySystemUID, ATTRIBUTE_SegmentIndex };
        }

        /// <summary>
        /// Internal constructor.  Only called from helper methods of this class.
        /// Loads values generically.
        /// </summary>
        /// <param name="iNodes">Passed to base object load helper</param>
        private RsPitcArchiveObject(XmlNodeList iNodes) : base(iNodes) { }

        /// <summary>
        /// Gets a single RsPitcArchiveObject object by its key attributes.
        /// </summary>
        /// <param name="iSystemCom">Passed to base object getter helper</param>
        /// <param name="iCopySystemIndex">Copy system index of the archive</param>
        /// <param name="iCopySystemUID">Copy system UID of the archive</param>
        /// <param name="iSegmentIndex">Segment index of the archive</param>
        /// <param name="attributes">Passed to base object getter helper</param>
        /// <returns>RsPitcArchiveObject object</returns>
        public static RsPitcArchiveObject Get(StorageCenter iSystemCom, uint iCopySystemIndex, uint iCopySystemUID, uint iSegmentIndex, params string[] attributes)
        {
            // Create generic args from passed in arguments specific to this GetInternal method
            Dictionary<string, string> iArgs = new Dictionary<string, string>(3);
            // All three keys are sent as decimal text, e.g. indices 2 and 5 with UID 40 become
            // "2", "40", "5". Omitting any one would not single out a segment.
            iArgs.Add(ATTRIBUTE_CopySystemIndex, iCopySystemIndex.ToString());
            iArgs.Add(ATTRIBUTE_CopySystemUID, iCopySystemUID.ToString());
            iArgs.Add(ATTRIBUTE_SegmentIndex, iSegmentIndex.ToString());

            // Call generic GetInternal with arguments and return its return
            return GetInternal<RsPitcArchiveObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, iArgs, attributes);
        }

        /// <summary>
        /// Gets a list of RsPitcArchiveObject objects.
        /// </summary>
        /// <param name="iSystemCom">Passed to base object getter helper</param>
        /// <param name="iAttributes">Attributes to retrieve</param>
        /// <param name="iFilter">Filter applied to the objects</param>
        /// <param name="iDoAsync">Whether to retrieve the objects asynchronously</param>
        /// <returns>List of RsPitcArchiveObject objects that the attributes/filters & sync/async defined.  May be empty.</returns>
        public static List<RsPitcArchiveObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // Create temporary storage that will get passed back at the end
            List<RsPitcArchiveObject> tmpList = new List<RsPitcArchiveObject>();

            // Get bulk list using a general call to GetBulkInternal.  Passed back return value is a processed list of XmlNodeList
            // objects.
            List<XmlNodeList> nodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // If node list is null notify the log... no other processing necessary
            if (nodeLists == null)
            {
                // A null result is only logged, and the caller receives an empty list rather than
                // null.
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                // Otherwise, iterate over the lists
                foreach (XmlNodeList nodeList in nodeLists)
                {
                    // Add new objects to the temporary return list
                    tmpList.Add(new RsPitcArchiveObject(nodeList));
                }
            }

            // Return the updated list (could be empty... =( )
            return tmpList;
        }

        #region Optional arguments get bulk methods

        /// <summary>
        /// Leaves attributes and filter null, so the choice is left to GetBulkInternal.
        /// </summary>
        public static List<RsPitcArchiveObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Filter-only form that always fetches synchronously.
        /// </summary>
        public static List<RsPitcArchiveObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Attribute-only form with no filter that always fetches synchronously.
        /// </summary>
        public static List<RsPitcArchiveObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Fetches with no attributes, no filter and synchronously.
        /// </summary>
        public static List<RsPitcArchiveObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }


        #endregion



        #region Instance methods

        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the BlockCount attribute.
        /// </summary>
        public UInt64 BlockCount
        {
            get 
            {
                // Block counts are read as 64-bit, as are the other size and origin index fields,
                // so they are not truncated to 32 bits.
                return GetAttributeULong(ATTRIBUTE_BlockCount);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the CompressionType attribute.
        /// </summary>
        public CompressionType CompressionType
        {
            get 
            {
                // The stored number is cast straight to the enum with no range check. A value the
                // enum does not define comes back as an unnamed CompressionType.
                return (CompressionType)GetAttributeUInt(ATTRIBUTE_CompressionType);
            }
            set 
            {
                // This writes the enum's numeric value, so the enum numbering must match the
                // values the system stores.
                SetAttributeUInt(ATTRIBUTE_CompressionType, (uint)value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the CopySource attribute.
        /// </summary>
        public CopySource CopySource
        {
            get 
            {
                // There is no range check on this cast. Unknown source codes pass through as
                // unnamed enum values.
                return (CopySource)GetAttributeUInt(ATTRIBUTE_CopySource);
            }
            set 
            {
                SetAttributeUInt(ATTRIBUTE_CopySource, (uint)value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the CopySystemIndex attribute.
        /// </summary>
        public uint CopySystemIndex
        {
            get 
            {
                // This is part of the three-part key and is read-only for that reason.
                return GetAttributeUInt(ATTRIBUTE_CopySystemIndex);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the CopySystemUID attribute.
        /// </summary>
        public uint CopySystemUID
        {
            get 
            {
                // This is part of the three-part key and is read-only.
                return GetAttributeUInt(ATTRIBUTE_CopySystemUID);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the CopyType attribute.
        /// </summary>
        public CopyType CopyType
        {
            get 
            {
                // This is a read-only cast with no range check, so undefined codes yield unnamed
                // CopyType values.
                return (CopyType)GetAttributeUInt(ATTRIBUTE_CopyType);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the CountValue attribute.
        /// </summary>
        public uint CountValue
        {
            get 
            {
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the DiskArchiveLink attribute.
        /// </summary>
        public string DiskArchiveLink
        {
            get 
            {
                return GetAttributeString(ATTRIBUTE_DiskArchiveLink);
            }
            set 
            {
                SetAttributeString(ATTRIBUTE_DiskArchiveLink, value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the EncryptionSysId attribute.
        /// </summary>
        public uint EncryptionSysId
        {
            get 
            {
                return GetAttributeUInt(ATTRIBUTE_EncryptionSysId);
            }
            set 
            {
                SetAttributeUInt(ATTRIBUTE_EncryptionSysId, value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the EncryptionType attribute.
        /// </summary>
        public EncryptionType EncryptionType
        {
            get 
            {
                // There is no range check on this cast, so an unknown stored code yields an
                // unnamed EncryptionType.
                return (EncryptionType)GetAttributeUInt(ATTRIBUTE_EncryptionType);
            }
            set 
            {
                // This stores the enum's numeric value, so the enum numbers must stay aligned with
                // the stored codes.
                SetAttributeUInt(ATTRIBUTE_EncryptionType, (uint)value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the EncryptionUID attribute.
        /// </summary>
        public uint EncryptionUID
        {
            get 
            {
                return GetAttributeUInt(ATTRIBUTE_EncryptionUID);
            }
            set 
            {
                SetAttributeUInt(ATTRIBUTE_EncryptionUID, value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the FreezeTime attribute.
        /// </summary>
        public string FreezeTime
        {
            get 
            {
                // The time is returned as the raw attribute text with no date parsing. Callers
                // must parse it themselves.
                return GetAttributeString(ATTRIBUTE_FreezeTime);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the GUIScratch attribute.
        /// </summary>
        public string GUIScratch
        {
            get 
            {
                return GetAttributeString(ATTRIBUTE_GUIScratch);
            }
            set 
            {
                SetAttributeString(ATTRIBUTE_GUIScratch, value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the Notes attribute.
        /// </summary>
        public string Notes
        {
            get 
            {
                return GetAttributeString(ATTRIBUTE_Notes);
            }
            set 
            {
                SetAttributeString(ATTRIBUTE_Notes, value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the OriginalHistoryIndex attribute.
        /// </summary>
        public UInt64 OriginalHistoryIndex
        {
            get 
            {
                return GetAttributeULong(ATTRIBUTE_OriginalHistoryIndex);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the OriginalPITCIndex attribute.
        /// </summary>
        public UInt64 OriginalPITCIndex
        {
            get 
            {
                return GetAttributeULong(ATTRIBUTE_OriginalPITCIndex);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the OriginalSystemIndex attribute.
        /// </summary>
        public UInt64 OriginalSystemIndex
        {
            get 
            {
                return GetAttributeULong(ATTRIBUTE_OriginalSystemIndex);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the ParentOriginalHistoryIndex attribute.
        /// </summary>
        public UInt64 ParentOriginalHistoryIndex
        {
            get 
            {
                return GetAttributeULong(ATTRIBUTE_ParentOriginalHistoryIndex);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the ParentOriginalPITCIndex attribute.
        /// </summary>
        public UInt64 ParentOriginalPITCIndex
        {
            get 
            {
                return GetAttributeULong(ATTRIBUTE_ParentOriginalPITCIndex);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the ParentOriginalSystemIndex attribute.
        /// </summary>
        public UInt64 ParentOriginalSystemIndex
        {
            get 
            {
                return GetAttributeULong(ATTRIBUTE_ParentOriginalSystemIndex);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the PitcAttrBlob attribute.
        /// </summary>
        public string PitcAttrBlob
        {
            get 
            {
                return GetAttributeString(ATTRIBUTE_PitcAttrBlob);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the Purpose attribute.
        /// </summary>
        public Purpose Purpose
        {
            get 
            {
                // There is no range check on this cast, so undefined purpose codes come back as
                // unnamed enum values.
                return (Purpose)GetAttributeUInt(ATTRIBUTE_Purpose);
            }
            set 
            {
                // This writes the enum's numeric value, so the numbering must match what the
                // system stores.
                SetAttributeUInt(ATTRIBUTE_Purpose, (uint)value);
            } 
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the SegmentIndex attribute.
        /// </summary>
        public uint SegmentIndex
        {
            get 
            {
                // This is the third key attribute and is read-only.
                return GetAttributeUInt(ATTRIBUTE_SegmentIndex);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the SegmentLast attribute.
        /// </summary>
        public uint SegmentLast
        {
            get 
            {
                return GetAttributeUInt(ATTRIBUTE_SegmentLast);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the SourceDataBlockCount attribute.
        /// </summary>
        public UInt64 SourceDataBlockCount
        {
            get 
            {
                return GetAttributeULong(ATTRIBUTE_SourceDataBlockCount);
            }
        }
                
        /// <summary>
        /// Gets a value from this RsPitcArchiveObject object (from iSystemCom) specified by
        /// the VolumeName attribute.
        /// </summary>
        public string VolumeName
        {
            get 
            {
                return GetAttributeString(ATTRIBUTE_VolumeName);
            }
        }
                
        #endregion

        #region Documented Instance Methods


        /// <summary>
        /// Deletes the rs pitc archive object.
        /// </summary>
        /// <param name="iSystemObj">The i system object.</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public bool DeleteObject(StorageCenter iSystemObj)
        {
            // Delete uses the shared base helper, which identifies the record by the three key
            // attributes. It returns false rather than throwing when the delete fails.
            return DeleteObjectGeneric(iSystemObj);
        }

        #endregion
    }
}

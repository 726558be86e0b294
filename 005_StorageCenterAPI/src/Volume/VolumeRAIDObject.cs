using System;
using System.Collections.Generic;
using StorageCenterAPI.XML;
using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Volume
{
    /// <summary>
    /// Holds attributes of volume RAID object
    /// </summary>
    public class VolumeRAIDObject : GalnorenObject
    {
        /// <summary>
        /// Returns the object type
        /// </summary>
        /// <returns>object type</returns>
        protected override string GetObjectType()
        {
            // The type and subtype returned here must match the ones Get and GetBulk pass, so an
            // instance works on the same server objects it was read as.
            return OBJECT_TYPE;
        }

        /// <summary>
        /// Returns the object subtype
        /// </summary>
        /// <returns>object subtype</returns>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Gets a list of key attribute
        /// </summary>
        /// <returns>list of key attribute</returns>
        protected override List<string> GetKeyAttributes()
        {
            // A volume RAID object is found by two attributes together, the volume and the index
            // within that volume. Get builds its lookup key from these same two names.
            List<String> keys = new List<String>(2);
            // Volume comes first and Index second. Get adds its key entries in the same order.
            keys.Add(ATTRIBUTE_Volume);
            keys.Add(ATTRIBUTE_Index);
            return keys;
        }

        /// <summary>
        /// Object is mostly created by bulk
        /// </summary>
        /// <param name="iNodes">XML containing list of attributes to parse</param>
        private VolumeRAIDObject(System.Xml.XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>
        /// Gets a volume RAID object for a given volume in a given index
        /// </summary>
        /// <param name="iSystemCom">Storage center object where VolumeRAID object is</param>
        /// <param name="iVolumeIndex">Volume volume is bound to</param>
        /// <param name="iIndex">Index of VolumeRAID object</param>
        /// <param name="attributes">Attributes to get</param>
        /// <returns>Volume RAID object</returns>
        public static VolumeRAIDObject Get(StorageCenter iSystemCom, uint iVolumeIndex, int iIndex, params string[] attributes)
        {
            // The key names must match GetKeyAttributes. A key that lists only one of the two
            // attributes would not pick out a single RAID object.
            Dictionary<String, String> key = new Dictionary<String, String>(2);
            // Both values are sent as their decimal text. For example, volume 12 and index 0
            // become "12" and "0".
            key.Add(ATTRIBUTE_Volume, iVolumeIndex.ToString());
            // iIndex is an int, so a negative index is sent as text such as "-1". The Index
            // property reads the value back as a uint.
            key.Add(ATTRIBUTE_Index, iIndex.ToString());

            return GalnorenObject.GetInternal<VolumeRAIDObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, key, attributes);
        }

        /// <summary>
        /// Returns VolumeRAID objects in bulk which have specified attributes and filter
        /// </summary>
        /// <param name="iSystemCom">Storage center object where VolumeRAID objects are</param>
        /// <param name="iAttributes">Attributes to get</param>
        /// <param name="iFilter">Filter to limit which items are returned</param>
        /// <param name="iDoSync">Should the results of the get be synced to the xml repository</param>
        /// <returns>List of VolumeRAID objects</returns>
        public static List<VolumeRAIDObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoSync)
        {
            // The list is built fresh on every call. When the server returns no entries, the
            // caller gets an empty list rather than null.
            List<VolumeRAIDObject> lst = new List<VolumeRAIDObject>();

            // Each item from GetBulkInternal holds the XML nodes for one RAID object, and each one
            // becomes one instance.
            foreach (System.Xml.XmlNodeList nodes in GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoSync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                lst.Add(new VolumeRAIDObject(nodes));
            } // foreach

            return lst;
        }

        /// <summary>
        /// Returns VolumeRAID objects in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where VolumeRAID objects are</param>
        /// <param name="iDoSync">Should the results of the get be synced to the xml repository</param>
        /// <returns>List of VolumeRAID objects</returns>
        public static List<VolumeRAIDObject> GetBulk(StorageCenter iSystemCom, bool iDoSync)
        {
            // Null attributes and a null filter are passed through to GetBulkInternal as they are.
            // Every overload below ends in the four-argument version.
            return GetBulk(iSystemCom, null, null, iDoSync);
        }

        /// <summary>
        /// Returns VolumeRAID objects in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where VolumeRAID objects are</param>
        /// <param name="iFilter">Filter to limit which items are returned</param>
        /// <returns>List of VolumeRAID objects</returns>
        public static List<VolumeRAIDObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // This overload and the ones below never ask for a sync. Only the overload that takes
            // iDoSync can request one.
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Returns VolumeRAID objects in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where VolumeRAID objects are</param>
        /// <param name="iAttributes">Attributes to get</param>
        /// <returns>List of VolumeRAID objects</returns>
        public static List<VolumeRAIDObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Returns VolumeRAID objects in bulk
        /// </summary>
        /// <param name="iSystemCom">Storage center object where VolumeRAID objects are</param>
        /// <returns>List of VolumeRAID objects</returns>
        public static List<VolumeRAIDObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #region object attributes

        /// <summary>
        /// Number of blocks in the bound volume bound to this volume RAID object
        /// </summary>
        public uint BlockCount
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_BlockCount);
            }
        }

        /// <summary>
        /// Ending LBA of the bound volume bound to this volume RAID object
        /// </summary>
        public uint EndLBA
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_EndLBA);
            }
        }

        /// <summary>
        /// The volume RAID object index
        /// </summary>
        public uint Index
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Index);
            }
        }

        /// <summary>
        /// Ptr to the SAN subsystem data object for the volume RAID object
        /// </summary>
        public uint LLSubsystemID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_LLSubsystemID);
            }
        }

        /// <summary>
        /// RAID of the volume RAID object
        /// </summary>
        public uint RAID
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_RAID);
            }
            // Only RAID has a setter. The other attributes of this object are exposed as read-only
            // here.
            set
            {
                SetAttributeUInt(ATTRIBUTE_RAID, value);
            }
        }

        /// <summary>
        /// Starting LBA of the bound volume bound to this volume RAID object
        /// </summary>
        public uint StartLBA
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_StartLBA);
            }
        }

        /// <summary>
        /// Volume bound to this VolumeRAID object
        /// </summary>
        public uint Volume
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_Volume);
            }
        }
        #endregion object attributes

        #region static object attributes
        /// <summary>
        /// VOLUME and VOLUME_RAID select the object on the server. VolumeRAID is the XML element
        /// name that the results are read from.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "VOLUME";
        protected static readonly string OBJECT_SUBTYPE = "VOLUME_RAID";
        protected static readonly string OBJECT_XML_KEY = "VolumeRAID";

        public static readonly string ATTRIBUTE_BlockCount = "BlockCount";
        public static readonly string ATTRIBUTE_EndLBA = "EndLBA";
        public static readonly string ATTRIBUTE_Index = "Index";
        public static readonly string ATTRIBUTE_LLSubsystemID = "LLSubsystemID";
        public static readonly string ATTRIBUTE_RAID = "RAID";
        public static readonly string ATTRIBUTE_StartLBA = "StartLBA";
        public static readonly string ATTRIBUTE_Volume = "Volume";

        #endregion static object attributes


    } // public class VolumeRAIDObject : GalnorenObject

} // namespace StorageCenterAPI.Volume

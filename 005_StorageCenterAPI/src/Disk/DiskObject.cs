/*
 * Reads, deletes and changes the management state of the DISK objects of a StorageCenter, each
 * wrapped as a typed object over the XML the system returns. Lookups build an Index filter or pass
 * the caller's filter to the GalnorenObject bulk helpers and wrap each XmlNodeList with the
 * private constructor. Unmanage, Manage and Spare first overwrite the local ManagementDiscipline
 * attribute and then call RunMethod with the matching method name. A long list of properties maps
 * attribute names to typed values, converting integers to enums and 1/0 to a bool, with setters
 * only on the editable fields.
 */
using StorageCenterAPI.Logging;
using StorageCenterAPI.XML;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace StorageCenterAPI.Disk
{
    public class DiskObject : GalnorenObject
    {
        #region Constants
        /// <summary>
        /// A null subtype is passed along with the type and XML key in every lookup.
        /// </summary>
        protected static readonly String OBJECT_TYPE = "DISK";
        protected static readonly String OBJECT_SUBTYPE = null;
        protected static readonly String OBJECT_XML_KEY = "Disk";

        /// <summary>
        /// Attribute names as they appear in the XML; several properties below use a different name
        /// from their attribute, e.g. ScsiDeviceID reads ScsiDevice and UniqueHardwareID reads
        /// UniqueHWID.
        /// </summary>
        public static readonly String ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly String ATTRIBUTE_BadBlockCount = "BadBlockCount";
        public static readonly String ATTRIBUTE_CatalogLocation = "CatalogLocation";
        public static readonly String ATTRIBUTE_CatalogSize = "CatalogSize";
        public static readonly String ATTRIBUTE_ClassIndex = "ClassIndex";
        public static readonly String ATTRIBUTE_DiskLabel = "DiskLabel";
        public static readonly String ATTRIBUTE_DiskSize = "DiskSize";
        public static readonly String ATTRIBUTE_Health = "Health";
        public static readonly String ATTRIBUTE_Index = "Index";
        public static readonly String ATTRIBUTE_LabelDiskIndex = "LabelDiskIndex";
        public static readonly String ATTRIBUTE_LargestFreeBlock = "LargestFreeBlock";
        public static readonly String ATTRIBUTE_ManagementDiscipline = "ManagementDiscipline";
        public static readonly String ATTRIBUTE_Name = "Name";
        public static readonly String ATTRIBUTE_NextBlockDeviceID = "NextBlockDeviceID";
        public static readonly String ATTRIBUTE_Notes = "Notes";
        public static readonly String ATTRIBUTE_OperStatus = "OperStatus";
        public static readonly String ATTRIBUTE_ParentFolder = "ParentFolder";
        public static readonly String ATTRIBUTE_ScsiDevice = "ScsiDevice";
        public static readonly String ATTRIBUTE_StatsRead = "StatsRead";
        public static readonly String ATTRIBUTE_StatsReadBlocks = "StatsReadBlocks";
        public static readonly String ATTRIBUTE_StatsReadError = "StatsReadError";
        public static readonly String ATTRIBUTE_StatsWrite = "StatsWrite";
        public static readonly String ATTRIBUTE_StatsWriteBlocks = "StatsWriteBlocks";
        public static readonly String ATTRIBUTE_StatsWriteError = "StatsWriteError";
        public static readonly String ATTRIBUTE_StatsWriteMultiple = "StatsWriteMultiple";
        public static readonly String ATTRIBUTE_StatsWriteMultipleBlocks = "StatsWriteMultipleBlocks";
        public static readonly String ATTRIBUTE_StatsWriteMultipleError = "StatsWriteMultipleError";
        public static readonly String ATTRIBUTE_SystemAllocBlockCount = "SystemAllocBlockCount";
        public static readonly String ATTRIBUTE_SystemSerialNumber = "SystemSerialNumber";
        public static readonly String ATTRIBUTE_TotalBlockCount = "TotalBlockCount";
        public static readonly String ATTRIBUTE_UnallocatedBlockCount = "UnallocatedBlockCount";
        public static readonly String ATTRIBUTE_UniqueHWID = "UniqueHWID";
        public static readonly String ATTRIBUTE_UserAllocBlockCount = "UserAllocBlockCount";
        public static readonly String ATTRIBUTE_WarnPath = "WarnPath";
        public static readonly String ATTRIBUTE_VendorID = "VendorID";
        public static readonly String ATTRIBUTE_ProductID = "ProductID";
        public static readonly String ATTRIBUTE_SerialNumber = "SerialNumber";

        /// <summary>
        /// Method names sent through RunMethod; the UnManage spelling here is the one sent to the
        /// system, while the C# method is Unmanage.
        /// </summary>
        public static readonly String METHOD_DeleteNoChecks = "DeleteNoChecks";
        public static readonly String METHOD_Manage = "Manage";
        public static readonly String METHOD_RefreshHWID = "RefreshHWID";
        public static readonly String METHOD_SaveCatalog = "SaveCatalog";
        public static readonly String METHOD_SaveLabel = "SaveLabel";
        public static readonly String METHOD_ShowCatalog = "ShowCatalog";
        public static readonly String METHOD_ShowLabel = "ShowLabel";
        public static readonly String METHOD_Spare = "Spare";
        public static readonly String METHOD_UnManage = "UnManage";
        #endregion Constants

        #region OVERRIDE METHODS
        protected override String GetObjectType() { return OBJECT_TYPE; }
        protected override String GetObjectSubtype() { return OBJECT_SUBTYPE; }
        /// <summary>
        /// Index alone identifies a disk, matching the single-entry filter Get builds; a new list
        /// is created on each call.
        /// </summary>
        protected override List<String> GetKeyAttributes() { return new List<String>(1) { ATTRIBUTE_Index }; }
        #endregion OVERRIDE METHODS

        #region CONSTRUCTORS
        /// <summary>
        /// Private, so instances come only from the static Get and GetBulk methods.
        /// </summary>
        private DiskObject(XmlNodeList iNodes) : base(iNodes) { }
        #endregion CONSTRUCTORS

        #region GET METHODS
        public static DiskObject Get(StorageCenter iSystemCom, uint iIndex, params String[] attributes)
        {
            Dictionary<String, String> lFilter = new Dictionary<String, String>(1);
            // The index becomes a decimal string, e.g. disk 12 gives Index = "12"; the params
            // attributes are passed through unchanged.
            lFilter.Add(DiskObject.ATTRIBUTE_Index, Convert.ToString(iIndex));

            return GalnorenObject.GetInternal<DiskObject>(iSystemCom, DiskObject.OBJECT_TYPE, DiskObject.OBJECT_SUBTYPE, DiskObject.OBJECT_XML_KEY, lFilter, attributes);
        }

        public new static List<DiskObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, Boolean iDoAsync)
        {
            List<DiskObject> rObjs = new List<DiskObject>();

            List<XmlNodeList> lNodes = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, DiskObject.OBJECT_TYPE, DiskObject.OBJECT_SUBTYPE, DiskObject.OBJECT_XML_KEY);
            // One wrapper per XmlNodeList, in returned order; no results give an empty list.
            foreach (XmlNodeList lNodeItem in lNodes) rObjs.Add(new DiskObject(lNodeItem));
            return rObjs;
        }

        /// <summary>
        /// Overloads fill the missing attributes and filter with null and pass false for iDoAsync
        /// unless it is given.
        /// </summary>
        public new static List<DiskObject> GetBulk(StorageCenter iSystemCom, Boolean iDoAsync) { return DiskObject.GetBulk(iSystemCom, null, null, iDoAsync); }
        public new static List<DiskObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter) { return DiskObject.GetBulk(iSystemCom, null, iFilter, false); }
        public new static List<DiskObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes) { return DiskObject.GetBulk(iSystemCom, iAttributes, null, false); }
        public new static List<DiskObject> GetBulk(StorageCenter iSystemCom) { return DiskObject.GetBulk(iSystemCom, (String[])null, (Dictionary<String, String>)null, false); }

        public new static List<DiskObject> GetBulkRegEx(StorageCenter iSystemCom, List<XMLFilter> iFilter)
        {
            List<DiskObject> rObjs = new List<DiskObject>();

            // No attribute list is passed and iDoAsync is fixed to false; only the XMLFilter list
            // selects disks.
            List<XmlNodeList> lNodes = GalnorenObject.GetBulkInternalRegEx(iSystemCom, null, iFilter, false, DiskObject.OBJECT_TYPE, DiskObject.OBJECT_SUBTYPE, DiskObject.OBJECT_XML_KEY);
            foreach (XmlNodeList lNodeItem in lNodes) rObjs.Add(new DiskObject(lNodeItem));
            return rObjs;
        }
        #endregion

        #region DELETE METHODS
        /// <summary>
        /// Delegates to the base DeleteObjectGeneric for this disk.
        /// </summary>
        public Boolean DeleteObject(StorageCenter iSystemCom) { return this.DeleteObjectGeneric(iSystemCom); }

        public static Boolean DeleteAll(StorageCenter iSystemCom)
        {
            Boolean rSuccess = true;

            // Fetches every disk with no filter or attribute list before deleting them one by one.
            List<DiskObject> lAll = DiskObject.GetBulk(iSystemCom);
            if (lAll == null) { Logger.WriteError("Error getting DiskObjects from system"); return false; }

            // &= still calls DeleteObject on every disk after a failure, so the loop always runs
            // to the end; the result is true only if all deletes succeed, and true for an empty
            // list.
            foreach (DiskObject lItem in lAll) rSuccess &= lItem.DeleteObject(iSystemCom);

            return rSuccess;
        }
        #endregion

        #region Disk Methods
        public Boolean Unmanage(StorageCenter iSystemCom)
        {
            // The discipline is written into the local attributes as the enum's integer in decimal
            // before RunMethod runs, and it stays changed even if RunMethod returns false.
            this.OverrideAttributeDirect(ATTRIBUTE_ManagementDiscipline, Convert.ToString((int)DiskManagementDiscipline.Unmanaged));
            return RunMethod(iSystemCom, METHOD_UnManage);
        }
        public Boolean Manage(StorageCenter iSystemCom)
        {
            // Same order as Unmanage: set the discipline to NonSpare locally, then send the Manage
            // method.
            this.OverrideAttributeDirect(ATTRIBUTE_ManagementDiscipline, Convert.ToString((int)DiskManagementDiscipline.NonSpare));
            return RunMethod(iSystemCom, METHOD_Manage);
        }
        public Boolean Spare(StorageCenter iSystemCom)
        {
            // Same order again, with Spare as the discipline and the Spare method name.
            this.OverrideAttributeDirect(ATTRIBUTE_ManagementDiscipline, Convert.ToString((int)DiskManagementDiscipline.Spare));
            return RunMethod(iSystemCom, METHOD_Spare);
        }
        #endregion Disk Methods

        #region SETTERS/GETTERS
        public AdminStatus AdminStatus
        {
            // The stored integer is cast straight to the enum, so a value with no matching member
            // is returned without an error.
            get { return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus); }
            set { SetAttributeInt(ATTRIBUTE_AdminStatus, (Int32)value); }
        }
        public UInt32 BadBlockCount { get { return GetAttributeUInt(ATTRIBUTE_BadBlockCount); } }
        public UInt32 CatalogLocation { get { return GetAttributeUInt(ATTRIBUTE_CatalogLocation); } }
        public UInt32 CatalogSize { get { return GetAttributeUInt(ATTRIBUTE_CatalogSize); } }
        public UInt32 ClassIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_ClassIndex); }
            set { SetAttributeUInt(ATTRIBUTE_ClassIndex, value); }
        }
        public String DiskLabel
        {
            get { return GetAttributeString(ATTRIBUTE_DiskLabel); }
            set { SetAttributeString(ATTRIBUTE_DiskLabel, value); }
        }
        /// <summary>
        /// DiskSize is read as a signed 64-bit value, unlike the unsigned block counts below.
        /// </summary>
        public Int64 DiskSize { get { return GetAttributeLong(ATTRIBUTE_DiskSize); } }
        public String Health { get { return GetAttributeString(ATTRIBUTE_Health); } }
        public UInt32 Index { get { return GetAttributeUInt(ATTRIBUTE_Index); } }
        public UInt32 LabelDiskIndex { get { return GetAttributeUInt(ATTRIBUTE_LabelDiskIndex); } }
        public UInt32 LargestFreeBlock { get { return GetAttributeUInt(ATTRIBUTE_LargestFreeBlock); } }
        public DiskManagementDiscipline ManagementDiscipline
        {
            // Like AdminStatus, the setter stores the enum as Int32, which is the same integer
            // form that Manage, Spare and Unmanage write directly.
            get { return (DiskManagementDiscipline)GetAttributeInt(ATTRIBUTE_ManagementDiscipline); }
            set { SetAttributeInt(ATTRIBUTE_ManagementDiscipline, (Int32)value); }
        }
        public String Name
        {
            get { return GetAttributeString(ATTRIBUTE_Name); }
            set { SetAttributeString(ATTRIBUTE_Name, value); }
        }
        public UInt32 NextBlockDeviceID { get { return GetAttributeUInt(ATTRIBUTE_NextBlockDeviceID); } }
        public String Notes
        {
            get { return GetAttributeString(ATTRIBUTE_Notes); }
            set { SetAttributeString(ATTRIBUTE_Notes, value); }
        }
        /// <summary>
        /// Read-only; unknown integers cast to OperStatus without an error.
        /// </summary>
        public OperStatus OperStatus { get { return (OperStatus)GetAttributeInt(ATTRIBUTE_OperStatus); } }
        public UInt32 ParentFolder
        {
            get { return GetAttributeUInt(ATTRIBUTE_ParentFolder); }
            set { SetAttributeUInt(ATTRIBUTE_ParentFolder, value); }
        }
        /// <summary>
        /// The property name differs from the ScsiDevice attribute it reads.
        /// </summary>
        public UInt32 ScsiDeviceID { get { return GetAttributeUInt(ATTRIBUTE_ScsiDevice); } }
        /// <summary>
        /// The statistics and most block counts are read as 64-bit unsigned values.
        /// </summary>
        public ulong StatsRead { get { return GetAttributeULong(ATTRIBUTE_StatsRead); } }
        public ulong StatsReadBlocks { get { return GetAttributeULong(ATTRIBUTE_StatsReadBlocks); } }
        public ulong StatsReadError { get { return GetAttributeULong(ATTRIBUTE_StatsReadError); } }
        public ulong StatsWrite { get { return GetAttributeULong(ATTRIBUTE_StatsWrite); } }
        public ulong StatsWriteBlocks { get { return GetAttributeULong(ATTRIBUTE_StatsWriteBlocks); } }
        public ulong StatsWriteError { get { return GetAttributeULong(ATTRIBUTE_StatsWriteError); } }
        public ulong StatsWriteMultiple { get { return GetAttributeULong(ATTRIBUTE_StatsWriteMultiple); } }
        public ulong StatsWriteMultipleBlocks { get { return GetAttributeULong(ATTRIBUTE_StatsWriteMultipleBlocks); } }
        public ulong StatsWriteMultipleError { get { return GetAttributeULong(ATTRIBUTE_StatsWriteMultipleError); } }
        public ulong SystemAllocBlockCount { get { return GetAttributeULong(ATTRIBUTE_SystemAllocBlockCount); } }
        public String SystemSerialNumber { get { return GetAttributeString(ATTRIBUTE_SystemSerialNumber); } }
        public ulong UnallocatedBlockCount { get { return GetAttributeULong(ATTRIBUTE_UnallocatedBlockCount); } }
        public ulong TotalBlockCount { get { return GetAttributeULong(ATTRIBUTE_TotalBlockCount); } }
        /// <summary>
        /// Reads the UniqueHWID attribute under a longer property name.
        /// </summary>
        public String UniqueHardwareID { get { return GetAttributeString(ATTRIBUTE_UniqueHWID); } }
        /// <summary>
        /// Reads UserAllocBlockCount as UInt32, while the other allocation counts are read as
        /// ulong.
        /// </summary>
        public UInt32 UserAllocatedBlockCount { get { return GetAttributeUInt(ATTRIBUTE_UserAllocBlockCount); } }
        public Boolean WarnPath
        {
            // The bool helpers take 1 and 0 as the two encoded values, and the getter passes false
            // as its last argument; the setter passes the same 1 and 0 pair.
            get { return GetAttributeBool(ATTRIBUTE_WarnPath, 1, 0, false); }
            set { SetAttributeBool(ATTRIBUTE_WarnPath, value, 1, 0); }
        }
        /// <summary>
        /// VendorID, ProductID and SerialNumber are read-only strings taken directly from their
        /// attributes.
        /// </summary>
        public String VendorID { get { return GetAttributeString(ATTRIBUTE_VendorID); } }
        public String ProductID { get { return GetAttributeString(ATTRIBUTE_ProductID); } }
        public String SerialNumber { get { return GetAttributeString(ATTRIBUTE_SerialNumber); } }
        #endregion gettersetters
    }
}

/*
 * Reads and writes the RAIDGLOBAL object, which carries RAID rebuild and scrub settings. It has no
 * key attributes, so Get sends no lookup dictionary. Every property here has a setter that passes
 * the new value to SetAttributeUInt, and enum-typed settings are stored as their uint codes. The
 * GetBulk overloads follow the same pattern as the other RAID classes and wrap each returned node
 * list.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.RAID
{
    public class RAIDGlobalObject : GalnorenObject
    {
        #region Constant values/methods
        #region Object types/Attributes

        /// <summary>
        /// A type of its own, unlike the device, extent and launcher classes, which all share
        /// "RAID".
        /// </summary>
        protected static readonly string OBJECT_TYPE = "RAIDGLOBAL";
        /// <summary>
        /// Never assigned, so it stays null and is passed as null to every query.
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "Global";

        public static readonly string ATTRIBUTE_RebuildAdminStatus = "RebuildAdminStatus";
        public static readonly string ATTRIBUTE_ScrubAdminStatus = "ScrubAdminStatus";
        public static readonly string ATTRIBUTE_RebuildLauncherCycleTime = "RebuildLauncherCycleTime";
        public static readonly string ATTRIBUTE_ScrubLauncherCycleTime = "ScrubLauncherCycleTime";
        public static readonly string ATTRIBUTE_StripesPerScrub = "StripesPerScrub";
        /// <summary>
        /// This constant keeps the spelling ConsequtiveReadsFromMirror, and that spelling is the
        /// attribute name sent. The property below is named ConsecutiveReadsFromMirror.
        /// </summary>
        public static readonly string ATTRIBUTE_ConsequtiveReadsFromMirror = "ConsequtiveReadsFromMirror";
        public static readonly string ATTRIBUTE_MaxDirtyStripeRepairs = "MaxDirtyStripeRepairs";
        public static readonly string ATTRIBUTE_ScrubErrorsFatal = "ScrubErrorsFatal";
        public static readonly string ATTRIBUTE_DelayedRebuildAdminStatus = "DelayedRebuildAdminStatus";

        #endregion
        #endregion

        #region GalnorenObject Overrides

        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Returns an empty key list, which matches Get passing null instead of a lookup
        /// dictionary.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>();
        }
        #endregion

        #region Constructor

        private RAIDGlobalObject(XmlNodeList iNodes)
            : base(iNodes)
        {
            
        }
        #endregion

        #region Get Methods

        /// <summary>
        /// There is no key to match, so null goes where the other classes pass their key
        /// dictionary; only the attributes array varies.
        /// </summary>
        public static new RAIDGlobalObject Get(StorageCenter iSystemCom, params string[] attributes)
        {
            return GetInternal<RAIDGlobalObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, null, attributes);
        }

        /// <summary>
        /// The other overloads call this form. Each XmlNodeList becomes one instance, and no
        /// results give an empty list.
        /// </summary>
        public static new List<RAIDGlobalObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {

            List<XmlNodeList> temp = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            List<RAIDGlobalObject> returnValue = new List<RAIDGlobalObject>();
            foreach (XmlNodeList xnl in temp)
            {
                returnValue.Add(new RAIDGlobalObject(xnl));
            }

            return returnValue;
        }

        /// <summary>
        /// Passes null attributes and filter, with the caller choosing async.
        /// </summary>
        public static new List<RAIDGlobalObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Passes the filter only, synchronously.
        /// </summary>
        public static new List<RAIDGlobalObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Passes the attribute list only, synchronously.
        /// </summary>
        public static new List<RAIDGlobalObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Passes null attributes and filter, synchronously.
        /// </summary>
        public static new List<RAIDGlobalObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reads and writes through the misspelled constant, so the name on the wire is
        /// ConsequtiveReadsFromMirror.
        /// </summary>
        public uint ConsecutiveReadsFromMirror
        {
            get { return GetAttributeUInt(ATTRIBUTE_ConsequtiveReadsFromMirror); }
            set { SetAttributeUInt(ATTRIBUTE_ConsequtiveReadsFromMirror, value); }
        }

        /// <summary>
        /// The three admin-status settings store enum values as uint codes. Reads cast back without
        /// checking that the value is defined.
        /// </summary>
        public AdminStatus DelayedRebuildAdminStatus
        {
            get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_DelayedRebuildAdminStatus); }
            set { SetAttributeUInt(ATTRIBUTE_DelayedRebuildAdminStatus, (uint)value); }
        }

        public uint MaxDirtyStripeRepairs
        {
            get { return GetAttributeUInt(ATTRIBUTE_MaxDirtyStripeRepairs); }
            set { SetAttributeUInt(ATTRIBUTE_MaxDirtyStripeRepairs, value); }
        }

        public AdminStatus RebuildAdminStatus
        {
            get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_RebuildAdminStatus); }
            set { SetAttributeUInt(ATTRIBUTE_RebuildAdminStatus, (uint)value); }
        }

        public uint RebuildLauncherCycleTime
        {
            get { return GetAttributeUInt(ATTRIBUTE_RebuildLauncherCycleTime); }
            set { SetAttributeUInt(ATTRIBUTE_RebuildLauncherCycleTime, value);}
        }

        public AdminStatus ScrubAdminStatus
        {
            get { return (AdminStatus)GetAttributeUInt(ATTRIBUTE_ScrubAdminStatus); }
            set { SetAttributeUInt(ATTRIBUTE_ScrubAdminStatus, (uint)value); }
        }

        /// <summary>
        /// Kept as a raw uint with a setter, not read through GetAttributeBool.
        /// </summary>
        public uint ScrubErrorsFatal
        {
            get { return GetAttributeUInt(ATTRIBUTE_ScrubErrorsFatal); }
            set { SetAttributeUInt(ATTRIBUTE_ScrubErrorsFatal, value); }
        }

        public uint ScrubLauncherCycleTime
        {
            get { return GetAttributeUInt(ATTRIBUTE_ScrubLauncherCycleTime); }
            set { SetAttributeUInt(ATTRIBUTE_ScrubLauncherCycleTime, value); }
        }

        public uint StripesPerScrub
        {
            get { return GetAttributeUInt(ATTRIBUTE_StripesPerScrub); }
            set { SetAttributeUInt(ATTRIBUTE_StripesPerScrub, value); }
        }
        #endregion
    }
}

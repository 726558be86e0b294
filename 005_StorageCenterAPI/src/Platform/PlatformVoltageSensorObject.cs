/*
 * Wraps one voltage-sensor record, with type eCos and subtype PlatformVoltageSensors, as an object
 * built from XML nodes. Records are fetched singly by VoltageIndex through Get or in batches
 * through GetBulk. The class names 92 attributes: ten groups (12, 125, 15, 18, 25, 33, 33VSB, 5,
 * M12, P12) of nine attributes each, plus VoltageControllerID and VoltageIndex. No property has a
 * setter. Group names come back as strings, Present flags as bools, and every other value as
 * UInt32. The constructor is private, so only the static fetch methods produce instances.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Platform
{
    public class PlatformVoltageSensorObject : GalnorenObject
    {
        #region Constants

        protected static readonly string OBJECT_TYPE = "eCos";
        protected static readonly string OBJECT_SUBTYPE = "PlatformVoltageSensors";
        /// <summary>
        /// Static field initializers run in textual order, so OBJECT_SUBTYPE is already set when
        /// this line copies it. If this line were moved above OBJECT_SUBTYPE, the XML key would be
        /// null.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>
        /// The constants are in ordinal string order, which is why the Voltage125 group sits
        /// between Voltage12 and Voltage12CurrentValue. Each group's plain name is followed by
        /// CurrentValue, LowerCrit, LowerNonCrit, NormalMax, NormalMin, Present, UpperCrit and
        /// UpperNonCrit, so nine names per group.
        /// </summary>
        public static readonly string ATTRIBUTE_Voltage12 = "Voltage12";
        public static readonly string ATTRIBUTE_Voltage125 = "Voltage125";
        public static readonly string ATTRIBUTE_Voltage125CurrentValue = "Voltage125CurrentValue";
        public static readonly string ATTRIBUTE_Voltage125LowerCrit = "Voltage125LowerCrit";
        public static readonly string ATTRIBUTE_Voltage125LowerNonCrit = "Voltage125LowerNonCrit";
        public static readonly string ATTRIBUTE_Voltage125NormalMax = "Voltage125NormalMax";
        public static readonly string ATTRIBUTE_Voltage125NormalMin = "Voltage125NormalMin";
        public static readonly string ATTRIBUTE_Voltage125Present = "Voltage125Present";
        public static readonly string ATTRIBUTE_Voltage125UpperCrit = "Voltage125UpperCrit";
        public static readonly string ATTRIBUTE_Voltage125UpperNonCrit = "Voltage125UpperNonCrit";
        public static readonly string ATTRIBUTE_Voltage12CurrentValue = "Voltage12CurrentValue";
        public static readonly string ATTRIBUTE_Voltage12LowerCrit = "Voltage12LowerCrit";
        public static readonly string ATTRIBUTE_Voltage12LowerNonCrit = "Voltage12LowerNonCrit";
        public static readonly string ATTRIBUTE_Voltage12NormalMax = "Voltage12NormalMax";
        public static readonly string ATTRIBUTE_Voltage12NormalMin = "Voltage12NormalMin";
        public static readonly string ATTRIBUTE_Voltage12Present = "Voltage12Present";
        public static readonly string ATTRIBUTE_Voltage12UpperCrit = "Voltage12UpperCrit";
        public static readonly string ATTRIBUTE_Voltage12UpperNonCrit = "Voltage12UpperNonCrit";
        public static readonly string ATTRIBUTE_Voltage15 = "Voltage15";
        public static readonly string ATTRIBUTE_Voltage15CurrentValue = "Voltage15CurrentValue";
        public static readonly string ATTRIBUTE_Voltage15LowerCrit = "Voltage15LowerCrit";
        public static readonly string ATTRIBUTE_Voltage15LowerNonCrit = "Voltage15LowerNonCrit";
        public static readonly string ATTRIBUTE_Voltage15NormalMax = "Voltage15NormalMax";
        public static readonly string ATTRIBUTE_Voltage15NormalMin = "Voltage15NormalMin";
        public static readonly string ATTRIBUTE_Voltage15Present = "Voltage15Present";
        public static readonly string ATTRIBUTE_Voltage15UpperCrit = "Voltage15UpperCrit";
        public static readonly string ATTRIBUTE_Voltage15UpperNonCrit = "Voltage15UpperNonCrit";
        public static readonly string ATTRIBUTE_Voltage18 = "Voltage18";
        public static readonly string ATTRIBUTE_Voltage18CurrentValue = "Voltage18CurrentValue";
        public static readonly string ATTRIBUTE_Voltage18LowerCrit = "Voltage18LowerCrit";
        public static readonly string ATTRIBUTE_Voltage18LowerNonCrit = "Voltage18LowerNonCrit";
        public static readonly string ATTRIBUTE_Voltage18NormalMax = "Voltage18NormalMax";
        public static readonly string ATTRIBUTE_Voltage18NormalMin = "Voltage18NormalMin";
        public static readonly string ATTRIBUTE_Voltage18Present = "Voltage18Present";
        public static readonly string ATTRIBUTE_Voltage18UpperCrit = "Voltage18UpperCrit";
        public static readonly string ATTRIBUTE_Voltage18UpperNonCrit = "Voltage18UpperNonCrit";
        public static readonly string ATTRIBUTE_Voltage25 = "Voltage25";
        public static readonly string ATTRIBUTE_Voltage25CurrentValue = "Voltage25CurrentValue";
        public static readonly string ATTRIBUTE_Voltage25LowerCrit = "Voltage25LowerCrit";
        public static readonly string ATTRIBUTE_Voltage25LowerNonCrit = "Voltage25LowerNonCrit";
        public static readonly string ATTRIBUTE_Voltage25NormalMax = "Voltage25NormalMax";
        public static readonly string ATTRIBUTE_Voltage25NormalMin = "Voltage25NormalMin";
        public static readonly string ATTRIBUTE_Voltage25Present = "Voltage25Present";
        public static readonly string ATTRIBUTE_Voltage25UpperCrit = "Voltage25UpperCrit";
        public static readonly string ATTRIBUTE_Voltage25UpperNonCrit = "Voltage25UpperNonCrit";
        public static readonly string ATTRIBUTE_Voltage33 = "Voltage33";
        public static readonly string ATTRIBUTE_Voltage33CurrentValue = "Voltage33CurrentValue";
        public static readonly string ATTRIBUTE_Voltage33LowerCrit = "Voltage33LowerCrit";
        public static readonly string ATTRIBUTE_Voltage33LowerNonCrit = "Voltage33LowerNonCrit";
        public static readonly string ATTRIBUTE_Voltage33NormalMax = "Voltage33NormalMax";
        public static readonly string ATTRIBUTE_Voltage33NormalMin = "Voltage33NormalMin";
        public static readonly string ATTRIBUTE_Voltage33Present = "Voltage33Present";
        public static readonly string ATTRIBUTE_Voltage33UpperCrit = "Voltage33UpperCrit";
        public static readonly string ATTRIBUTE_Voltage33UpperNonCrit = "Voltage33UpperNonCrit";
        /// <summary>
        /// The VSB names form a tenth group of their own. They sort after Voltage33UpperNonCrit
        /// because V follows U in ordinal order, and they are not extra members of the Voltage33
        /// group.
        /// </summary>
        public static readonly string ATTRIBUTE_Voltage33VSB = "Voltage33VSB";
        public static readonly string ATTRIBUTE_Voltage33VSBCurrentValue = "Voltage33VSBCurrentValue";
        public static readonly string ATTRIBUTE_Voltage33VSBLowerCrit = "Voltage33VSBLowerCrit";
        public static readonly string ATTRIBUTE_Voltage33VSBLowerNonCrit = "Voltage33VSBLowerNonCrit";
        public static readonly string ATTRIBUTE_Voltage33VSBNormalMax = "Voltage33VSBNormalMax";
        public static readonly string ATTRIBUTE_Voltage33VSBNormalMin = "Voltage33VSBNormalMin";
        public static readonly string ATTRIBUTE_Voltage33VSBPresent = "Voltage33VSBPresent";
        public static readonly string ATTRIBUTE_Voltage33VSBUpperCrit = "Voltage33VSBUpperCrit";
        public static readonly string ATTRIBUTE_Voltage33VSBUpperNonCrit = "Voltage33VSBUpperNonCrit";
        public static readonly string ATTRIBUTE_Voltage5 = "Voltage5";
        public static readonly string ATTRIBUTE_Voltage5CurrentValue = "Voltage5CurrentValue";
        public static readonly string ATTRIBUTE_Voltage5LowerCrit = "Voltage5LowerCrit";
        public static readonly string ATTRIBUTE_Voltage5LowerNonCrit = "Voltage5LowerNonCrit";
        public static readonly string ATTRIBUTE_Voltage5NormalMax = "Voltage5NormalMax";
        public static readonly string ATTRIBUTE_Voltage5NormalMin = "Voltage5NormalMin";
        public static readonly string ATTRIBUTE_Voltage5Present = "Voltage5Present";
        public static readonly string ATTRIBUTE_Voltage5UpperCrit = "Voltage5UpperCrit";
        public static readonly string ATTRIBUTE_Voltage5UpperNonCrit = "Voltage5UpperNonCrit";
        /// <summary>
        /// These two are the only names outside the ten groups. VoltageIndex is also the key
        /// attribute used by Get and GetKeyAttributes.
        /// </summary>
        public static readonly string ATTRIBUTE_VoltageControllerID = "VoltageControllerID";
        public static readonly string ATTRIBUTE_VoltageIndex = "VoltageIndex";
        public static readonly string ATTRIBUTE_VoltageM12 = "VoltageM12";
        public static readonly string ATTRIBUTE_VoltageM12CurrentValue = "VoltageM12CurrentValue";
        public static readonly string ATTRIBUTE_VoltageM12LowerCrit = "VoltageM12LowerCrit";
        public static readonly string ATTRIBUTE_VoltageM12LowerNonCrit = "VoltageM12LowerNonCrit";
        public static readonly string ATTRIBUTE_VoltageM12NormalMax = "VoltageM12NormalMax";
        public static readonly string ATTRIBUTE_VoltageM12NormalMin = "VoltageM12NormalMin";
        public static readonly string ATTRIBUTE_VoltageM12Present = "VoltageM12Present";
        public static readonly string ATTRIBUTE_VoltageM12UpperCrit = "VoltageM12UpperCrit";
        public static readonly string ATTRIBUTE_VoltageM12UpperNonCrit = "VoltageM12UpperNonCrit";
        public static readonly string ATTRIBUTE_VoltageP12 = "VoltageP12";
        public static readonly string ATTRIBUTE_VoltageP12CurrentValue = "VoltageP12CurrentValue";
        public static readonly string ATTRIBUTE_VoltageP12LowerCrit = "VoltageP12LowerCrit";
        public static readonly string ATTRIBUTE_VoltageP12LowerNonCrit = "VoltageP12LowerNonCrit";
        public static readonly string ATTRIBUTE_VoltageP12NormalMax = "VoltageP12NormalMax";
        public static readonly string ATTRIBUTE_VoltageP12NormalMin = "VoltageP12NormalMin";
        public static readonly string ATTRIBUTE_VoltageP12Present = "VoltageP12Present";
        public static readonly string ATTRIBUTE_VoltageP12UpperCrit = "VoltageP12UpperCrit";
        public static readonly string ATTRIBUTE_VoltageP12UpperNonCrit = "VoltageP12UpperNonCrit";
        #endregion

        //Overrides for access to Get type functions
        protected override String GetObjectType()
        {
            // Returns the same constant that Get and GetBulk pass explicitly, so calls through
            // this override address the same object type as the static fetchers.
            return OBJECT_TYPE;
        }

        protected override String GetObjectSubtype()
        {
            // Returns the same subtype that the static fetchers pass, which is also the value of
            // OBJECT_XML_KEY.
            return OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            // VoltageIndex is the sole key attribute, which matches the one entry Get puts in its
            // key dictionary. A fresh list is returned on each call, so callers cannot alter a
            // shared instance.
            return new List<String>(1) { ATTRIBUTE_VoltageIndex };
        }

        /// <summary>
        /// Only GetBulk here and GetInternal, which receives this class as its generic argument,
        /// produce instances. The node list is handed unchanged to the base constructor.
        /// </summary>
        private PlatformVoltageSensorObject(System.Xml.XmlNodeList iNodes) : base (iNodes)
        {

        }

        #region Get
        public static PlatformVoltageSensorObject Get(StorageCenter iSystemCom, uint iVoltageIndex, params String[] attributes)
        {
            Dictionary<string, string> keys = new Dictionary<String, String>(1);
            // The index is sent as a decimal string, so an iVoltageIndex of 3 gives the single key
            // pair VoltageIndex = "3". If no attribute names are given, the params array is empty
            // rather than null, and it is passed through unchanged.
            keys.Add(ATTRIBUTE_VoltageIndex, Convert.ToString(iVoltageIndex));

            return GalnorenObject.GetInternal<PlatformVoltageSensorObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keys, attributes);
        }

        /// <summary>
        /// Every other GetBulk overload ends up here. One object is built per node list, in the
        /// order GetBulkInternal returns them, and an empty result gives an empty list.
        /// </summary>
        public static List<PlatformVoltageSensorObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes, Dictionary<String, String> iFilter, bool iDoAsync)
        {
            List<PlatformVoltageSensorObject> objects = new List<PlatformVoltageSensorObject>();
            List<XmlNodeList> nodeLists = GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList nodeList in nodeLists)
            {
                objects.Add(new PlatformVoltageSensorObject(nodeList));
            }

            return objects;
        }

        /// <summary>
        /// The convenience overloads differ only in which arguments they fix. This one keeps
        /// iDoAsync and sends a null attribute list and a null filter. The next three always pass
        /// false for iDoAsync.
        /// </summary>
        public static List<PlatformVoltageSensorObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<PlatformVoltageSensorObject> GetBulk(StorageCenter iSystemCom, Dictionary<String, String> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<PlatformVoltageSensorObject> GetBulk(StorageCenter iSystemCom, String[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<PlatformVoltageSensorObject> GetBulk(StorageCenter iSystemCom)
        {
            // With no arguments, the request has no attribute list, no filter and a synchronous
            // call, the same as GetBulk(iSystemCom, false).
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion

        #region Properties
        //**************************************************
        public String Voltage12
        {
            // The plain group names such as Voltage12 are read as strings. Every other attribute
            // of the group is read as UInt32, or as a bool for Present.
            get { return GetAttributeString(ATTRIBUTE_Voltage12); }
        }
        public String Voltage125
        {
            get { return GetAttributeString(ATTRIBUTE_Voltage125); }
        }
        /// <summary>
        /// The property names spell out Critical and NonCritical, while the attribute names use
        /// Crit and NonCrit. When tracing an attribute, search by the constant, not the property
        /// name.
        /// </summary>
        public UInt32 Voltage125CurrentValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage125CurrentValue); }
        }
        public UInt32 Voltage125LowerCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage125LowerCrit); }
        }
        public UInt32 Voltage125LowerNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage125LowerNonCrit); }
        }
        /// <summary>
        /// NormalMax and NormalMin are read as two separate UInt32 values. Nothing in this class
        /// compares them with each other or with CurrentValue, so any range check is left to
        /// callers.
        /// </summary>
        public UInt32 Voltage125NormalMax
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage125NormalMax); }
        }
        public UInt32 Voltage125NormalMin
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage125NormalMin); }
        }
        /// <summary>
        /// Passes the pair 1 and 0 to GetAttributeBool, as every Present property in this class
        /// does. A new group's Present getter should use the same pair to read the flag the same
        /// way.
        /// </summary>
        public Boolean Voltage125Present
        {
            get { return GetAttributeBool(ATTRIBUTE_Voltage125Present, 1, 0); }
        }
        public UInt32 Voltage125UpperCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage125UpperCrit); }
        }
        public UInt32 Voltage125UpperNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage125UpperNonCrit); }
        }
        /// <summary>
        /// The Voltage12 group resumes here after the Voltage125 block. The getters follow the
        /// ordinal order of the constants rather than grouping by name.
        /// </summary>
        public UInt32 Voltage12CurrentValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage12CurrentValue); }
        }
        public UInt32 Voltage12LowerCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage12LowerCrit); }
        }
        public UInt32 Voltage12LowerNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage12LowerNonCrit); }
        }
        public UInt32 Voltage12NormalMax
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage12NormalMax); }
        }
        public UInt32 Voltage12NormalMin
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage12NormalMin); }
        }
        public Boolean Voltage12Present
        {
            // Same Present pattern as the other groups, with 1 and 0 passed to GetAttributeBool.
            get { return GetAttributeBool(ATTRIBUTE_Voltage12Present, 1, 0); }
        }
        public UInt32 Voltage12UpperCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage12UpperCrit); }
        }
        public UInt32 Voltage12UpperNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage12UpperNonCrit); }
        }
        /// <summary>
        /// Voltage15 group: a string name, then eight values read through the same three getters in
        /// the same order as every other group.
        /// </summary>
        public String Voltage15
        {
            get { return GetAttributeString(ATTRIBUTE_Voltage15); }
        }
        public UInt32 Voltage15CurrentValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage15CurrentValue); }
        }
        public UInt32 Voltage15LowerCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage15LowerCrit); }
        }
        public UInt32 Voltage15LowerNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage15LowerNonCrit); }
        }
        public UInt32 Voltage15NormalMax
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage15NormalMax); }
        }
        public UInt32 Voltage15NormalMin
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage15NormalMin); }
        }
        /// <summary>
        /// Each group has exactly one Present flag, and it is the only bool in its group.
        /// </summary>
        public Boolean Voltage15Present
        {
            get { return GetAttributeBool(ATTRIBUTE_Voltage15Present, 1, 0); }
        }
        public UInt32 Voltage15UpperCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage15UpperCrit); }
        }
        public UInt32 Voltage15UpperNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage15UpperNonCrit); }
        }
        /// <summary>
        /// Voltage18 group, with the same nine-attribute layout. Its getters pair one-to-one with
        /// constants ATTRIBUTE_Voltage18 through ATTRIBUTE_Voltage18UpperNonCrit.
        /// </summary>
        public String Voltage18
        {
            get { return GetAttributeString(ATTRIBUTE_Voltage18); }
        }
        public UInt32 Voltage18CurrentValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage18CurrentValue); }
        }
        public UInt32 Voltage18LowerCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage18LowerCrit); }
        }
        public UInt32 Voltage18LowerNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage18LowerNonCrit); }
        }
        public UInt32 Voltage18NormalMax
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage18NormalMax); }
        }
        public UInt32 Voltage18NormalMin
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage18NormalMin); }
        }
        public Boolean Voltage18Present
        {
            get { return GetAttributeBool(ATTRIBUTE_Voltage18Present, 1, 0); }
        }
        /// <summary>
        /// The upper limits come in two levels, UpperCrit and UpperNonCrit, each read on its own.
        /// Their relation to each other is not checked here.
        /// </summary>
        public UInt32 Voltage18UpperCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage18UpperCrit); }
        }
        public UInt32 Voltage18UpperNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage18UpperNonCrit); }
        }
        /// <summary>
        /// Voltage25 group: the name is a string, the limits and CurrentValue are UInt32, and
        /// Present is a bool.
        /// </summary>
        public String Voltage25
        {
            get { return GetAttributeString(ATTRIBUTE_Voltage25); }
        }
        public UInt32 Voltage25CurrentValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage25CurrentValue); }
        }
        public UInt32 Voltage25LowerCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage25LowerCrit); }
        }
        public UInt32 Voltage25LowerNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage25LowerNonCrit); }
        }
        public UInt32 Voltage25NormalMax
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage25NormalMax); }
        }
        public UInt32 Voltage25NormalMin
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage25NormalMin); }
        }
        public Boolean Voltage25Present
        {
            get { return GetAttributeBool(ATTRIBUTE_Voltage25Present, 1, 0); }
        }
        public UInt32 Voltage25UpperCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage25UpperCrit); }
        }
        public UInt32 Voltage25UpperNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage25UpperNonCrit); }
        }
        /// <summary>
        /// Voltage33 group. Its getters end at Voltage33UpperNonCritical, before the separate
        /// Voltage33VSB group begins.
        /// </summary>
        public String Voltage33
        {
            get { return GetAttributeString(ATTRIBUTE_Voltage33); }
        }
        public UInt32 Voltage33CurrentValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33CurrentValue); }
        }
        public UInt32 Voltage33LowerCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33LowerCrit); }
        }
        public UInt32 Voltage33LowerNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33LowerNonCrit); }
        }
        public UInt32 Voltage33NormalMax
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33NormalMax); }
        }
        public UInt32 Voltage33NormalMin
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33NormalMin); }
        }
        public Boolean Voltage33Present
        {
            get { return GetAttributeBool(ATTRIBUTE_Voltage33Present, 1, 0); }
        }
        public UInt32 Voltage33UpperCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33UpperCrit); }
        }
        public UInt32 Voltage33UpperNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33UpperNonCrit); }
        }
        /// <summary>
        /// The Voltage33VSB group is a separate set of nine attributes, and every name in it
        /// carries the VSB infix, such as Voltage33VSBCurrentValue.
        /// </summary>
        public String Voltage33VSB
        {
            get { return GetAttributeString(ATTRIBUTE_Voltage33VSB); }
        }
        public UInt32 Voltage33VSBCurrentValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33VSBCurrentValue); }
        }
        public UInt32 Voltage33VSBLowerCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33VSBLowerCrit); }
        }
        public UInt32 Voltage33VSBLowerNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33VSBLowerNonCrit); }
        }
        public UInt32 Voltage33VSBNormalMax
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33VSBNormalMax); }
        }
        public UInt32 Voltage33VSBNormalMin
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33VSBNormalMin); }
        }
        public Boolean Voltage33VSBPresent
        {
            get { return GetAttributeBool(ATTRIBUTE_Voltage33VSBPresent, 1, 0); }
        }
        public UInt32 Voltage33VSBUpperCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33VSBUpperCrit); }
        }
        public UInt32 Voltage33VSBUpperNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage33VSBUpperNonCrit); }
        }
        /// <summary>
        /// The Voltage5 group sorts after all the Voltage3x names, because in ordinal comparison
        /// the character 5 comes after 3.
        /// </summary>
        public String Voltage5
        {
            get { return GetAttributeString(ATTRIBUTE_Voltage5); }
        }
        public UInt32 Voltage5CurrentValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage5CurrentValue); }
        }
        public UInt32 Voltage5LowerCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage5LowerCrit); }
        }
        public UInt32 Voltage5LowerNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage5LowerNonCrit); }
        }
        public UInt32 Voltage5NormalMax
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage5NormalMax); }
        }
        public UInt32 Voltage5NormalMin
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage5NormalMin); }
        }
        public Boolean Voltage5Present
        {
            get { return GetAttributeBool(ATTRIBUTE_Voltage5Present, 1, 0); }
        }
        public UInt32 Voltage5UpperCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage5UpperCrit); }
        }
        public UInt32 Voltage5UpperNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_Voltage5UpperNonCrit); }
        }
        /// <summary>
        /// Not part of GetKeyAttributes, so Get cannot select a record by it. Only VoltageIndex
        /// serves as the key.
        /// </summary>
        public UInt32 VoltageControllerID
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageControllerID); }
        }
        /// <summary>
        /// Reads the same attribute that Get writes into its key dictionary and that
        /// GetKeyAttributes lists.
        /// </summary>
        public UInt32 VoltageIndex
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageIndex); }
        }
        /// <summary>
        /// VoltageM12 sorts before VoltageP12 because M precedes P in ordinal order, and both come
        /// after VoltageIndex.
        /// </summary>
        public String VoltageM12
        {
            get { return GetAttributeString(ATTRIBUTE_VoltageM12); }
        }
        public UInt32 VoltageM12CurrentValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageM12CurrentValue); }
        }
        public UInt32 VoltageM12LowerCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageM12LowerCrit); }
        }
        public UInt32 VoltageM12LowerNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageM12LowerNonCrit); }
        }
        public UInt32 VoltageM12NormalMax
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageM12NormalMax); }
        }
        public UInt32 VoltageM12NormalMin
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageM12NormalMin); }
        }
        public Boolean VoltageM12Present
        {
            get { return GetAttributeBool(ATTRIBUTE_VoltageM12Present, 1, 0); }
        }
        public UInt32 VoltageM12UpperCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageM12UpperCrit); }
        }
        public UInt32 VoltageM12UpperNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageM12UpperNonCrit); }
        }
        /// <summary>
        /// VoltageP12 is the last group and mirrors VoltageM12 attribute for attribute.
        /// </summary>
        public String VoltageP12
        {
            get { return GetAttributeString(ATTRIBUTE_VoltageP12); }
        }
        public UInt32 VoltageP12CurrentValue
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageP12CurrentValue); }
        }
        public UInt32 VoltageP12LowerCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageP12LowerCrit); }
        }
        public UInt32 VoltageP12LowerNonCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageP12LowerNonCrit); }
        }
        public UInt32 VoltageP12NormalMax
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageP12NormalMax); }
        }
        public UInt32 VoltageP12NormalMin
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageP12NormalMin); }
        }
        public Boolean VoltageP12Present
        {
            get { return GetAttributeBool(ATTRIBUTE_VoltageP12Present, 1, 0); }
        }
        public UInt32 VoltageP12UpperCritical
        {
            get { return GetAttributeUInt(ATTRIBUTE_VoltageP12UpperCrit); }
        }
        public UInt32 VoltageP12UpperNonCritical
        {
            // This is the last of the 92 attribute getters. Adding an attribute needs both a
            // constant above and a getter here, because nothing in this class maps one to the
            // other automatically.
            get { return GetAttributeUInt(ATTRIBUTE_VoltageP12UpperNonCrit); }
        }
        //**************************************************
        #endregion
    }
}

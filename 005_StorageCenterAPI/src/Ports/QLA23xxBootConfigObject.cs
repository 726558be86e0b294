/*
 * Wraps "QLA23XX" boot configuration records, subtype "BootConfig", on top of FCBootConfigObject.
 * Each record is keyed by controller, slot and function index. Get builds that three-part key and
 * fetches one record. GetBulk wraps each returned XmlNodeList in an instance. The class constants
 * are passed directly to the GalnorenObject static helpers and are also returned by the overrides.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Class that handles the QLA2300BootConfigObject.
    /// </summary>
    public class QLA23xxBootConfigObject : FCBootConfigObject
    {
        #region Constants
        /// <summary>
        /// Here the subtype and the XML element key are the same string, so the element key and the
        /// subtype must match.
        /// </summary>
        protected static readonly String OBJECT_TYPE = "QLA23XX";
        protected static readonly String OBJECT_SUBTYPE = "BootConfig";
        protected static readonly String OBJECT_XML_KEY = "BootConfig";
        #endregion Constants

        /// <summary>
        /// The overrides return this class's constants, matching what Get and GetBulk pass to the
        /// helpers.
        /// </summary>
        protected override string GetObjectType()
        {
            return QLA23xxBootConfigObject.OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return QLA23xxBootConfigObject.OBJECT_SUBTYPE;
        }

        protected override List<string> GetKeyAttributes()
        {
            // Three-part key named by GenericBootConfigObject constants. Get adds entries under
            // the same three names, so both must stay in step.
            return new List<string>(3)
            {
                 GenericBootConfigObject.ATTRIBUTE_ControllerIndex
                ,GenericBootConfigObject.ATTRIBUTE_SlotIndex
                ,GenericBootConfigObject.ATTRIBUTE_FunctIndex
            };
        }


        /// <summary>
        /// Private, so only Get and GetBulk create instances.
        /// </summary>
        private QLA23xxBootConfigObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #region GetIndividual
        public static QLA23xxBootConfigObject Get(StorageCenter iSystemCom, UInt32 iControllerIndex, Int32 iSlotIndex, Int32 iFunctionIndex, params string[] attributes)
        {
            // Slot and function are signed, so a negative index keeps its minus sign, as in "-1".
            // For example, controller 0, slot 2 and function 1 give ControllerIndex="0",
            // SlotIndex="2" and FunctIndex="1".
            Dictionary<string, string> key = new Dictionary<string, string>(3);
            key.Add(GenericBootConfigObject.ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
            key.Add(GenericBootConfigObject.ATTRIBUTE_SlotIndex, iSlotIndex.ToString());
            key.Add(GenericBootConfigObject.ATTRIBUTE_FunctIndex, iFunctionIndex.ToString());

            return GalnorenObject.GetInternal<QLA23xxBootConfigObject>(iSystemCom, QLA23xxBootConfigObject.OBJECT_TYPE, QLA23xxBootConfigObject.OBJECT_SUBTYPE, QLA23xxBootConfigObject.OBJECT_XML_KEY, key, attributes);
        }
        #endregion GetIndividual

        /// <summary>
        /// Each XmlNodeList in the returned list becomes one instance, in order.
        /// </summary>
        public static List<QLA23xxBootConfigObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter
            ,bool iDoAsync)
        {
            List<QLA23xxBootConfigObject> retObjects = new List<QLA23xxBootConfigObject>();

            List<XmlNodeList> nodeLists = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
                OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList nodeItem in nodeLists)
            {
                retObjects.Add(new QLA23xxBootConfigObject(nodeItem));
            }

            return retObjects;
        }
        #region OverloadedGetBulk
        /// <summary>
        /// These overloads default to null attributes, a null filter and a synchronous query. None
        /// of them takes attributes and a filter together without the async flag.
        /// </summary>
        public static List<QLA23xxBootConfigObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<QLA23xxBootConfigObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<QLA23xxBootConfigObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<QLA23xxBootConfigObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion OverloadedGetBulk

    }
}

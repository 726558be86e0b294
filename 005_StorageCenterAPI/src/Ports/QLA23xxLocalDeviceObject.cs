/*
 * Wraps "QLA23XX" local port records, subtype "LocalPort", on top of GenericFCLocalDeviceObject.
 * Get looks up one port by controller index and object index. GetBulk wraps each returned
 * XmlNodeList in an instance. This class overrides only the type and subtype; everything else is
 * inherited.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// This class handles the QLA2300, QLA2312, QLA2132, QLA2150 local FC port object types.
    /// </summary>
    public class QLA23xxLocalDeviceObject : GenericFCLocalDeviceObject
    {
        #region Constants
        protected static readonly String OBJECT_TYPE = "QLA23XX";
        protected static readonly String OBJECT_SUBTYPE = "LocalPort";
        /// <summary>
        /// Static initializers run in declaration order, so OBJECT_SUBTYPE is already set when this
        /// line copies it. Moving this line above it would leave the XML key null.
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = QLA23xxLocalDeviceObject.OBJECT_SUBTYPE;
        #endregion Constants

        /// <summary>
        /// Return the same constants that the static fetch methods pass, so the type seen by
        /// base-class code matches the fetch.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Private, so instances come only from Get and GetBulk.
        /// </summary>
        private QLA23xxLocalDeviceObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #region GetIndividual
        public static QLA23xxLocalDeviceObject Get(StorageCenter iSystemCom, UInt32 iControllerIndex, Int32 iObjectIndex, params string[] attributes)
        {
            // Key names come from GenericDeviceObject. For example, controller 1 and object 4 give
            // ControllerIndex="1" and ObjIndex="4". A negative object index keeps its minus sign.
            Dictionary<string, string> key = new Dictionary<string, string>(2);
            key.Add(GenericDeviceObject.ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
            key.Add(GenericDeviceObject.ATTRIBUTE_ObjIndex, iObjectIndex.ToString());

            return GalnorenObject.GetInternal<QLA23xxLocalDeviceObject>(iSystemCom, QLA23xxLocalDeviceObject.OBJECT_TYPE, QLA23xxLocalDeviceObject.OBJECT_SUBTYPE, QLA23xxLocalDeviceObject.OBJECT_XML_KEY, key, attributes);
        }
        #endregion GetIndividual

        public static List<QLA23xxLocalDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter
            ,bool iDoAsync)
        {
            // Each returned XmlNodeList becomes one instance, kept in the returned order.
            List<QLA23xxLocalDeviceObject> retObjects = new List<QLA23xxLocalDeviceObject>();

            List<XmlNodeList> nodeLists = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
                OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList nodeItem in nodeLists)
            {
                retObjects.Add(new QLA23xxLocalDeviceObject(nodeItem));
            }

            return retObjects;
        }
        #region OverloadedGetBulk
        /// <summary>
        /// These overloads default to null attributes, a null filter and a synchronous query.
        /// </summary>
        public static List<QLA23xxLocalDeviceObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<QLA23xxLocalDeviceObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<QLA23xxLocalDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<QLA23xxLocalDeviceObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion OverloadedGetBulk
    }
}

/*
 * Wraps "QLA23XX" remote port records, subtype "RemotePort", on top of
 * GenericFCRemoteDeviceObject. Get fetches one port by controller index and object index. GetBulk
 * wraps each XmlNodeList returned by the bulk helper in an instance. Only the type and subtype are
 * overridden here; the rest comes from the base classes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using StorageCenterAPI;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// This class handles the QLA2300, QLA2312, QLA2132, QLA2150 Remote FCPorts
    /// </summary>
    public class QLA23xxRemoteDeviceObject : GenericFCRemoteDeviceObject
    {
        #region Constants
        protected static readonly String OBJECT_TYPE = "QLA23XX";
        protected static readonly String OBJECT_SUBTYPE = "RemotePort";
        /// <summary>
        /// This copies OBJECT_SUBTYPE, which works only because static initializers run in textual
        /// order. If this line sat above OBJECT_SUBTYPE, the key would be null.
        /// </summary>
        protected static readonly String OBJECT_XML_KEY = QLA23xxRemoteDeviceObject.OBJECT_SUBTYPE;
        #endregion Constants

        /// <summary>
        /// The overrides return the constants that Get and GetBulk pass explicitly, so both views
        /// of the type agree.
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
        /// Private, so construction happens only inside Get and GetBulk.
        /// </summary>
        private QLA23xxRemoteDeviceObject(XmlNodeList iNodes)
            : base(iNodes)
        {
        }

        #region GetIndividual
        public static QLA23xxRemoteDeviceObject Get(StorageCenter iSystemCom, UInt32 iControllerIndex, Int32 iObjectIndex, params string[] attributes)
        {
            // For example, controller 0 and object 12 give ControllerIndex="0" and ObjIndex="12",
            // using names from GenericDeviceObject.
            Dictionary<string, string> key = new Dictionary<string, string>(2);
            key.Add(GenericDeviceObject.ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
            key.Add(GenericDeviceObject.ATTRIBUTE_ObjIndex, iObjectIndex.ToString());

            return GalnorenObject.GetInternal<QLA23xxRemoteDeviceObject>(iSystemCom, QLA23xxRemoteDeviceObject.OBJECT_TYPE, QLA23xxRemoteDeviceObject.OBJECT_SUBTYPE, QLA23xxRemoteDeviceObject.OBJECT_XML_KEY, key, attributes);
        }
        #endregion GetIndividual

        public static List<QLA23xxRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter
            ,bool iDoAsync)
        {
            // Each returned XmlNodeList becomes one instance, in the order received.
            List<QLA23xxRemoteDeviceObject> retObjects = new List<QLA23xxRemoteDeviceObject>();

            List<XmlNodeList> nodeLists = GalnorenObject.GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync,
                OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            foreach (XmlNodeList nodeItem in nodeLists)
            {
                retObjects.Add(new QLA23xxRemoteDeviceObject(nodeItem));
            }

            return retObjects;
        }
        #region OverloadedGetBulk
        /// <summary>
        /// These overloads fill in null attributes, a null filter and a synchronous query for
        /// anything not given.
        /// </summary>
        public static List<QLA23xxRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<QLA23xxRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }
        public static List<QLA23xxRemoteDeviceObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }
        public static List<QLA23xxRemoteDeviceObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }
        #endregion OverloadedGetBulk
    }
}

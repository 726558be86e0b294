using System;
using System.Xml;
using System.Collections.Generic;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Remote port QLA24xx object device object.
    /// </summary>
    public class QLA24xxRemoteDeviceObject : GenericFCRemoteDeviceObject
    {
        #region Object Constants

        protected static readonly string OBJECT_TYPE = "QLA24XX";
        protected static readonly string OBJECT_SUBTYPE = "RemotePort";
        /// <summary>
        /// Tied to the subtype, so the XML element read always matches the subtype requested.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;
  
        #endregion

        #region Object Overrides

        protected override string GetObjectType() { return OBJECT_TYPE; }

        protected override string GetObjectSubtype() { return OBJECT_SUBTYPE; }

        #endregion

        #region Constructor

        /// <summary>
        /// Basic constructor called by various Get calls.
        /// </summary>
        /// <param name="iNodes">Results nodes from previous Get calls.</param>
        private
        QLA24xxRemoteDeviceObject(XmlNodeList iNodes) : base (iNodes) { }

        #endregion

        #region Get Methods

        /// <summary>
        /// Performs a retreive individual Storage Center object call and fills
        /// the contents of this object with its return values.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <param name="iControllerIndex">The index on this system representing the port device.</param>
        /// <param name="iObjectIndex">The index of the actual object on the port.</param>
        /// <param name="attributes">The desired attributes to retreive from the Storage Center.</param>
        /// <returns>Object filled with values from the Storage Center.</returns>
        public static QLA24xxRemoteDeviceObject
        Get(StorageCenter iSystemCom, uint iControllerIndex, int iObjectIndex, params string[] attributes)
        {
            // Remote ports use the same controller and object index key as local ports, differing
            // only in subtype.
            Dictionary<string, string> filter =
                new Dictionary<string, string>(2);

            // Dictionary.Add throws on a duplicate key, so each attribute is added once.
            filter.Add(GenericDeviceObject.ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
            // The object index is signed, so a negative value is sent as text rather than
            // rejected.
            filter.Add(GenericDeviceObject.ATTRIBUTE_ObjIndex, iObjectIndex.ToString());

            // The two entries above must name exactly one remote port for a single result.
            return
            GetInternal<QLA24xxRemoteDeviceObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
        }

        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Variants are provided to simplify calls.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <param name="iAttributes">The desired attributes to retreive from the Storage Center.</param>
        /// <param name="iFilter">An optional set of search parameters to restrict the return list.</param>
        /// <param name="iDoAsync">If true, allows the API call to be performed asynchronously.</param>
        /// <returns>List of device objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxRemoteDeviceObject>
        GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // The list is empty, not null, when no remote ports match.
            List<QLA24xxRemoteDeviceObject> list =
                new List<QLA24xxRemoteDeviceObject>();

            foreach (System.Xml.XmlNodeList aResultList in
                GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                // One object per returned node list, in result order.
                list.Add(new QLA24xxRemoteDeviceObject(aResultList));
            }

            return list;
        }
        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Variants are provided to simplify calls.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <param name="iDoAsync">If true, allows the API call to be performed asynchronously.</param>
        /// <returns>List of device objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxRemoteDeviceObject>
        GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Null attributes and filter; only the async flag comes from the caller.
            return
            GetBulk(iSystemCom, null, null, iDoAsync);
        }
        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Variants are provided to simplify calls.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <param name="iFilter">An optional set of search parameters to restrict the return list.</param>
        /// <returns>List of device objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxRemoteDeviceObject>
        GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // Synchronous call; a null filter returns every remote port.
            return
            GetBulk(iSystemCom, null, iFilter, false);
        }
        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Variants are provided to simplify calls.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <param name="iAttributes">The desired attributes to retreive from the Storage Center.</param>
        /// <returns>List of device objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxRemoteDeviceObject>
        GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // Synchronous call limited to the named attributes, with no filter.
            return
            GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Variants are provided to simplify calls.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <returns>List of device objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxRemoteDeviceObject>
        GetBulk(StorageCenter iSystemCom)
        {
            // All remote ports with the attributes GetBulkInternal returns by default.
            return
            GetBulk(iSystemCom, null, null, false);
        }

        #endregion
    }
}

using System;
using System.Xml;
using System.Collections.Generic;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Local QLA24xx Controller Port device object.
    /// </summary>
    public class QLA24xxLocalDeviceObject : GenericFCLocalDeviceObject
    {
        #region Object Constants

        protected static readonly string OBJECT_TYPE = "QLA24XX";
        protected static readonly string OBJECT_SUBTYPE = "LocalPort";
        /// <summary>
        /// The XML key is tied to the subtype, so renaming the subtype also renames the element
        /// that is read.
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
        QLA24xxLocalDeviceObject(XmlNodeList iNodes) : base (iNodes) { }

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
        public static QLA24xxLocalDeviceObject
        Get(StorageCenter iSystemCom, uint iControllerIndex, int iObjectIndex, params string[] attributes)
        {
            // A local port is keyed by controller and object index, not by slot and function as
            // boot and statistics objects are.
            Dictionary<string, string> filter =
                new Dictionary<string, string>(2);

            // Dictionary.Add throws if a key repeats, so each attribute is added once.
            filter.Add(GenericDeviceObject.ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
            // A negative object index is sent as its signed decimal text.
            filter.Add(GenericDeviceObject.ATTRIBUTE_ObjIndex, iObjectIndex.ToString());

            // The filter names one port; attributes may be empty, and GetInternal decides what
            // that requests.
            return
            GetInternal<QLA24xxLocalDeviceObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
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
        public static List<QLA24xxLocalDeviceObject>
        GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // The list is empty, not null, when nothing matches.
            List<QLA24xxLocalDeviceObject> list =
                new List<QLA24xxLocalDeviceObject>();

            foreach (System.Xml.XmlNodeList aResultList in
                GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                // One object is built per returned node list, in the order the results come back.
                list.Add(new QLA24xxLocalDeviceObject(aResultList));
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
        public static List<QLA24xxLocalDeviceObject>
        GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Only this overload, besides the full one, can request an asynchronous call.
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
        public static List<QLA24xxLocalDeviceObject>
        GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // Synchronous call with the caller's filter; a null filter requests every local port.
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
        public static List<QLA24xxLocalDeviceObject>
        GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // Synchronous call returning only the named attributes for every local port.
            return
            GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Variants are provided to simplify calls.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <returns>List of device objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxLocalDeviceObject>
        GetBulk(StorageCenter iSystemCom)
        {
            // All local ports of this type with the attributes GetBulkInternal returns by default.
            return
            GetBulk(iSystemCom, null, null, false);
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Boot Configuration object for a descrete QLA24xx contoller port device.
    /// This is the complex object that composes of the single device objects.
    /// </summary>
    public class QLA24xxBootConfigObject : FCBootConfigObject
    {
        #region Object Constants

        /// <summary>
        /// All four port wrappers use this same type string; only the subtype and XML key tell
        /// boot, local, remote and statistics objects apart.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "QLA24XX";
        protected static readonly string OBJECT_SUBTYPE = "BootConfig";
        /// <summary>
        /// Spelled out here rather than reusing the subtype constant as the sibling classes do;
        /// both hold the same text, so changing one alone would split the request subtype from the
        /// XML element read back.
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "BootConfig";

        #endregion

        #region Object Overrides

        protected override string GetObjectType() { return OBJECT_TYPE; }

        protected override string GetObjectSubtype() { return OBJECT_SUBTYPE; }

        /// <summary>
        /// These three attributes identify one boot configuration, matching the filter built in
        /// Get; a change here should be mirrored there.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {
            // The list is rebuilt on every call, so a caller that alters it cannot affect later
            // calls.
            return new List<string>(3)
            {
                	GenericBootConfigObject.ATTRIBUTE_ControllerIndex,
                    GenericBootConfigObject.ATTRIBUTE_SlotIndex,
                    GenericBootConfigObject.ATTRIBUTE_FunctIndex
            };
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Basic constructor called by various Get calls.
        /// </summary>
        /// <param name="iNodes">Results nodes from previous Get calls.</param>
        private
        QLA24xxBootConfigObject(System.Xml.XmlNodeList iNodes) : base(iNodes) { }

        #endregion

        #region Get Methods

        /// <summary>
        /// Performs a retreive individual Storage Center object call and fills
        /// the contents of this object with its return values.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <param name="iControllerIndex">The index on this system representing the controller containing the device.</param>
        /// <param name="iSlotIndex">The PCIe slot containing the controller.</param>
        /// <param name="iFunctionIndex">The function on the card to retreive.</param>
        /// <param name="attributes">The desired attributes to retreive from the Storage Center.</param>
        /// <returns>Object filled with values from the Storage Center.</returns>
        public static QLA24xxBootConfigObject
        Get(StorageCenter iSystemCom, uint iControllerIndex, int iSlotIndex, int iFunctionIndex, params string[] attributes)
        {
            // Capacity 3 matches the three key attributes added below.
            Dictionary<string, string> filter =
                new Dictionary<string, string>(3);

            // Dictionary.Add throws on a duplicate key, so each key attribute may be added only
            // once.
            filter.Add(GenericBootConfigObject.ATTRIBUTE_ControllerIndex, iControllerIndex.ToString());
            // Slot and function are signed here, so a negative value is sent as text such as "-1"
            // and is not rejected locally.
            filter.Add(GenericBootConfigObject.ATTRIBUTE_SlotIndex, iSlotIndex.ToString());
            filter.Add(GenericBootConfigObject.ATTRIBUTE_FunctIndex, iFunctionIndex.ToString());

            // Key values are sent as decimal text, e.g. controller 1, slot 2, function 0 give "1",
            // "2" and "0".
            return
            GetInternal<QLA24xxBootConfigObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, filter, attributes);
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
        public static List<QLA24xxBootConfigObject>
        GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // An empty result from the array yields an empty list, never null.
            List<QLA24xxBootConfigObject> list =
                new List<QLA24xxBootConfigObject>();

            foreach (System.Xml.XmlNodeList aResultList in
                GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                // Each node list holds one returned object, so the list order follows the order of
                // the results.
                list.Add(new QLA24xxBootConfigObject(aResultList));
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
        public static List<QLA24xxBootConfigObject>
        GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Null attributes and null filter are passed through unchanged; this overload only
            // fixes the async flag.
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
        public static List<QLA24xxBootConfigObject>
        GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // Every overload except the one taking iDoAsync runs the call synchronously.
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
        public static List<QLA24xxBootConfigObject>
        GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return
            GetBulk(iSystemCom, iAttributes, null, false);
        }
        /// <summary>
        /// Performs a bulk retreive Storage Center object call and generates Device Objects
        /// for the results.  Variants are provided to simplify calls.
        /// </summary>
        /// <param name="iSystemCom">Storage Center object that holds our session.</param>
        /// <returns>List of device objects filled with values from the Storage Center.</returns>
        public static List<QLA24xxBootConfigObject>
        GetBulk(StorageCenter iSystemCom)
        {
            // With no attributes and no filter, every boot configuration of this type is
            // requested.
            return
            GetBulk(iSystemCom, null, null, false);
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

using StorageCenterAPI.Logging;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// This class defines the entry in a port group for a controller (ie, a specific IO card port)
    /// </summary>
    public class PortGroupEntryObject : GalnorenObject
    {
        #region Static Values

        /// <summary>
        /// String defining the type of object in this class
        /// </summary>
        protected static readonly string OBJECT_TYPE = "PORTGROUPENTRY";

        /// <summary>
        /// The string used to define the subtype of this object
        /// </summary>
        protected static readonly string OBJECT_SUBTYPE = null;

        /// <summary>
        /// Constant string defining the XML key in the returned documents from a ScWebClient call
        /// </summary>
        protected static readonly string OBJECT_XML_KEY = "PortGroupEntry";

        #region Attribute constants

        /// <summary>
        /// Attribute name for the ActivateEnd of this object
        /// </summary>
        public static readonly string ATTRIBUTE_ActivateEnd = "ActivateEnd";

        /// <summary>
        /// Attribute name for the ActivateStart of this object
        /// </summary>
        public static readonly string ATTRIBUTE_ActivateStart = "ActivateStart";

        /// <summary>
        /// Attribute name for the ActivateState of this object
        /// </summary>
        public static readonly string ATTRIBUTE_ActivateState = "ActivateState";

        /// <summary>
        /// Attribute name for the CountValue of this object
        /// </summary>
        public static readonly string ATTRIBUTE_CountValue = "CountValue";

        /// <summary>
        /// Attribute name for the DeactivateEnd of this object
        /// </summary>
        public static readonly string ATTRIBUTE_DeactivateEnd = "DeactivateEnd";

        /// <summary>
        /// Attribute name for the DeactivateStart of this object
        /// </summary>
        public static readonly string ATTRIBUTE_DeactivateStart = "DeactivateStart";

        /// <summary>
        /// Attribute name for the GroupId of this object
        /// </summary>
        public static readonly string ATTRIBUTE_GroupId = "GroupId";

        /// <summary>
        /// Attribute name for the PortControllerId of this object
        /// </summary>
        public static readonly string ATTRIBUTE_PortControllerId = "PortControllerId";

        /// <summary>
        /// Attribute name for the PortIndex of this object
        /// </summary>
        public static readonly string ATTRIBUTE_PortIndex = "PortIndex";

        /// <summary>
        /// Attribute name for the ProtocolType of this object
        /// </summary>
        public static readonly string ATTRIBUTE_ProtocolType = "ProtocolType";

        #endregion

        #endregion

        /// <summary>
        /// Method to get the local object type name for this object
        /// </summary>
        /// <returns>The type name for this class</returns>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// Method to retrieve the object subtype specified by the inherited class
        /// </summary>
        /// <returns>String containing the object subtype, or null if there is no subtype</returns>
        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Method to get a list of key attribute names.  These key values are sent in the invoke call to
        /// identify the particular object to GET/DELETE or other instance-specific call.  Use the constant
        /// tags defined for the keys.
        /// </summary>
        /// <returns></returns>
        protected override List<string> GetKeyAttributes()
        {
            // All four values are needed to identify one entry: the same controller port can
            // appear in several groups and under several protocols.
            return new List<String> { ATTRIBUTE_GroupId, ATTRIBUTE_PortControllerId, ATTRIBUTE_PortIndex, ATTRIBUTE_ProtocolType };
        }

        /// <summary>
        /// Private constructor used by the static object generating methods (Get() and GetBulk())
        /// </summary>
        /// <param name="iNodes">The XmlNodeList containing all attributes returned from an invoke call</param>
        private PortGroupEntryObject(System.Xml.XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>
        /// Static method to request an instance of a specific object.  To ensure correct binding to the object
        /// instance, use the constant strings defined for attribute names.  Combining these together will
        /// result in a minimal request being sent to the array.
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iGroupId">The value identifying which port group this instance is contained in.  To get the 
        /// group ID use the GroupIdentifier property of the PortGroupObject class</param>
        /// <param name="iPortControllerId">The value identifying which controller is containing this port (the value
        /// must correspond to a controller ID value returned from the array).  To get the correct controller ID, use the
        /// Get or GetBulk methods on the StorageControllerObject class</param>
        /// <param name="iPortIndex">The value for the index of this port on the controller</param>
        /// <param name="iProtocolType">The value for the type of protocol this port uses.  This value should match one
        /// of the PortProtocol enum values.  Convert to uint for this argument</param>
        /// <param name="attributes">An array of attributes to return.  If no attributes are specified, all will be returned</param>
        /// <returns>A PortGroupEntryObject object containing the values requested from the array</returns>
        public static PortGroupEntryObject Get(StorageCenter iSystemCom, uint iGroupId, uint iPortControllerId, 
            uint iPortIndex, uint iProtocolType, params string[] attributes)
        {
            // The dictionary is sized for 1 but four keys are added, so it grows as they are
            // inserted; the lookup is unaffected.
            Dictionary<string, string> id = new Dictionary<string, string>(1);
            id.Add(ATTRIBUTE_GroupId, Convert.ToString(iGroupId));
            id.Add(ATTRIBUTE_PortControllerId, Convert.ToString(iPortControllerId));
            id.Add(ATTRIBUTE_PortIndex, Convert.ToString(iPortIndex));
            // iProtocolType must be the uint value of a PortProtocol member; any other number
            // simply matches no entry.
            id.Add(ATTRIBUTE_ProtocolType, Convert.ToString(iProtocolType));

            // All four key attributes are sent so that the request resolves to a single entry.
            return GetInternal<PortGroupEntryObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE,
                OBJECT_XML_KEY, id, attributes);
        }

        /// <summary>
        /// Static method to get multiple instances of PortGroupEntryObject objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iAttributes">attributes to return in the instances of the objects, 
        /// or null for all attributes</param>
        /// <param name="iFilter">A collection of filter keys and values to use to restrict the set of matched instances,
        /// or null for all instances</param>
        /// <param name="iDoAsync">boolean indicating if parallel calls to the array should be performed. Setting this
        /// value to true can increase performance when querying many controllers, but may cause issues if the
        /// array cannot handle multiple simultaneous connections</param>
        /// <returns>List of PortGroupEntryObject objects containing the values requested from the array, empty
        /// if there was an error obtaining the data or no results returned</returns>
        public static List<PortGroupEntryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, 
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<PortGroupEntryObject> port_list = new List<PortGroupEntryObject>();

            // This GetBulk is the only one in these files that handles a null result from
            // GetBulkInternal.
            List<System.Xml.XmlNodeList> object_nodes = GetBulkInternal(iSystemCom, iAttributes, iFilter,
                iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY);

            // A null result is logged and an empty list is returned, so callers never get null; a
            // failed fetch looks the same as having no entries.
            if(object_nodes == null)
            {
                Logger.WriteVerbose("XmlNodeList returned list value (null)");
            }
            else
            {
                foreach(System.Xml.XmlNodeList nodes in object_nodes)
                {
                    port_list.Add(new PortGroupEntryObject(nodes));
                }
            }

            return port_list;
        }

        /// <summary>
        /// Static method to get multiple instances of PortGroupEntryObject objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iDoAsync">boolean indicating if parallel calls to the array should be performed. Setting this
        /// value to true can increase performance when querying many controllers, but may cause issues if the
        /// array cannot handle multiple simultaneous connections</param>
        /// <returns>List of PortGroupEntryObject objects containing the values requested from the array, empty 
        /// if there was an error obtaining the data</returns>
        public static List<PortGroupEntryObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        /// <summary>
        /// Static method to get multiple instances of PortGroupEntryObject objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iFilter">A collection of filter keys and values to use to restrict the set of matched instances,
        /// or null for all instances</param>
        /// <returns>List of PortGroupEntryObject objects containing the values requested from the array, empty
        /// if there was an error obtaining the data or no results returned</returns>
        public static List<PortGroupEntryObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        /// <summary>
        /// Static method to get multiple instances of PortGroupEntryObject objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iAttributes">attributes to return in the instances of the objects, 
        /// or null for all attributes</param>
        /// <param name="iFilter">A collection of filter keys and values to use to restrict the set of matched instances,
        /// or null for all instances</param>
        /// <returns>List of PortGroupEntryObject objects containing the values requested from the array, empty
        /// if there was an error obtaining the data or no results returned</returns>
        public static List<PortGroupEntryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, 
            Dictionary<string, string> iFilter)
        {
            // This extra overload combines an attribute list with a filter, and still always runs
            // sequentially.
            return GetBulk(iSystemCom, iAttributes, iFilter, false);
        }

        /// <summary>
        /// Static method to get multiple instances of PortGroupEntryObject objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <param name="iAttributes">attributes to return in the instances of the objects, 
        /// or null for all attributes</param>
        /// <returns>List of PortGroupEntryObject objects containing the values requested from the array, empty
        /// if there was an error obtaining the data or no results returned</returns>
        public static List<PortGroupEntryObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        /// <summary>
        /// Static method to get multiple instances of PortGroupEntryObject objects
        /// </summary>
        /// <param name="iSystemCom">The ScWebClient object to use to perform the request on a specific array</param>
        /// <returns>List of PortGroupEntryObject objects containing the values requested from the array, empty
        /// if there was an error obtaining the data or no results returned</returns>
        public static List<PortGroupEntryObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        #region Properties

        /// <summary>
        /// Property to return the ActivateEnd value from the system
        /// </summary>
        public string ActivateEnd
        {
            get
            {
                // Activation and deactivation times are kept as the array's raw strings and are
                // not parsed.
                return GetAttributeString(ATTRIBUTE_ActivateEnd);
            }
        }

        /// <summary>
        /// Property to return the ActivateStart value from the system
        /// </summary>
        public string ActivateStart
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_ActivateStart);
            }
        }

        /// <summary>
        /// Property to return the ActivateState value from the system
        /// </summary>
        public uint ActivateState
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ActivateState);
            }
        }

        /// <summary>
        /// Property to return the CountValue value from the system
        /// </summary>
        public uint CountValue
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_CountValue);
            }
        }

        /// <summary>
        /// Property to return the DeactivateEnd value from the system
        /// </summary>
        public string DeactivateEnd
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_DeactivateEnd);
            }
        }

        /// <summary>
        /// Property to return the DeactivateStart value from the system
        /// </summary>
        public string DeactivateStart
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_DeactivateStart);
            }
        }

        /// <summary>
        /// Property to return the GroupId value from the system
        /// </summary>
        public uint GroupId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_GroupId);
            }
        }

        /// <summary>
        /// Property to return the PortControllerId value from the system
        /// </summary>
        public uint PortControllerId
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_PortControllerId);
            }
        }

        /// <summary>
        /// Property to return the PortIndex value from the system
        /// </summary>
        public uint PortIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_PortIndex);
            }
        }

        /// <summary>
        /// Property to return the ProtocolType value from the system
        /// </summary>
        public uint ProtocolType
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ProtocolType);
            }
        }

        #endregion


    }
}

/*
 * Wraps one adapter-control record, keyed by controller index, slot index and function index, as a
 * typed object over the attributes that GalnorenObject holds. Objects are built only by the static
 * Get and GetBulk methods: Get turns the three indices into a filter for GetInternal, and each
 * GetBulk overload forwards to the four-argument form, which wraps every XmlNodeList yielded by
 * GetBulkInternal. GetRMLocalPort links an adapter to its local port by matching the same three
 * positions. reset sets the ResetDevice attribute first and then calls ModifyObject, so the two
 * steps must stay in that order.
 */
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.Ports
{
    public class AdapterControlObject : GalnorenObject
    {
        /// <summary>
        /// OBJECT_TYPE, OBJECT_SUBTYPE and OBJECT_XML_KEY are handed together to GetInternal and
        /// GetBulkInternal, and the first two are returned by the overrides below; OBJECT_SUBTYPE
        /// has no initializer, so for this type it is null.
        /// </summary>
        protected static readonly string OBJECT_TYPE = "ACCONTROL";
        protected static readonly string OBJECT_SUBTYPE;
        protected static readonly string OBJECT_XML_KEY = "ACDevice";

        /// <summary>
        /// Attribute names as stored in the record; each property reads or writes through one of
        /// them, and Get and GetKeyAttributes use three of them as the key.
        /// </summary>
        public static readonly string ATTRIBUTE_AdminStatus = "AdminStatus";
        public static readonly string ATTRIBUTE_ControllerIndex = "ControllerIndex";
        public static readonly string ATTRIBUTE_DescriptionString = "DescriptionString";
        public static readonly string ATTRIBUTE_DeviceId = "DeviceId";
        public static readonly string ATTRIBUTE_DevicePresent = "DevicePresent";
        public static readonly string ATTRIBUTE_FunctIndex = "FunctIndex";
        public static readonly string ATTRIBUTE_InstanceId = "InstanceId";
        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        public static readonly string ATTRIBUTE_ResetDevice = "ResetDevice";
        public static readonly string ATTRIBUTE_RevId = "RevId";
        public static readonly string ATTRIBUTE_SlotIndex = "SlotIndex";
        public static readonly string ATTRIBUTE_SubSystemId = "SubSystemId";
        public static readonly string ATTRIBUTE_SubVendorId = "SubVendorId";
        public static readonly string ATTRIBUTE_VendorId = "VendorId";


        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        protected override string GetObjectSubtype()
        {
            return OBJECT_SUBTYPE;
        }

        /// <summary>
        /// Together these three identify one adapter function: a controller, a slot on it and a
        /// function within that slot, the same trio that Get filters on.
        /// </summary>
        protected override List<string> GetKeyAttributes()
        {

            return new List<string>(3) { ATTRIBUTE_ControllerIndex, ATTRIBUTE_SlotIndex, ATTRIBUTE_FunctIndex };
        }

        /// <summary>
        /// Private, so instances come only from Get or GetBulk, each wrapping the node list for one
        /// record.
        /// </summary>
        private AdapterControlObject(XmlNodeList iNodes)
            : base(iNodes)
        {

        }

        /// <summary>
        /// Each index becomes its decimal string, so controller 1, slot 3, function 0 gives the
        /// filter {ControllerIndex: "1", SlotIndex: "3", FunctIndex: "0"}; attributes is passed on
        /// to GetInternal unchanged.
        /// </summary>
        public static AdapterControlObject Get(StorageCenter iSystemCom, uint iControllerIndex, int iSlotIndex, int iFunctionIndex, params string[] attributes)
        {
            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(3);
            attributeFilter.Add(ATTRIBUTE_ControllerIndex, System.Convert.ToString(iControllerIndex));
            attributeFilter.Add(ATTRIBUTE_SlotIndex, System.Convert.ToString(iSlotIndex));
            attributeFilter.Add(ATTRIBUTE_FunctIndex, System.Convert.ToString(iFunctionIndex));
            return GetInternal<AdapterControlObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, attributeFilter, attributes);
        }

        /// <summary>
        /// One object per XmlNodeList, in the order GetBulkInternal yields them; the result is an
        /// empty list rather than null when nothing is yielded.
        /// </summary>
        public static List<AdapterControlObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes,
            Dictionary<string, string> iFilter, bool iDoAsync)
        {
            List<AdapterControlObject> outList = new List<AdapterControlObject>();

            foreach (XmlNodeList nodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                outList.Add(new AdapterControlObject(nodes));
            }
            return outList;
        }


        /// <summary>
        /// The shorter overloads all land in the four-argument GetBulk, filling whatever they omit
        /// with a null attribute list, a null filter and false for the async flag.
        /// </summary>
        public static List<AdapterControlObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            return GetBulk(iSystemCom, null, null, iDoAsync);
        }

        public static List<AdapterControlObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            return GetBulk(iSystemCom, null, iFilter, false);
        }

        public static List<AdapterControlObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            return GetBulk(iSystemCom, iAttributes, null, false);
        }

        public static List<AdapterControlObject> GetBulk(StorageCenter iSystemCom)
        {
            return GetBulk(iSystemCom, null, null, false);
        }

        /// <summary>
        /// Maps this adapter's ControllerIndex, SlotIndex and FunctionIndex onto the local port's
        /// Controller, Slot and SlotPort attributes, so the function index is matched against the
        /// slot port number.
        /// </summary>
        public RMLocalPortObject GetRMLocalPort(StorageCenter iSystemCom)
        {
            Dictionary<string, string> attributeFilter = new Dictionary<string, string>(3);
            attributeFilter.Add(RMLocalPortObject.ATTRIBUTE_Controller, System.Convert.ToString(ControllerIndex));
            attributeFilter.Add(RMLocalPortObject.ATTRIBUTE_Slot, System.Convert.ToString(SlotIndex));
            attributeFilter.Add(RMLocalPortObject.ATTRIBUTE_SlotPort, System.Convert.ToString(FunctionIndex));

            RMLocalPortObject ret = null;

            List<RMLocalPortObject> results = RMLocalPortObject.GetBulk(iSystemCom, attributeFilter);
            // Only the first match is returned; the method returns null when GetBulk gives null or
            // an empty list.
            if(results != null && results.Count > 0)
            {
                ret = results[0];
            }

            return ret;

        }

        /// <summary>
        /// ResetDevice is set to 1 before ModifyObject is called, and the method returns
        /// ModifyObject's result; the attribute stays at 1 on this object afterwards.
        /// </summary>
        public bool reset(StorageCenter iSystemComObject)
        {
            ResetDevice = 1;
            return ModifyObject(iSystemComObject);
        }

        /// <summary>
        /// The stored integer is cast straight to the enum, so an integer with no named member
        /// comes back as that numeric enum value, not as an error; OperStatus below works the same
        /// way.
        /// </summary>
        public AdminStatus AdminStatus
        {
            get
            {
                return (AdminStatus)GetAttributeInt(ATTRIBUTE_AdminStatus);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_AdminStatus, (int)value);
            }
        }

        /// <summary>
        /// ControllerIndex is read as unsigned, while SlotIndex and FunctionIndex are signed,
        /// matching the uint and int parameters of Get.
        /// </summary>
        public uint ControllerIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ControllerIndex);
            }
        }

        public string Description
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_DescriptionString);
            }
        }

        public int DeviceID
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_DeviceId);
            }
        }

        public bool DevicePresent
        {
            get
            {
                return GetAttributeBool(ATTRIBUTE_DevicePresent, 1, 0, false);
            }
        }

        public int FunctionIndex
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_FunctIndex);
            }
        }

        public int InstanceID
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_InstanceId);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_InstanceId, value);
            }
        }

        public OperStatus OperStatus
        {
            get
            {
                return (OperStatus)GetAttributeInt(ATTRIBUTE_OperStatus);
            }
        }

        /// <summary>
        /// Assigning this property does not call ModifyObject by itself; reset performs both steps.
        /// </summary>
        public int ResetDevice
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_ResetDevice);
            }

            set
            {
                SetAttributeInt(ATTRIBUTE_ResetDevice, value);
            }
        }

        public int RevID
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_RevId);
            }
        }

        public int SlotIndex
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_SlotIndex);
            }
        }

        public int SubsystemID
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_SubSystemId);
            }
        }

        public int SubVendorID
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_SubVendorId);
            }
        }

        public int VendorID
        {
            get
            {
                return GetAttributeInt(ATTRIBUTE_VendorId);
            }
        }
    }
}

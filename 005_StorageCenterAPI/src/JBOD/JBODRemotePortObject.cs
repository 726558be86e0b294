using System;
using System.Collections.Generic;
using System.Xml;

namespace StorageCenterAPI.JBOD
{
    /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this class.</summary>
    public class JBODRemotePortObject : GalnorenObject
    {
        /// <summary>Used to set all RemotePorts GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override string GetObjectType()
        {
            // This is the same JBOD_MANAGER type as the other JBOD objects. The RemotePorts
            // subtype is what distinguishes this resource.
            return OBJECT_TYPE;
        }

        /// <summary>Used to set all RemotePorts GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override string GetObjectSubtype()
        {
            // The subtype returned here must match the one used for queries, or objects built from
            // responses would not line up with their request.
            return OBJECT_SUBTYPE;
        }

        /// <summary>Used to set all RemotePorts GalnorenObject information. This is used internally by the API to create the GalnorenObject.</summary>
        protected override List<string> GetKeyAttributes()
        {
            // Unlike the enclosure-based classes, remote ports are keyed by Controller and Index,
            // not by Jbod. Code that assumes every JBOD object carries a Jbod key will not find
            // one here.
            return new List<string>(2) { ATTRIBUTE_Controller, ATTRIBUTE_Index };
        }

        /// <summary>
        /// The constructor is private, so instances only come from server responses handled in this
        /// class.
        /// </summary>
        private JBODRemotePortObject(XmlNodeList iNodes) : base(iNodes)
        {
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static JBODRemotePortObject Get(StorageCenter iSystemCom, UInt32 iController, UInt32 iRemotePortIndex, params string[] attributes)
        {
            // The capacity matches the two keys. Adding the same key twice would make
            // Dictionary.Add throw.
            Dictionary<string, string> keyAttributes = new Dictionary<string, string>(2);
            // The controller number is sent as its decimal string. For example, 2 becomes "2".
            keyAttributes.Add(ATTRIBUTE_Controller, Convert.ToString(iController));
            // The iRemotePortIndex parameter is stored under the Index attribute name, which is
            // the name the server expects as the key.
            keyAttributes.Add(ATTRIBUTE_Index, Convert.ToString(iRemotePortIndex));
            // The cast fails with an exception, rather than returning a wrong object, if
            // GetInternal ever yields another type.
            return GetInternal<JBODRemotePortObject>(iSystemCom, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY, keyAttributes, attributes);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODRemotePortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes, Dictionary<string, string> iFilter, bool iDoAsync)
        {
            // An empty response yields an empty list, never null.
            List<JBODRemotePortObject> retVal = new List<JBODRemotePortObject>();
            // Each item is the node list of one remote port, and the list order follows the order
            // GetBulkInternal yields them in.
            foreach (XmlNodeList nodes in GetBulkInternal(iSystemCom, iAttributes, iFilter, iDoAsync, OBJECT_TYPE, OBJECT_SUBTYPE, OBJECT_XML_KEY))
            {
                // One object is built per node list, with no filtering or deduplication done here.
                retVal.Add(new JBODRemotePortObject(nodes));
            }
            // A new list is returned on every call, and the caller owns it.
            return retVal;
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODRemotePortObject> GetBulk(StorageCenter iSystemCom, bool iDoAsync)
        {
            // Passing null for attributes and filter requests all attributes of all remote ports.
            // Only this overload forwards iDoAsync.
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, iDoAsync);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODRemotePortObject> GetBulk(StorageCenter iSystemCom, Dictionary<string, string> iFilter)
        {
            // This filtered query always runs with iDoAsync set to false.
            return GetBulk(iSystemCom, (string[])null, iFilter, false);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODRemotePortObject> GetBulk(StorageCenter iSystemCom, string[] iAttributes)
        {
            // Only the named attributes are requested. Properties for the others read the value
            // GetAttribute gives when an attribute is absent.
            return GetBulk(iSystemCom, iAttributes, (Dictionary<string, string>)null, false);
        }

        /// <summary>Refer to the Storage Center Object Reference Guide for documentation of this object and its attributes.</summary>
        public static List<JBODRemotePortObject> GetBulk(StorageCenter iSystemCom)
        {
            // This is an unfiltered, full-attribute, non-async query.
            return GetBulk(iSystemCom, (string[])null, (Dictionary<string, string>)null, false);
        }

        /// <summary>Static string to represent the ObjectType of this object.</summary>
        protected static readonly string OBJECT_TYPE = "JBOD_MANAGER";

        /// <summary>Static string to represent the ObjectSubtype of this object.</summary>
        protected static readonly string OBJECT_SUBTYPE = "RemotePorts";

        /// <summary>Static string to represent the XML key of this object.</summary>
        protected static readonly string OBJECT_XML_KEY = OBJECT_SUBTYPE;

        /// <summary>Static string to define the attribute Controller, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Controller = "Controller";

        /// <summary>Static string to define the attribute Index, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Index = "Index";

        /// <summary>Static string to define the attribute RemPortAddr, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_RemPortAddr = "RemPortAddr";

        /// <summary>Static string to define the attribute Status, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_Status = "Status";

        /// <summary>Static string to define the attribute lport, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_lport = "lport";

        /// <summary>Static string to define the attribute rport, which is used to get or set its value and is used as query parameters when using GetBulk</summary>
        public static readonly string ATTRIBUTE_rport = "rport";

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 Controller { get { return GetAttributeUInt(ATTRIBUTE_Controller); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 Index { get { return GetAttributeUInt(ATTRIBUTE_Index); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public string RemotePortAddress { get { return GetAttributeString(ATTRIBUTE_RemPortAddr); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public JBODStatus Status { get { return (JBODStatus)GetAttributeInt(ATTRIBUTE_Status); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 LocalPort { get { return GetAttributeUInt(ATTRIBUTE_lport); } }

		/// <summary>Refer to the Storage Center Object Reference Guide for the documentation of this property.</summary>
		public UInt32 RemotePort { get { return GetAttributeUInt(ATTRIBUTE_rport); } }
    }
}

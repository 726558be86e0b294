/*
 * Abstract base for local port objects that share one attribute layout. It defines the attribute
 * names and exposes read-only typed properties over them, while each subclass supplies its own
 * symbolic node and port names.
 */
using System.Xml;

namespace StorageCenterAPI.Ports
{
    public abstract class GenericLocalPort : GalnorenObject
    {
        public static readonly string ATTRIBUTE_ContI = "ContI";
        public static readonly string ATTRIBUTE_DevI = "DevI";
        public static readonly string ATTRIBUTE_NodeName = "NodeName";
        public static readonly string ATTRIBUTE_OperStatus = "OperStatus";
        public static readonly string ATTRIBUTE_PRole = "PRole";
        public static readonly string ATTRIBUTE_PortID = "PortID";
        public static readonly string ATTRIBUTE_PortName = "PortName";

        /// <summary>
        /// Subclasses decide how to produce these two names; nothing in this class computes them.
        /// </summary>
        public abstract string SymbolicNodeName
        {
            get;
        }

        public abstract string SymbolicPortName
        {
            get;
        }

        protected GenericLocalPort(XmlNodeList iNodeList)
            : base(iNodeList)
        {

        }
        /// <summary>
        /// The short names ContI and DevI are read as unsigned controller and device indices.
        /// </summary>
        public uint ControllerIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_ContI);
            }
        }

        public uint DeviceIndex
        {
            get
            {
                return GetAttributeUInt(ATTRIBUTE_DevI);
            }
        }

        public string NodeName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_NodeName);
            }
        }

        /// <summary>
        /// OperStatus and PRole are stored as integers and cast directly to their enums, so values
        /// with no named member pass through unchanged.
        /// </summary>
        public OperStatus OperStatus
        {
            get
            {
                return (OperStatus)GetAttributeInt(ATTRIBUTE_OperStatus);
            }
        }

        public PortRole PortRole
        {
            get
            {
                return (PortRole)GetAttributeInt(ATTRIBUTE_PRole);
            }
        }

        public string PortID
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_PortID);
            }
        }

        public string PortName
        {
            get
            {
                return GetAttributeString(ATTRIBUTE_PortName);
            }
        }
    }
}

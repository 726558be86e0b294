using System.Xml;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// A remote device seen through a controller port, keyed by controller and device index;
    /// subclasses supply the symbolic node and port names.
    /// </summary>
    public abstract class GenericRemoteDeviceObject : GalnorenObject
    {
        public static readonly string ATTRIBUTE_ContI = "ContI";
        public static readonly string ATTRIBUTE_DevI = "DevI";

        public abstract string SymbolicNodeName
        {
            get;
        }

        public abstract string SymbolicPortName
        {
            get;
        }

        protected GenericRemoteDeviceObject(XmlNodeList iNodeList)
            : base(iNodeList)
        {
        }
    }
}

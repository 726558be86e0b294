using System.Xml;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// A remote Fibre Channel device seen through a controller port.
    /// </summary>
    public abstract class GenericFCRemoteDeviceObject : GenericDeviceObject
    {
        protected GenericFCRemoteDeviceObject(XmlNodeList iNodeList)
            : base(iNodeList)
        {
        }
    }
}

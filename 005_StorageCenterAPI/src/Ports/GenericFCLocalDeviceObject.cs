using System.Xml;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// A local Fibre Channel port device of a controller.
    /// </summary>
    public abstract class GenericFCLocalDeviceObject : GenericDeviceObject
    {
        protected GenericFCLocalDeviceObject(XmlNodeList iNodeList)
            : base(iNodeList)
        {
        }
    }
}

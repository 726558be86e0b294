using System.Xml;
using System.Collections.Generic;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Statistics of one controller port function, keyed by controller, slot and function index;
    /// each adapter type supplies its own object type and ISP revision attribute.
    /// </summary>
    public abstract class GenericStatsObject : GalnorenObject
    {
        public static readonly string ATTRIBUTE_ControllerIndex = "ControllerIndex";
        public static readonly string ATTRIBUTE_SlotIndex = "SlotIndex";
        public static readonly string ATTRIBUTE_FunctIndex = "FunctIndex";

        protected override List<string> GetKeyAttributes()
        {
            return new List<string>() { ATTRIBUTE_ControllerIndex, ATTRIBUTE_SlotIndex, ATTRIBUTE_FunctIndex };
        }

        protected GenericStatsObject(XmlNodeList iNodeList)
            : base(iNodeList)
        {
        }

        public abstract uint ISPRevLevel
        {
            get;
        }
    }
}

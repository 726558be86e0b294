/*
 * Pairs a style value with a PartInfo, whose two fields share one native slot.
 */
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct CHANGE_ATTRIBUTES_PARAMETERS
    {
        public uint style;
        public PartInfo partInfo;
    }
}

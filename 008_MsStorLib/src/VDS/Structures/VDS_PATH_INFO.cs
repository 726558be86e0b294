/*
 * Path record: an id, provider type and status, followed by three embedded unions whose sizes set
 * the total length.
 */
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VDS.Structures
{
    [ComVisible(false)]
    public struct VDS_PATH_INFO
    {
        public Guid pathId;
        public VDS_HWPROVIDER_TYPE type;
        public VDS_PATH_STATUS status;
        public _VDS_PATH_INFO_UNION_1 u1;
        public _VDS_PATH_INFO_UNION_2 u2;
        public _VDS_PATH_INFO_UNION_3 u3;
    }
}

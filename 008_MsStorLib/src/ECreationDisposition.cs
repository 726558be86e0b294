/*
 * CreateFile creation-disposition codes 1 to 5 as a uint, with no member for zero.
 */
using System.Runtime.InteropServices;

namespace MsStorLib
{
    [ComVisible(false)]
    public enum ECreationDisposition : uint
    {
        New = 1,
        CreateAlways = 2,
        OpenExisting = 3,
        OpenAlways = 4,
        TruncateExisting = 5
    }
}

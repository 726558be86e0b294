/*
 * Holds raw numeric codes for Windows file-sharing flags and SCSI inquiry bytes, kept out of COM.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace ReplayManagerCommon.Utils
{
    #region Native WindowsAPI definitions

    /// <summary>
    /// Flags lets values combine, so Read | Write gives 0x3 for sharing both.
    /// </summary>
    [ComVisible(false), Flags]
    public enum EFileShare : uint
    {
        None = 0x00000000,
        Read = 0x00000001,
        Write = 0x00000002,
        Delete = 0x00000004
    }

    [ComVisible(false)]
    public enum SCSIOP : byte
    {
        /// <summary>
        /// The page values select which vital product data page an inquiry returns.
        /// </summary>
        SCSIOP_INQUIRY = 0x12,
        SCSIOP_OP_VPD = 0x01,
        SCSIOP_PAGE_00 = 0x00,
        SCSIOP_PAGE_80 = 0x80,
        SCSIOP_PAGE_82 = 0x82,
        SCSIOP_PAGE_83 = 0x83,
    }
#endregion
}

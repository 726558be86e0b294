/*
 * Byte values for building a SCSI INQUIRY command: the opcode 0x12, the EVPD bit 0x01 and vital
 * product data page codes.
 */
using System.Runtime.InteropServices;

namespace MsStorLib
{
	[ComVisible(false)]
	public enum SCSIOP : byte
	{
		SCSIOP_INQUIRY = 0x12,
		SCSIOP_OP_VPD = 0x01,
		SCSIOP_PAGE_00 = 0x00,
		SCSIOP_PAGE_80 = 0x80,
		SCSIOP_PAGE_82 = 0x82,
		SCSIOP_PAGE_83 = 0x83
	}
}

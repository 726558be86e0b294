/*
 * Restore point operations, with fixed values 0 to 13 in declaration order, covering listing,
 * reporting, restoring, exposing, importing and copying.
 */
namespace RMSHyperV.RequestHandlers
{
    public enum RestorePointCommandEnum
    {
        GETBULK = 0,
        GETREPORT = 1,
        RESTORE = 2,
        REMOVE = 3,
        SET = 4,
        EXPOSE = 5,
        UNEXPOSE = 6,
        IMPORT = 7,
        RESYNC = 8,
        REMOVEENTRY = 9,
        CREATECOPY = 10,
        GETBCD = 11,
        GETWMD = 12,
        MASK = 13,
    }
}

/*
 * Lists the restore point actions that RestorePointCommandHandler parses from request action
 * strings; names must match exactly.
 */
namespace RMSVolumes.RequestHandlers
{
    public enum RestorePointCommandEnum
    {
        GETBULK,
        GETREPORT,
        REMOVE,
        SET,
        EXPOSE,
        UNEXPOSE,
        IMPORT,
        RESYNC,
        REMOVEENTRY,
        CREATECOPY,
        GETBCD,
        GETWMD,
        MASK,
    }
}

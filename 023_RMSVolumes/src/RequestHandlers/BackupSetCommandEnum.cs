/*
 * Lists the backup set actions that BackupSetCommandHandler parses from request action strings.
 */
namespace RMSVolumes.RequestHandlers
{
    public enum BackupSetCommandEnum
    {
        GET,
        GETBULK,
        CREATE,
        DELETE,
        SET,
        RUN,
        SUSPEND,
        RESUME,
        REMOVESCHEDULE,
        SETSCHEDULE
    };
}

/*
 * Operations a backup set request can name, from reading one or many sets to running, suspending
 * or rescheduling them.
 */
namespace RMSHyperV.RequestHandlers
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
    }
}

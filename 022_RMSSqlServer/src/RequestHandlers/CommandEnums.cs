/*
 * Names the command objects and the actions each handler accepts. Request strings are parsed into
 * these by name, so renaming a member changes the accepted request text.
 */
namespace RMSSqlServer.RequestHandlers
{
    #region Enums

    /// <summary>
    /// HandlerFactory maps each of these to its handler class.
    /// </summary>
    public enum CommandObjectEnum
    { 
        COMPONENTINFO,
        BACKUPSET,
        RESTOREPOINT
    }

    public enum ComponentCommandEnum 
    { 
        GETBULK 
    }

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

    public enum RestorePointCommandEnum
    {
        GETBULK,
        GETREPORT,
        RESTORE,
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
        MASK
    }
    #endregion
}

using System;

namespace RMSExchange.RequestHandlers
{
	#region Command Type Enums
    /// <summary>
    /// Summary description for CommandEnum
    /// </summary>
    public enum CommandObjectEnum : int
    {
      COMPONENTINFO = 0,
      BACKUPSET = 1,
      /// <summary>
      /// Implicitly 2, following BACKUPSET. These values are numeric command codes, so existing
      /// members must not be reordered or renumbered.
      /// </summary>
      RESTOREPOINT
    };
    
    /// <summary>
    /// Summary description for BackupSetCommandEnum
    /// </summary>
    public enum BackupSetCommandEnum : int
    {
      GET = 0,
      GETBULK = 1,
      CREATE = 2,
      DELETE = 3,
      SET = 4,
      RUN = 5,
      SUSPEND = 6,
      RESUME = 7,
      REMOVESCHEDULE = 8,
      /// <summary>
      /// Values are explicit command codes. New commands should take the next free number, never
      /// reuse one.
      /// </summary>
      SETSCHEDULE = 9,
    };

    /// <summary>
    /// Summary description for ComponentCommandEnum
    /// </summary>
    public enum ComponentCommandEnum : int
    {
      GETBULK = 0,
    };

    /// <summary>
    /// Summary description for RestorePointCommandEnum
    /// </summary>
    public enum RestorePointCommandEnum : int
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
      /// <summary>
      /// MASK pairs with EXPOSE and UNEXPOSE as volume visibility commands. Numbering stays
      /// contiguous from 0.
      /// </summary>
      MASK = 13
    };
		#endregion
}

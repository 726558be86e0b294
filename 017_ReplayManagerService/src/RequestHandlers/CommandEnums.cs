/*
 * Lists the command objects the service answers and the actions each one accepts. Handlers turn
 * the request's action text into these values with Enum.Parse, so a member's spelling is the name
 * clients send.
 */
namespace ReplayManagerService.RequestHandlers
{
    /// <summary>
    /// The command objects the service itself answers (command type "SERVICE").
    /// </summary>
    public enum CommandObjectEnum
    {
        /// <summary>
        /// VERSION is the only object that RMService.XmlCmd serves without a valid authorization
        /// key.
        /// </summary>
        VERSION,
        EXTENSION,
        LICENSE,
        EMAILSETTINGS,
        OPTIONS,
        STORAGECENTER,
        ASYNC,
        VOLUMEINFO,
        VERIFICATIONSETTINGS,
        SERVICEHOST,
        SAVEDCOMPONENTINFO,
        SERVERTIMEINFO,
        SERVERSYNC,
        SETTINGSYNC
    }

    /// <summary>
    /// The handlers call Enum.Parse without ignoring case, so "get" fails where "GET" succeeds.
    /// </summary>
    public enum VersionCommandEnum { GET }

    public enum ExtensionCommandEnum { GET, GETBULK }

    public enum LicenseCommandEnum { GET, ACTIVATE }

    public enum EmailCommandEnum { GET, SET, TEST }

    public enum OptionsCommandEnum { GET, SET }

    public enum StorageCenterCommandEnum { GETBULK, GET, SET, DELETE, CREATE, GETDISCOVERED, GETSERVERS }

    public enum VolumeInfoCommandEnum { GETBULK }

    public enum VerificationSettingCommandEnum { GET, SET, SETVERIFYSERVER, TESTVERIFYSERVER }

    public enum ServiceHostCommandEnum { CHECKPROVCONFIG, GETDRIVELETTERS, CREATEPATH, GETPATHINFO, ISVALIDMOUNTPATH }

    public enum SavedComponentInfoCommandEnum { GET }

    public enum ServerTimeCommandEnum { GET }

    public enum ServerSyncCommandEnum { SYNCHRONIZE, GETBACKUPSETS, GETRESTOREPOINTS }

    public enum SettingsSyncCommandEnum { SYNCHRONIZE }
}

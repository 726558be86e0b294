namespace ReplayManagerService.RequestHandlers
{
    /// <summary>
    /// Element names of the service's command results.
    /// </summary>
    internal static class XmlElements
    {
        public const string EMAILSETTINGS = "EMAILSETTINGS";
        public const string EXTENSION = "EXTENSION";
    }

    /// <summary>
    /// Names of the values in command results.
    /// </summary>
    internal static class XmlParams
    {
        public const string ERRORMESSAGE = "errorMessage";
        public const string SUCCESS = "Success";
    }

    /// <summary>
    /// Header elements every client request carries.
    /// </summary>
    internal static class SharedContant
    {
        public const string COMMAND_OBJECT_NODE = "cmdObject";
        public const string COMMAND_ACTION_NODE = "cmdAction";
        public const string COMMAND_CAPABILITY_NODE = "cmdCap";
        public const string COMMAND_VERSION_NODE = "cmdVersion";
    }
}

using System;

namespace ReplayManagerService
{
    /// <summary>
    /// This exception is thrown when an action that requires an extension fails
    /// because the extension specified is not available.
    /// </summary>
    public class MissingExtensionException : ApplicationException
    {
        /// <summary>
        /// Used when the extension name is unknown, so the message names none.
        /// </summary>
        public MissingExtensionException() : base("Unknown extension type.")
        {
        }

        /// <summary>
        /// The message embeds the name, e.g. "Extension 'X' is not available."
        /// </summary>
        public MissingExtensionException(string extensionName) : base(string.Format("Extension '{0}' is not available.", extensionName))
        {
        }
    }
}

using System;
using System.Management.Automation;
using ReplayManagerAPI;

namespace ReplayManagerPSSnapin.Commands.Extension
{
    /// <summary>
    /// Base cmdlet for all extension cmdlets
    /// </summary>
    internal abstract class ExtensionCommandBase : CommandBase
    {
        /// <summary>
        /// The extension type used for requests
        /// </summary>
        protected string extensionType = "Not Defined";

        #region Properties

        /// <summary>
        /// The type of extension that gets the results. For a list, run Get-RMExtensions.
        /// </summary>
        [Parameter(ParameterSetName = "GuidExt", HelpMessage = "The extension type to connect to.")]
        public virtual string ExtensionType
        {
            get => extensionType;
            set => extensionType = value;
        }

        #endregion

        /// <summary>
        /// Override ProcessRecord with generic error handling
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                // Any exception from a cmdlet body becomes a non-terminating error, so the
                // remaining pipeline records are still processed.
                ProcessRecordInternal();
            }
            catch (Exception ex)
            {
                WriteError(new ErrorRecord(ex, "UnexpectedError",
                    ErrorCategory.InvalidResult, ""));
            }
        }
    }
}

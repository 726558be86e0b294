using System;
using System.Linq;
using System.Management.Automation;
using Galnoren.Common;
using Galnoren.Common.Logging;

namespace ReplayManagerPSSnapin.Commands
{
    /// <summary>
    /// Custom PSCmdlet class that the other commands will inherit from.
    /// Provides a consistent interface and some helper methods.
    /// </summary>
    internal abstract class CommandBase : PSCmdlet
    {
        /// <summary>
        /// The default server used by all other commands.
        /// </summary>
        protected static string defaultHost = string.Empty;
        /// <summary>
        /// The host property used to connect to the server.
        /// </summary>
        private string rmHostReal = string.Empty;

        /// <summary>
        /// Gets the host.
        /// </summary>
        protected string rmHost
        {
            get
            {
                // An explicit Computer value wins, then the default set by Connect-RMServer
                // -SetAsDefault, then the local machine name.
                if (string.IsNullOrEmpty(rmHostReal))
                {
                    // If not specified, connect to the local host.
                    if (string.IsNullOrEmpty(defaultHost))
                    {
                        return System.Environment.MachineName;
                    }
                    else
                    {
                        return defaultHost;
                    }
                }
                return rmHostReal;
            }
            set
            {
                // Storing an empty string makes the getter fall back again instead of returning
                // the empty value.
                rmHostReal = value;
            }
        }

        /// <summary>
        /// Gets or sets the server name to connect to.
        /// </summary>
        [Parameter(HelpMessage = "The Replay Manager server to connect to.")]
        [Alias("Server")]
        public string Computer
        {
            get
            {
                // Reading Computer never returns empty because it goes through the fallback chain.
                return this.rmHost;
            }
            set
            {
                this.rmHostReal = value;
            }
        }

        /// <summary>
        /// Processes a single entry in the current pipeline.
        /// </summary>
        protected override void ProcessRecord()
        {
            // Every derived command runs its work through ProcessRecordInternal, so this class is
            // the single place to hook behaviour shared by all of them.
            this.ProcessRecordInternal();
        }

        /// <summary>
        /// The main beef of the ProcessRecord method that stays non-static.
        /// </summary>
        protected abstract void ProcessRecordInternal();

        /// <summary>
        /// Write an error to the pipeline.  This version contains error initialization in it.
        /// </summary>
        /// <param name="errorId">Sets the error Id string.</param>
        /// <param name="errorCategory">Represents the category of the error.</param>
        /// <param name="targetObject">The object that was being operated on when the error occurred.</param>
        /// <param name="message">The human readable message.</param>
        /// <param name="args">A list of arguments that will be formatted into the human readable message.</param>
        protected void WriteErrorMessage(string errorId, ErrorCategory errorCategory, object targetObject, string message, params object[] args)
        {
            // The message is passed to string.Format, so a literal brace in it must be doubled
            // even when no args are given.
            this.WriteError(new ErrorRecord(new Exception(string.Format(message, args)), errorId, errorCategory, targetObject));
        }

        /// <summary>
        /// Writes a progress record to the pipeline.
        /// </summary>
        /// <param name="percentComplete">The percent to report as completed.</param>
        /// <param name="message">The message to display.</param>
        /// <param name="args">Arguments to format into the message.</param>
        protected void WriteProgress(ProgressRecord pr, int percentComplete, string message, params object[] args)
        {
            // The caller owns the ProgressRecord and reuses it across calls, so activity and id
            // stay the same while only the operation text and percentage change.
            pr.CurrentOperation = string.Format(message, args);
            pr.PercentComplete = percentComplete;
            WriteProgress(pr);
        }

        /// <summary>
        /// Determines whether the client is connected to a particular server type.
        /// </summary>
        /// <param name="validHostTypes">A list of valid server host types.</param>
        /// <returns>True if hostname is a valid host type.  False if not.</returns>
        protected bool IsValidServerType(params ReplayManagerAPI.ReplayManagerServiceHostType[] validHostTypes)
        {
            return IsValidServerType(this.rmHost, validHostTypes);
        }

        /// <summary>
        /// Determines whether the client is connected to a particular server type.
        /// </summary>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="validHostTypes">A list of valid server host types.</param>
        /// <returns>
        ///   <c>true</c> if the specified host name is valid server type; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsValidServerType(string hostName, params ReplayManagerAPI.ReplayManagerServiceHostType[] validHostTypes)
        {
            // The host type is looked up on every call.
            var type = ReplayManagerAPI.ReplayManagerService.GetHostTypeLookup(hostName);
            // Failed type, pass through and let individual commands fail instead.
            if (type == ReplayManagerAPI.ReplayManagerServiceHostType.Unknown)
            {
                // A failed lookup returns true so that the command itself reports the real
                // connectivity error.
                return true;
            }

            // No valid host types, means all are valid.
            // Or Type is contained.
            if (validHostTypes == null
                || validHostTypes.Length == 0
                || validHostTypes.Contains(type))
            {
                // A null or empty list of types allows every host type; with params, calling
                // with no arguments passes an empty array.
                return true;
            }
            return false;
        }
    }
}

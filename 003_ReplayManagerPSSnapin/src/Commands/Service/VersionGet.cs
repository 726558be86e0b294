/*
 * Implements Get-RMVersion. It fetches the version record from the connected host and writes
 * either the Replay Manager version or, with -GetWindowsVersion, the host's Windows version.
 */
using System;
using System.Management.Automation;
using ReplayManagerAPI.Server;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Service
{
    [Cmdlet( "Get", "RMVersion")]
    class VersionGet : CommandBase
    {
        [Parameter( HelpMessage = "Gets the version of Windows instead of the version of Replay Manager.")]
        public SwitchParameter GetWindowsVersion { get; set; }

        protected override void ProcessRecordInternal()
        {
            RMVersion version = RMVersion.Get( rmHost );
            // A null result means the query failed, and the API's static ErrorMessage becomes the
            // error text.
            if ( version == null )
            {
                WriteErrorMessage( "VersionResultError", ErrorCategory.InvalidResult, null, ReplayManagerAPI.ReplayManagerObject.ErrorMessage );
                return;
            }

            if ( GetWindowsVersion )
                WriteObject( version.HostVersion );
            else
                WriteObject( version.Version );
        }
    }
}

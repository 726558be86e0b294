/*
 * Implements Set-RMVerificationSettings. It reads the current verification settings, overlays only
 * the values the user supplied, checks the LUN range and port, and writes the result with
 * ModifyObject. It can also assign a verification server for a system, and it finally re-reads the
 * settings to write what the server now holds. Each parameter setter stores its value and raises a
 * matching flag, so settings that were not supplied keep their current values. Calls to the
 * service use CommandBase's rmHost field, written as this.rmHost because a local variable named
 * rmHost holds the verification host.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using ReplayManagerAPI.Server;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Service
{
    [Cmdlet( "Set", "RMVerificationSettings" )]
    class VerificationSettingsSet : CommandBase
    {
        /// <summary>
        /// Values from the parameters, used only when the matching flag below is set.
        /// </summary>
        private String host;
        private int lowerLun;
        private int upperLun;
        private int port;
        private String serverName;
        private UInt32 serverIndex;
        private UInt32 systemIndex;

        /// <summary>
        /// Each setter raises one of these flags. The flag, not the value, decides whether a
        /// setting changes, so 0 or an empty string can still be applied.
        /// </summary>
        private bool setHost;
        private bool setLowerLun;
        private bool setUpperLun;
        private bool setPort;
        private bool setServerName;
        private bool setServerIndex;
        private bool setSystemSN;

        [Parameter( HelpMessage = "Sets the verification server host name or IP address." )]
        public String VerificationHost
        {
            set 
            {
                host = value;
                setHost = true;
            }
        }

        [Parameter( HelpMessage = "Sets the lowest LUN value to be used for mapping snapshot volumes." )]
        public int LowerLunLimit
        {
            set 
            {
                lowerLun = value;
                setLowerLun = true;
            }
        }

        [Parameter( HelpMessage = "Sets the highest LUN value to be used for mapping snapshot volumes." )]
        public int UpperLunLimit
        {
            set
            {
                upperLun = value;
                setUpperLun = true;
            }
        }

        [Parameter( HelpMessage = "Sets the verification server IP port." )]
        [ValidateRange( 1024, 32767 )]
        public int Port
        {
            set
            {
                port = value;
                setPort = true;
            }
        }

        /// <summary>
        /// SystemSN, ServerIndex and ServerName feed SetVerificationServer. That call runs only
        /// when SystemSN and at least one of the other two were supplied.
        /// </summary>
        [Parameter( HelpMessage = "The system serial number to update.", ParameterSetName = "VerifyServer" )]
        public UInt32 SystemSN
        {
            set
            {
                systemIndex = value;
                setSystemSN = true;
            }
        }

        [Parameter( HelpMessage = "The server definition name for the verification server.", ParameterSetName = "VerifyServer" )]
        public UInt32 ServerIndex
        {
            set
            {
                serverIndex = value;
                setServerIndex = true;
            }
        }

        [Parameter( HelpMessage = "The server definition index for the verification server.", ParameterSetName = "VerifyServer" )]
        public String ServerName
        {
            set
            {
                serverName = value;
                setServerName = true;
            }
        }

        [Parameter( HelpMessage = "The server definition for the verification server.", ParameterSetName = "VerifyServer" )]
        public ServerDefinition RMServerDefinition
        {
            // Routes through the ServerName and ServerIndex setters so their flags are raised,
            // just as if both had been passed directly.
            set
            {
                ServerName = value.Name;
                ServerIndex = value.Index;
            }
        }

        protected override void ProcessRecordInternal()
        {
            // As in Get-RMVerificationSettings, these settings apply to a server install (the Windows
            // host type); any other host gets an error and a false result.
            if ( !IsValidServerType( ReplayManagerAPI.ReplayManagerServiceHostType.Windows ) )
            {
                WriteErrorMessage( "InvalidOperation", ErrorCategory.InvalidOperation, null, "Verification service settings is not supported on VMware." );
                WriteObject( false );
                return;
            }

            RMVerificationSettings settings = RMVerificationSettings.Get( this.rmHost );
            if ( settings == null )
            {
                WriteErrorMessage( "SettingsResultError", ErrorCategory.InvalidResult, null, "Error getting verification service settings. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage );
                return;
            }

            // Starts from the stored values so the update sends a complete set of fields, with
            // only the supplied ones changed.
            int high = settings.HighMapLun;
            int low = settings.LowMapLun;
            int rmPort = settings.Port;
            string rmHost = settings.VerificationHost;
            IList<RMVerificationServerMappings> map = settings.VerifyServerMappings;

            if ( setHost )
                rmHost = host;
            if ( setLowerLun )
                low = lowerLun;
            if ( setUpperLun )
                high = upperLun;

            // The range check uses the merged values, so a single supplied limit is compared with
            // the other limit's stored value. With a stored upper limit of 40, -LowerLunLimit 50
            // is rejected. Equal limits pass.
            if ( setLowerLun || setUpperLun )
                if ( low > high )
                {
                    WriteErrorMessage( "SetLunRangeFailure", ErrorCategory.InvalidResult, (object)upperLun, "Error setting LUN range. Lower LUN limit must be less than upper LUN limit." );
                    return;
                }

            if ( setPort )
            {
                // ValidateRange already restricts Port at binding, and the same bounds are checked
                // again here before the value is used.
                if ( port < 1024 || port > 32767 )
                {
                    WriteErrorMessage( "InvalidSettingsError", ErrorCategory.InvalidArgument, null, "Verification server port must be greater than 1024 and less than {0}.", (short)32767 );
                    return;
                }
                rmPort = port;
            }

            settings.ClearCache();

            settings.HighMapLun = high;
            settings.LowMapLun = low;
            settings.Port = rmPort;
            settings.VerificationHost = rmHost;

            // A failed update writes an error but does not stop the method, so the server
            // assignment and the re-read below still run.
            if ( !settings.ModifyObject( this.rmHost ) )
                WriteErrorMessage( "SettingsResultError", ErrorCategory.InvalidResult, null, "Error updating verification server settings. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage );

            if ( setSystemSN )
                if ( setServerIndex || setServerName )
                    if ( settings.SetVerificationServer( this.rmHost, systemIndex, serverIndex, serverName ) == null )
                        WriteErrorMessage( "SettingsResultError", ErrorCategory.InvalidResult, null, "Error updating verification server settings. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage );

            // Re-reading returns what the server stored, so the output shows the final state
            // rather than the requested values.
            settings = RMVerificationSettings.Get( this.rmHost );
            if ( settings == null )
            {
                WriteErrorMessage( "SettingsResultError", ErrorCategory.InvalidResult, null, "Error getting verification service settings. {0}", ReplayManagerAPI.ReplayManagerObject.ErrorMessage );
                return;
            }

            high = settings.HighMapLun;
            low = settings.LowMapLun;
            rmPort = settings.Port;
            rmHost = settings.VerificationHost;
            map = settings.VerifyServerMappings;

            // The LUN limits and the port are cast to uint for the output object.
            WriteObject( new VerificationSettings( (uint)low, (uint)high, (uint)rmPort, rmHost, map ) );
        }
    }
}

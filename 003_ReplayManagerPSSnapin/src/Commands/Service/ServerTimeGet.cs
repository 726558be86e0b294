/*
 * Get-RMServerTime reads the service host's time information and wraps it in a ServerTimeInfo
 * object. A null result is reported as not implemented on that server, and nothing is written.
 */
using System.Management.Automation;
using ReplayManagerAPI;
using ReplayManagerAPI.Server;
using ReplayManagerPSSnapin.Objects;

namespace ReplayManagerPSSnapin.Commands.Service
{
    [Cmdlet("Get", "RMServerTime")]
    internal class ServerTimeGet : CommandBase
    {
        protected override void ProcessRecordInternal()
        {
            RMServerTimeInfo rmTime = RMServerTimeInfo.Get(rmHost);
            if (rmTime == null)
            {
                WriteErrorMessage("GetError", ErrorCategory.NotImplemented, null, "Server Time is not implemented on this server.", ReplayManagerObject.ErrorMessage);
                return;
            }
            WriteObject(new ServerTimeInfo(rmTime));
        }
    }
}

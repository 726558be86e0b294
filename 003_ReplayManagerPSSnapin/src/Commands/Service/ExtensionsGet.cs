using ReplayManagerAPI.Extension;
using System.Management.Automation;
using ReplayManagerAPI.Server;

namespace ReplayManagerPSSnapin.Commands.Service
{
    /// <summary>
    /// Gets a list of registered extensions.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "RMExtension")]
    internal class ExtensionsGet : CommandBase
    {
        /// <summary>
        /// Processes a single record.
        /// </summary>
        protected override void ProcessRecordInternal()
        {
            // The list is unrolled so each extension goes down the pipeline separately.
            var extensions = RMExtension.GetBulk(rmHost);
            // Outputs a list of objects.
            this.WriteObject(extensions, true);
            return;
        }
    }
}

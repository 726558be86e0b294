/*
 * Runs the snap-in's cmdlets through Use-RMSnapin.ps1 in a fresh PowerShell instance and checks
 * cmdlet registration, failed connections and parameter validation. Run invokes the script,
 * requires the error stream to stay empty, and splits the unwrapped output into error records and
 * other objects, so each test can check both lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Xunit;

namespace ReplayManagerPSSnapin.Tests
{
    /// <summary>
    /// Runs the cmdlets the way a user does: Use-RMSnapin.ps1 creates the snap-in and registers its
    /// entries in a runspace, then runs the script there. These tests need no Replay Manager service:
    /// the cmdlets aim at a host name that does not resolve (a running service listens on every
    /// local address).
    /// </summary>
    public class SnapInTests
    {
        /// <summary>
        /// The .invalid top-level domain is reserved and never resolves, so every call to this host
        /// fails at connection time.
        /// </summary>
        const string NoServer = "rm-no-server.invalid";

        /// <summary> Runs the script through Use-RMSnapin.ps1, which hands its errors out with its output. </summary>
        static List<object> Run(string script, out List<ErrorRecord> errors)
        {
            using (PowerShell shell = PowerShell.Create())
            {
                shell.AddCommand(Path.Combine(AppContext.BaseDirectory, "Use-RMSnapin.ps1")).AddParameter("Script", script);
                // BaseObject unwraps each PSObject, so later OfType filters see the real
                // CmdletInfo, Version, string and ErrorRecord objects.
                List<object> all = shell.Invoke().Select(o => o?.BaseObject).ToList();
                // Errors must come back as output objects, so anything written to the error stream
                // fails the test before any split.
                Assert.Empty(shell.Streams.Error);
                errors = all.OfType<ErrorRecord>().ToList();
                return all.Where(o => !(o is ErrorRecord)).ToList();
            }
        }

        [Fact]
        public void SnapInRegistersEachCmdletUnderTheNameItsClassDeclares()
        {
            List<ErrorRecord> errors;
            List<object> output = Run("Get-Command -CommandType Cmdlet -Name *-RM*; Get-RMCommandSetVersion", out errors);

            Assert.Empty(errors);
            List<CmdletInfo> cmdlets = output.OfType<CmdletInfo>().ToList();
            // The count is fixed at 49, so adding or removing a cmdlet means updating this number.
            Assert.Equal(49, cmdlets.Count);
            foreach (CmdletInfo cmdlet in cmdlets)
            {
                var attribute = (CmdletAttribute)Attribute.GetCustomAttribute(cmdlet.ImplementingType, typeof(CmdletAttribute));
                // A cmdlet registered under any name other than its attribute's Verb-Noun fails
                // here.
                Assert.Equal(cmdlet.Name, attribute.VerbName + "-" + attribute.NounName);
            }
            Assert.Contains(cmdlets, c => c.Name == "Remove-RMSystemSettings");
            Assert.Contains(cmdlets, c => c.Name == "Submit-RMBackupSet");
            // Single requires exactly one Version in the output, and it must match the version of
            // the assembly that implements the cmdlets.
            Assert.Equal(cmdlets[0].ImplementingType.Assembly.GetName().Version, output.OfType<Version>().Single());
        }

        [Fact]
        public void ConnectWithoutAServerFailsAndSetsNoDefault()
        {
            List<ErrorRecord> errors;
            List<object> output = Run(
                "Connect-RMServer -Computer " + NoServer + " -UserName u -Password (ConvertTo-SecureString p -AsPlainText -Force) -SetAsDefault; " +
                "Get-RMBackupSet -Computer " + NoServer + " -ExtensionType Volumes; " +
                "Connect-RMServer -GetDefaultServerName", out errors);

            // Both calls fail. The only output is the machine name from -GetDefaultServerName,
            // which the test takes to mean the failed -SetAsDefault set no default.
            Assert.Equal(2, errors.Count);
            Assert.All(errors, e => Assert.IsAssignableFrom<System.ServiceModel.CommunicationException>(e.Exception));
            // The suffix of each error id ties it to the cmdlet that raised it, in script order.
            Assert.EndsWith("ServerConnect", errors[0].FullyQualifiedErrorId);
            Assert.EndsWith("BackupSetGet", errors[1].FullyQualifiedErrorId);
            Assert.Equal(new object[] { Environment.MachineName }, output);
        }

        [Fact]
        public void QueuedItemRefusesAnUnknownQueueNameBeforeAnyCall()
        {
            List<ErrorRecord> errors;
            List<object> output = Run("Get-RMQueuedItem -Computer " + NoServer + " -ParentQueueName Bogus", out errors);

            // Binding to the enum fails before the cmdlet runs, so there is no output and only a
            // ParameterBindingException.
            Assert.Empty(output);
            ErrorRecord error = Assert.Single(errors);
            Assert.IsAssignableFrom<ParameterBindingException>(error.Exception);
            Assert.Contains("Possible names are Undefined, None, Tasks, BackupJobs, Other", error.Exception.Message);
        }
    }
}

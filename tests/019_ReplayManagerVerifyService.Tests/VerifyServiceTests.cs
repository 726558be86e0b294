/*
 * Tests the verification service as a separate mono-service process. StartedVerifyService finds
 * out/ReplayManagerVerifyService.exe by walking up from the test folder and waits while another
 * run still holds the verification port. It then starts the service in a temporary work folder and
 * polls VerificationPing until the service answers. Call makes a fresh remoting client for each
 * call, and Dispose sends SIGTERM and kills the process if it has not exited after 20 s.
 * VerifyServiceTests use the process for ping, the version check and three database checks.
 * BothServices starts the main service first and then the verification service, and
 * MainServiceVerificationSettingsTests use both to set and read the verification host, port and
 * array mappings through the API.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI.Server;
using ReplayManagerCommon.Common;
using ReplayManagerLib.Communication;
using ReplayManagerVerifyLib;
using ReplayManagerVerifyLib.ComponentInfo;
using Xunit;

namespace ReplayManagerVerifyService.Tests
{
    /// <summary>
    /// Starts out/ReplayManagerVerifyService.exe by README's command (mono-service) and stops it
    /// with SIGTERM when the tests are done.
    /// </summary>
    public sealed class StartedVerifyService : IDisposable
    {
        /// <summary>The VerifySvr port both sides read from the settings (29176 by default).</summary>
        public static readonly int Port = XmlConfig.GetVerifyServerPort(29176);
        private readonly Process process;
        public readonly string WorkDir;
        public readonly string OutDir;

        public StartedVerifyService()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up one parent folder at a time. At the root GetDirectoryName returns null,
            // which ends the loop and fails the assertion below.
            while (dir != null && !File.Exists(Path.Combine(dir, "out", "ReplayManagerVerifyService.exe")))
                dir = Path.GetDirectoryName(dir);
            Assert.NotNull(dir);
            OutDir = Path.Combine(dir, "out");

            // Another run's verification service (020's tests start one too) still holds the port.
            for (int i = 0; i < 240 && PortAnswers(); i++)
                Thread.Sleep(500);

            WorkDir = Path.Combine(Path.GetTempPath(), "rm-verify-" + Path.GetRandomFileName());
            Directory.CreateDirectory(WorkDir);

            // --no-daemon keeps the service in the foreground so this Process is the service
            // itself; the lock file sits in this run's work folder.
            var psi = new ProcessStartInfo("mono-service",
                "--no-daemon -l:" + Path.Combine(WorkDir, "verify.lock") + " " + Path.Combine(dir, "out", "ReplayManagerVerifyService.exe"))
            {
                UseShellExecute = false,
                WorkingDirectory = WorkDir,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // MONO_IOMAP=all lets Mono resolve the Windows-style paths the service uses.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            process = Process.Start(psi);
            // Both streams are read and discarded, so full pipe buffers cannot block the service.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            // Connection errors are expected while the service starts. They are retried every 500
            // ms and only rethrown once the process has exited or 60 s have passed.
            DateTime until = DateTime.Now.AddSeconds(60);
            while (true)
            {
                try
                {
                    if (Call(svc => svc.VerificationPing()))
                        break;
                }
                catch (Exception)
                {
                    if (process.HasExited || DateTime.Now > until)
                        throw;
                }
                Thread.Sleep(500);
            }
        }

        private static bool PortAnswers()
        {
            try
            {
                // A successful connect means something is listening; a refused connection raises
                // SocketException and gives false.
                using (new System.Net.Sockets.TcpClient("127.0.0.1", Port))
                    return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }

        /// <summary>The client side as 020 DbVerification sets it up.</summary>
        public T Call<T>(Func<VerificationService, T> call)
        {
            using (var remoting = new RemotingConfig())
            {
                remoting.RemotingType = typeof(VerificationService);
                remoting.RemotingPort = Port;
                remoting.RemotingDestination = "127.0.0.1";
                remoting.RemotingServiceName = "VerificationService";
                // The same channel settings as the 020 client, so the tests speak to the service
                // exactly as it does.
                remoting.RemotingChannelName = "Galnoren VSS Verifier HTTP Channel";
                remoting.RemotingApplicationName = "ReplayManagerVerifier";
                Assert.True(remoting.SetupClientSide(), remoting.RemotingLastError);
                return call((VerificationService)remoting.GetActivator());
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                // SIGTERM lets mono-service stop the service in order; Kill is the fallback after
                // 20 s.
                Process.Start("kill", "-TERM " + process.Id).WaitForExit();
                if (!process.WaitForExit(20000))
                    process.Kill();
            }
            // An IOException while removing the work folder is ignored, so cleanup never fails the
            // run.
            try { Directory.Delete(WorkDir, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("verify")]
    public class VerifyCollection : ICollectionFixture<StartedVerifyService> { }

    [Collection("verify")]
    public class VerifyServiceTests
    {
        private readonly StartedVerifyService service;

        public VerifyServiceTests(StartedVerifyService service)
        {
            this.service = service;
        }

        [Fact]
        public void StartedServiceAnswersPingAndVersionCheck()
        {
            Assert.True(service.Call(svc => svc.VerificationPing()));

            string own = typeof(VerificationService).Assembly.GetName().Version.ToString();
            string serverVersion = null;
            // The out argument is set inside the lambda and read after Call returns.
            Assert.True(service.Call(svc => svc.VersionCheck(own, out serverVersion)));
            Assert.Equal(own, serverVersion);
        }

        [Fact]
        public void RequestWithoutComponentReachesTheServiceCheckAndFails()
        {
            // Without the service's registered check the endpoint would answer UnableToVerify.
            Assert.Equal(VerificationStatus.Failed, service.Call(svc => svc.SubmitVerificationCheck(null)));
        }

        /// <summary>
        /// A check of a database and its logs on E:\ (disk 1 of WindowsStorageStandIn.xml, partition 1):
        /// the service finds the disk by its LUN serial through VDS, mounts its volume under its own
        /// folder, runs the ESE check on the mounted files and removes the mount again.
        /// </summary>
        private VerificationStatus CheckDatabaseOnE(string database)
        {
            // The LUN serial the service looks up through VDS for the disk behind E:.
            const string serial = "000064d1-0000001a";
            // The files go where the test expects the service to find E:\rm-019-check, under its
            // output folder.
            string folder = Path.Combine(service.OutDir, "E:", "rm-019-check");
            Directory.CreateDirectory(Path.Combine(folder, "Logs"));
            File.WriteAllText(Path.Combine(folder, "Mail.edb"), database);
            File.WriteAllText(Path.Combine(folder, "Logs", "E05.log"), "log generation 1");
            try
            {
                // The database and the logs share E: and therefore the same serial.
                var dbs = new List<ExchangeDbInfo> { new ExchangeDbInfo(@"E:\rm-019-check\Mail.edb", null, @"E:\", serial) { Extent = 1 } };
                var logs = new ExchangeLogInfo(@"E:\rm-019-check\Logs", "E05", @"E:\", serial) { Extent = 1 };
                var component = new VerificationComponentInfo(dbs, logs, 0) { ComponentName = "rm-019 check" };

                VerificationStatus status = service.Call(svc => svc.SubmitVerificationCheck(component));

                // Checked after the call returns: the mount folder under mounts/<serial> must
                // already be gone.
                Assert.False(Directory.Exists(Path.Combine(service.OutDir, "mounts", serial)), "the mount was not removed");
                return status;
            }
            finally
            {
                // The test files are removed even when the check or an assertion fails.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CheckOfADatabaseOnAnArrivedLunMountsItAndAnswersSuccess()
        {
            // A non-empty database file must pass the check.
            Assert.Equal(VerificationStatus.Success, CheckDatabaseOnE("database pages"));
        }

        [Fact]
        public void CheckOfAnEmptyDatabaseAnswersFailed()
        {
            // An empty database file must fail the check.
            Assert.Equal(VerificationStatus.Failed, CheckDatabaseOnE(""));
        }

        /// <summary>
        /// A snapshot whose LUN never arrives: the service rescans for it 21 times (the code's fixed
        /// waits, about 13 minutes) and gives up.
        /// </summary>
        [Fact]
        public void CheckOfVolumesThatNeverAppearAnswersUnableToVerify()
        {
            // A serial the service is expected never to find, so every rescan comes up empty.
            const string serial = "000064d1-0000ffff";
            var dbs = new List<ExchangeDbInfo> { new ExchangeDbInfo(@"G:\Mail.edb", null, @"G:\", serial) { Extent = 1 } };
            var logs = new ExchangeLogInfo(@"G:\Logs", "E05", @"G:\", serial) { Extent = 1 };
            var component = new VerificationComponentInfo(dbs, logs, 0) { ComponentName = "rm-019 missing" };
            Assert.Equal(VerificationStatus.UnableToVerify, service.Call(svc => svc.SubmitVerificationCheck(component)));
        }
    }

    /// <summary>
    /// The main service (its turn taken first, so the verification port is not held while
    /// waiting) and then the verification service.
    /// </summary>
    public sealed class BothServices : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the main service is fully started
        /// before the verification service.
        /// </summary>
        public readonly RunningService Service = new RunningService();
        public readonly StartedVerifyService Verify;

        public BothServices()
        {
            try
            {
                // If this throws, the fixture is never built and Dispose is never called, so the
                // main service is disposed here before rethrowing.
                Verify = new StartedVerifyService();
            }
            catch
            {
                Service.Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            // Stopped in reverse order of starting.
            Verify.Dispose();
            Service.Dispose();
        }
    }

    [CollectionDefinition("main service")]
    public class MainServiceCollection : ICollectionFixture<BothServices> { }

    /// <summary>
    /// The main service's verification settings through the 011 API, with the verification
    /// service started as README says.
    /// </summary>
    [Collection("main service")]
    public class MainServiceVerificationSettingsTests
    {
        const string Host = RunningService.Host;

        public MainServiceVerificationSettingsTests(BothServices services)
        {
            ReplayManagerAPI.ReplayManagerService.Authenticate(Host, services.Service.UserName, services.Service.Password);
        }

        [Fact]
        public void TestVerifyServerReachesTheStartedServiceAndNotAClosedPort()
        {
            string error;
            // The started service's port must pass the check made from the main service.
            Assert.True(RMVerificationSettings.CheckServerAndPort(Host, "127.0.0.1", StartedVerifyService.Port, out error), error);

            // The listener finds a free port and releases it at once, so nothing listens there.
            // The check must fail with an error naming that port.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int closedPort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Assert.False(RMVerificationSettings.CheckServerAndPort(Host, "127.0.0.1", closedPort, out error));
            Assert.Contains(closedPort.ToString(), error);
        }

        [Fact]
        public void SetPointsTheServiceAtTheStartedServiceAndGetReadsItBack()
        {
            RMVerificationSettings settings = RMVerificationSettings.Get(Host);
            Assert.True(settings != null, ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
            // Only the host is saved for the restore; the port stays as set.
            string oldHost = settings.VerificationHost;
            try
            {
                settings.VerificationHost = "127.0.0.1";
                settings.Port = StartedVerifyService.Port;
                Assert.True(settings.ModifyObject(Host), ReplayManagerAPI.ReplayManagerObject.ErrorMessage);

                RMVerificationSettings read = RMVerificationSettings.Get(Host);
                Assert.Equal("127.0.0.1", read.VerificationHost);
                Assert.Equal(StartedVerifyService.Port, read.Port);
                string error;
                Assert.True(RMVerificationSettings.CheckServerAndPort(Host, read.VerificationHost, read.Port, out error), error);
            }
            finally
            {
                // The port stays: it is the one the verification service listens on.
                settings.VerificationHost = oldHost;
                settings.ModifyObject(Host);
            }
        }

        [Fact]
        public void SetVerifyServerMapsAnArraySystemAndGetReadsItBack()
        {
            // The array stand-in in this process, on a loopback address of its own.
            string arrayHost = Environment.GetEnvironmentVariable("RMS_VERIFY_ARRAY_STANDIN_ADDRESS") ?? "127.0.0.19";
            const uint systemSN = 64319;
            var array = new StorageArrayStandIn.ArrayState("Admin", "mmm", systemSN);
            using (var server = new StorageArrayStandIn.ArrayServer(array, StorageArrayStandIn.Certificate.MakeSelfSigned(arrayHost), arrayHost, 443))
            {
                server.Start();
                // A leftover entry for this serial is deleted first, so Create adds a fresh entry
                // with this run's address.
                RMStorageCenter leftover = RMStorageCenter.Get(Host, systemSN);
                if (leftover != null)
                    leftover.Delete(Host);
                RMStorageCenter added = RMStorageCenter.Create(Host, arrayHost, "Admin", "mmm", "rm-verify array");
                Assert.True(added != null, ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
                try
                {
                    RMVerificationSettings settings = RMVerificationSettings.Get(Host);
                    Assert.True(settings != null, ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
                    RMVerificationServerMappings mapping = settings.SetVerificationServer(Host, systemSN, 3, "verify-host");
                    Assert.True(mapping != null, ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
                    Assert.Equal(3u, mapping.VerifyServerIndex);

                    IList<RMVerificationServerMappings> mappings = RMVerificationSettings.Get(Host).VerifyServerMappings;
                    // One mapping per known array, so the counts must match.
                    Assert.Equal(RMStorageCenter.GetBulk(Host).Count, mappings.Count);
                    RMVerificationServerMappings read = mappings.Single(m => m.SystemSN == systemSN);
                    Assert.Equal(3u, read.VerifyServerIndex);
                    Assert.Equal("verify-host", read.VerifyServerName);
                    Assert.Equal(arrayHost, read.Host);
                }
                finally
                {
                    // The array entry is deleted even after a failed assertion.
                    Assert.True(added.Delete(Host), ReplayManagerAPI.ReplayManagerObject.ErrorMessage);
                }
            }
        }
    }
}

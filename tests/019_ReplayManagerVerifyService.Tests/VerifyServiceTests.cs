using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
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

        public StartedVerifyService()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "out", "ReplayManagerVerifyService.exe")))
                dir = Path.GetDirectoryName(dir);
            Assert.NotNull(dir);

            WorkDir = Path.Combine(Path.GetTempPath(), "rm-verify-" + Path.GetRandomFileName());
            Directory.CreateDirectory(WorkDir);

            var psi = new ProcessStartInfo("mono-service",
                "--no-daemon -l:" + Path.Combine(WorkDir, "verify.lock") + " " + Path.Combine(dir, "out", "ReplayManagerVerifyService.exe"))
            {
                UseShellExecute = false,
                WorkingDirectory = WorkDir,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            process = Process.Start(psi);
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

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

        /// <summary>The client side as 020 DbVerification sets it up.</summary>
        public T Call<T>(Func<VerificationService, T> call)
        {
            using (var remoting = new RemotingConfig())
            {
                remoting.RemotingType = typeof(VerificationService);
                remoting.RemotingPort = Port;
                remoting.RemotingDestination = "127.0.0.1";
                remoting.RemotingServiceName = "VerificationService";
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
                Process.Start("kill", "-TERM " + process.Id).WaitForExit();
                if (!process.WaitForExit(20000))
                    process.Kill();
            }
            try { Directory.Delete(WorkDir, true); } catch (IOException) { }
        }
    }

    public class VerifyServiceTests : IClassFixture<StartedVerifyService>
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
            Assert.True(service.Call(svc => svc.VersionCheck(own, out serverVersion)));
            Assert.Equal(own, serverVersion);
        }

        [Fact]
        public void RequestWithoutComponentReachesTheServiceCheckAndFails()
        {
            // Without the service's registered check the endpoint would answer UnableToVerify.
            Assert.Equal(VerificationStatus.Failed, service.Call(svc => svc.SubmitVerificationCheck(null)));
        }

        [Fact(Skip = "Needs the VDS stand-in (issue 10): without VDS the disk utility cannot start and the check answers Failed.")]
        public void SnapshotWhoseVolumesNeverAppearComesBackAsNotFound()
        {
            var dbs = new List<ExchangeDbInfo> { new ExchangeDbInfo(@"D:\DB\MAIL.EDB", null, @"D:\", "NEVER-ARRIVES-1") };
            var logs = new ExchangeLogInfo(@"E:\LOGS", "E00", @"E:\", "NEVER-ARRIVES-2");
            var component = new VerificationComponentInfo(dbs, logs, 0) { ComponentName = "First Storage Group" };

            Assert.Equal(VerificationStatus.UnableToVerify, service.Call(svc => svc.SubmitVerificationCheck(component)));
        }
    }
}

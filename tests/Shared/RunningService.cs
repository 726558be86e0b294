using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace ReplayManager.Tests.Shared
{
    /// <summary>
    /// The Replay Manager service (out/ReplayManagerService.exe) running under mono-service on this
    /// machine for one test run, with its certificates made (017_ReplayManagerService/make-certs.sh)
    /// and a local account to log in with (needs root: useradd, chpasswd, the data dir). Test
    /// projects link this file (Compile Include="..\Shared\RunningService.cs"), reference 011 and,
    /// with ReferenceOutputAssembly="false", 017 and the plug-ins they need, and use it as a
    /// collection fixture. Test runs that use it take turns (a file lock in /tmp), since they share
    /// the port and the data dir. Dispose stops the service with SIGTERM and removes the account.
    /// </summary>
    public sealed class RunningService : IDisposable
    {
        public const string Host = "127.0.0.1";
        public readonly string UserName = "rmtest";
        public readonly string Password = "Rm-" + Guid.NewGuid().ToString("N").Substring(0, 12);
        public readonly string OutDir;
        public readonly string RepoDir;
        /// <summary> The service's log file (the log path C:\Work\Temp under the working dir). </summary>
        public readonly string LogFile;

        /// <summary> This machine's disks as installed (the Windows storage stand-in's data file in the sources). </summary>
        public static string InstalledDisks
        {
            get { return Path.Combine(FindRepo(), "stubs", "WindowsStorageStandIn", "WindowsStorageStandIn.xml"); }
        }

        private readonly FileStream turn;
        private readonly Process service;
        private readonly string lockFile;

        [DllImport("libc", SetLastError = true)]
        private static extern int flock(int fd, int operation);
        private const int LOCK_EX = 2;

        public RunningService()
        {
            RepoDir = FindRepo();
            OutDir = Path.Combine(RepoDir, "out");
            LogFile = Path.Combine(OutDir, "C:", "Work", "Temp", "ReplayManagerService.log");

            turn = new FileStream("/tmp/ReplayManagerService.tests.lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            flock(turn.SafeFileHandle.DangerousGetHandle().ToInt32(), LOCK_EX);

            Run("bash", Path.Combine(RepoDir, "017_ReplayManagerService", "make-certs.sh") + " " + OutDir);
            // SQL Server and Exchange on this machine before the service starts, as README's start has them.
            foreach (string setup in new[] { "SqlServerStandIn.exe", "ExchangeServerSetup.exe" })
                if (Run("bash", "-c \"cd '" + OutDir + "' && mono " + setup + " > /dev/null\"") != 0)
                    throw new InvalidOperationException(setup + " failed.");
            Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
            Run("userdel", UserName); // left by a run that did not end
            Run("useradd", "-M " + UserName);
            Run("bash", "-c \"echo " + UserName + ":" + Password + " | chpasswd\"");

            lockFile = "/tmp/rms-tests-" + Process.GetCurrentProcess().Id + ".lock";
            File.Delete(lockFile);
            WaitForFreePort();
            var start = new ProcessStartInfo("bash", "-c \"exec mono-service --no-daemon -l:" + lockFile + " ReplayManagerService.exe > /tmp/rms-tests.out 2>&1\"")
            {
                WorkingDirectory = OutDir,
                UseShellExecute = false,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            service = Process.Start(start);

            DateTime until = DateTime.Now.AddSeconds(90);
            while (true)
            {
                try
                {
                    if (ReplayManagerAPI.ReplayManagerService.Ping(Host))
                        break;
                }
                catch (Exception e)
                {
                    if (service.HasExited || DateTime.Now > until)
                    {
                        Dispose();
                        throw new InvalidOperationException("The service did not answer: " + e.Message);
                    }
                }
                Thread.Sleep(500);
            }
        }

        /// <summary> Runs out/ReplayManagerService.exe with arguments (e.g. -c Volumes) to its end. </summary>
        public int RunProgram(string arguments)
        {
            var start = new ProcessStartInfo("mono", "ReplayManagerService.exe " + arguments) { WorkingDirectory = OutDir, UseShellExecute = false };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process program = Process.Start(start))
            {
                if (!program.WaitForExit(120000))
                {
                    program.Kill();
                    throw new TimeoutException("ReplayManagerService.exe " + arguments);
                }
                return program.ExitCode;
            }
        }

        /// <summary> Stops the service as README does (SIGTERM); a service still running 30 s later is killed and fails the run. </summary>
        public void Dispose()
        {
            bool hung = false;
            if (service != null && !service.HasExited)
            {
                Run("kill", "-TERM " + service.Id);
                if (hung = !service.WaitForExit(30000))
                {
                    Run("kill", "-QUIT " + service.Id); // Mono writes its threads to the output
                    Thread.Sleep(1000);
                    service.Kill();
                }
            }
            Run("userdel", UserName);
            turn.Dispose();
            if (hung)
                throw new TimeoutException("The service did not end within 30 s of SIGTERM (its threads are in /tmp/rms-tests.out).");
        }

        /// <summary> Waits (up to 2 minutes) until no other service holds the port. </summary>
        private static void WaitForFreePort()
        {
            for (int i = 0; i < 240; i++)
            {
                try
                {
                    using (var client = new System.Net.Sockets.TcpClient())
                        client.Connect(Host, ReplayManagerAPI.ReplayManagerService.SERVICE_PORT);
                }
                catch (System.Net.Sockets.SocketException)
                {
                    return;
                }
                Thread.Sleep(500);
            }
            throw new InvalidOperationException("Another program holds port 27444.");
        }

        private static int Run(string file, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private static string FindRepo()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "out", "ReplayManagerService.exe")))
                    return dir.FullName;
            }
            throw new FileNotFoundException("out/ReplayManagerService.exe not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace ReplayManagerService.Tests
{
    /// <summary>
    /// 017_ReplayManagerService/make-certs.sh as README runs it: the folder named relative to the working folder.
    /// </summary>
    public class MakeCertsTests
    {
        [Fact]
        public void RelativeFolder_GetsTheCertificates()
        {
            string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));
            string dir = Path.Combine(Path.GetTempPath(), "rm-017-certs-" + Guid.NewGuid().ToString("N"));
            // The run makes a new root of this host's name in the trust folder: the one there is put back.
            string trust = Directory.CreateDirectory("/usr/share/.mono/new-certs/Trust").FullName;
            var saved = Directory.GetFiles(trust).ToDictionary(f => f, File.ReadAllBytes);
            Directory.CreateDirectory(dir);
            try
            {
                var start = new ProcessStartInfo("bash", Path.Combine(repo, "017_ReplayManagerService", "make-certs.sh") + " certs") { WorkingDirectory = dir, UseShellExecute = false };
                start.EnvironmentVariables["HOME"] = dir; // Mono's HttpListener files of this run
                using (Process script = Process.Start(start))
                {
                    script.WaitForExit();
                    Assert.Equal(0, script.ExitCode);
                }
                Assert.All(new[] { "RootCert.der", "RMService.p12", "RMClient.p12" }, f => Assert.True(File.Exists(Path.Combine(dir, "certs", f)), f));
            }
            finally
            {
                foreach (var file in saved)
                    File.WriteAllBytes(file.Key, file.Value);
                Directory.Delete(dir, true);
            }
        }
    }
}

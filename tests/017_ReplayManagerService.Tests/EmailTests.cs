using System;
using System.IO;
using System.Linq;
using ReplayManager.Tests.Shared;
using ReplayManagerAPI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using SmtpStandIn;
using StorageArrayStandIn;
using Xunit;

namespace ReplayManagerService.Tests
{
    /// <summary>
    /// The service's mail goes to the SMTP stand-in on 127.0.0.1 port 25 (SmtpClient's port; the
    /// settings hold only the server's name). The e-mail settings are put back after each test.
    /// </summary>
    [Collection("service")]
    public class EmailTests
    {
        /// <summary>
        /// Host is the shared service's API address; Volumes names the extension that owns the
        /// backup set created below.
        /// </summary>
        const string Host = RunningService.Host;
        const string Volumes = "Volumes";
        // The array stand-in for the backup, on a loopback address of its own (port 443).
        const string ArrayHost = "127.0.0.41";
        /// <summary>
        /// Used to find and delete this array's storage-center entry both before the backup and in
        /// the cleanup.
        /// </summary>
        const uint ArraySerial = 25809;
        readonly RunningService service;

        public EmailTests(RunningService service)
        {
            this.service = service;
            // xUnit builds a new instance for every test, so every test logs in before its first
            // API call.
            ReplayManagerAPI.ReplayManagerService.Authenticate(Host, service.UserName, service.Password);
        }

        [Fact]
        public void Test_SendsAMailToTheServer()
        {
            using (var smtp = new SmtpServer("127.0.0.1", 25))
            {
                smtp.Start();
                WithEmailSettings(false, () =>
                {
                    Assert.True(RMEmailSettings.TestEmail(Host), ReplayManagerObject.ErrorMessage);

                    // Waits up to 30 s for one message; Single then fails if more than one
                    // arrived.
                    Assert.True(smtp.WaitFor(1, TimeSpan.FromSeconds(30)));
                    ReceivedMail mail = smtp.Messages.Single();
                    Assert.Equal("rm@example.test", mail.From);
                    // The semicolon-separated ToAddress set in WithEmailSettings must arrive as
                    // two recipients, in order.
                    Assert.Equal(new[] { "ops@example.test", "audit@example.test" }, mail.To);
                });
            }
        }

        [Fact]
        public void Backup_WithSuccessNotification_SendsTheReport()
        {
            string repo = service.RepoDir;
            // Overwrites the output folder's storage data file with the repository copy, so the
            // service sees the disks as first installed.
            File.Copy(Path.Combine(repo, "stubs", "WindowsStorageStandIn", "WindowsStorageStandIn.xml"), Path.Combine(service.OutDir, "WindowsStorageStandIn.xml"), true);
            // The array is seeded with the installed disks, so the service can take a replay of
            // E:\ on it.
            using (var server = new ArrayServer(ArrayState.OfDisks("Admin", "mmm", RunningService.InstalledDisks), Certificate.MakeSelfSigned(ArrayHost), ArrayHost, 443))
            using (var smtp = new SmtpServer("127.0.0.1", 25))
            {
                server.Start();
                smtp.Start();
                // An entry for this serial left by an earlier run points elsewhere; this run adds its own.
                RMStorageCenter.Get(Host, ArraySerial)?.Delete(Host);
                Assert.True(RMStorageCenter.Create(Host, ArrayHost, "Admin", "mmm", "SC25809") != null, ReplayManagerObject.ErrorMessage);
                RMBackupSet set = null;
                try
                {
                    WithEmailSettings(true, () =>
                    {
                        // Created inside WithEmailSettings(true, ...), so success notification is
                        // already on when the backup finishes.
                        set = RMBackupSet.Create(Host, Volumes, "rm-017-email", new[] { "E:\\" }, "Full", "NonTransportable", "Sets", 1);
                        Assert.True(set != null, ReplayManagerObject.ErrorMessage);
                        // SubmitBegin's result goes straight to SubmitEnd; a null restore point
                        // means the backup did not succeed.
                        RMRestorePoint restorePoint = RMBackupSet.SubmitEnd(Host, set.SubmitBegin(Host));
                        Assert.True(restorePoint != null, ReplayManagerObject.ErrorMessage);

                        // A longer wait than the test mail, since the report only follows the
                        // backup.
                        Assert.True(smtp.WaitFor(1, TimeSpan.FromSeconds(60)));
                        ReceivedMail mail = smtp.Messages.Single();
                        Assert.Equal(new[] { "ops@example.test", "audit@example.test" }, mail.To);
                        // The report is looked for by its file name in the raw message data.
                        Assert.Contains("SnapshotReport.txt", mail.Data);
                    });
                }
                finally
                {
                    // Runs even after a failed assertion; set is still null if Create failed,
                    // hence the null-conditional call.
                    set?.Delete(Host);
                    RMStorageCenter.Get(Host, ArraySerial)?.Delete(Host);
                }
            }
        }

        /// <summary> Runs the body with the mail settings pointed at the stand-in, then puts them back. </summary>
        private static void WithEmailSettings(bool onSuccess, Action body)
        {
            // Two separate reads: saved keeps the original values while email is changed and sent
            // to the service.
            RMEmailSettings saved = RMEmailSettings.Get(Host);
            RMEmailSettings email = RMEmailSettings.Get(Host);
            email.SMTPServer = "127.0.0.1";
            email.ToAddress = "ops@example.test;audit@example.test";
            email.FromAddress = "rm@example.test";
            email.CustomSubject = "";
            // onSuccess controls whether a successful backup sends mail; the test-mail test passes
            // false.
            email.SuccessEnabled = onSuccess;
            Assert.True(email.ModifyObject(Host), ReplayManagerObject.ErrorMessage);
            try
            {
                body();
            }
            finally
            {
                // Restored in a finally, so a failing body still leaves the service with its
                // earlier mail settings.
                email.SMTPServer = saved.SMTPServer;
                email.ToAddress = saved.ToAddress;
                email.FromAddress = saved.FromAddress;
                email.CustomSubject = saved.CustomSubject;
                email.SuccessEnabled = saved.SuccessEnabled;
                Assert.True(email.ModifyObject(Host), ReplayManagerObject.ErrorMessage);
            }
        }
    }
}

/*
 * xUnit tests that drive the ReplayManager PowerShell cmdlets against one running service shared
 * by every test in the class. Each test builds a script string, and Run sends it behind a login
 * prefix to Use-RMSnapin.ps1, unwraps the results and splits ErrorRecords from plain output. Tests
 * that need snapshots first start an HTTPS array server on their own loopback address and register
 * it with the service through the script. Most scripts remove what they create, or put back
 * settings they saved first, so tests sharing the one service leave nothing behind for the next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management.Automation;
using ReplayManager.Tests.Shared;
using Xunit;

namespace ReplayManagerPSSnapin.Tests
{
    /// <summary>
    /// Ties every class marked [Collection("service")] to one RunningService fixture that xUnit
    /// creates once for the collection. Tests in one collection run one after another, so they
    /// never race on the single service.
    /// </summary>
    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<RunningService> { }

    /// <summary>
    /// One test per job group: the cmdlets run through Use-RMSnapin.ps1 against the service
    /// running under mono-service on 127.0.0.1, logged in as the fixture's account.
    /// </summary>
    [Collection("service")]
    public class ServiceCmdletTests
    {
        /// <summary>
        /// Host is a const so it can be spliced into the other consts, such as Volumes and
        /// RemoveSetAndArray, at compile time.
        /// </summary>
        const string Host = RunningService.Host;
        /// <summary>
        /// The leading space lets it follow a cmdlet name directly: "Get-RMBackupSet" + Volumes
        /// gives "Get-RMBackupSet -Computer &lt;Host&gt; -ExtensionType Volumes".
        /// </summary>
        const string Volumes = " -Computer " + Host + " -ExtensionType Volumes";
        readonly RunningService service;

        /// <summary>
        /// xUnit builds a new instance for each test but passes the same fixture, which holds the
        /// account, the repo folder and the output folder.
        /// </summary>
        public ServiceCmdletTests(RunningService service)
        {
            this.service = service;
        }

        /// <summary> Logs in, then runs the script; errors come back apart from the output. </summary>
        List<object> Run(string script, out List<ErrorRecord> errors)
        {
            // A new PowerShell instance per call, so script variables such as $set or $rp never
            // carry over from one test's script to another. It is disposed when the call returns.
            using (PowerShell shell = PowerShell.Create())
            {
                // Put before every script, so each run is logged in before its first cmdlet. The
                // quotes keep the password one string argument to ConvertTo-SecureString.
                string connect = string.Format("Connect-RMServer {0} -UserName {1} -Password (ConvertTo-SecureString '{2}' -AsPlainText -Force) -WarningAction SilentlyContinue; ", Host, service.UserName, service.Password);
                // The whole text goes as the Script parameter of Use-RMSnapin.ps1, taken from the
                // test assembly's output folder.
                shell.AddCommand(Path.Combine(AppContext.BaseDirectory, "Use-RMSnapin.ps1")).AddParameter("Script", connect + script);
                // BaseObject unwraps each PSObject, so the asserts compare plain .NET values
                // (string, bool, uint) and not wrappers. A null result stays null.
                List<object> all = shell.Invoke().Select(o => o?.BaseObject).ToList();
                // Any record on the error stream fails the test at once. The errors that tests do
                // check are ErrorRecord objects that arrive among the output.
                Assert.Empty(shell.Streams.Error);
                errors = all.OfType<ErrorRecord>().ToList();
                // Output order is kept, so each test's expected array lists values in the order
                // the script writes them.
                return all.Where(o => !(o is ErrorRecord)).ToList();
            }
        }

        /// <summary>
        /// The failure message joins each error's id and message, one per line, so a failing test
        /// shows all of them and not only the first.
        /// </summary>
        static void NoErrors(List<ErrorRecord> errors)
        {
            Assert.True(errors.Count == 0, string.Join("\n", errors.Select(e => e.FullyQualifiedErrorId + ": " + e.Exception.Message)));
        }

        [Fact]
        public void Connect_Disconnect()
        {
            // The script tries a wrong password, then logs in with a PSCredential and makes Host
            // the default. It reads the default name, runs one cmdlet, disconnects and reads the
            // default name again.
            List<ErrorRecord> errors;
            List<object> output = Run(
                "Connect-RMServer " + Host + " -UserName " + service.UserName + " -Password (ConvertTo-SecureString wrong -AsPlainText -Force) -WarningAction SilentlyContinue; " +
                "Connect-RMServer " + Host + " -PSCredentials (New-Object PSCredential '" + service.UserName + "', (ConvertTo-SecureString '" + service.Password + "' -AsPlainText -Force)) -SetAsDefault; " +
                "Connect-RMServer -GetDefaultServerName; Get-RMServiceOptions | Out-Null; Disconnect-RMServer; Connect-RMServer -GetDefaultServerName", out errors);

            // Exactly one error is expected: the refused wrong-password login. The later login and
            // the prefix login both succeed.
            ErrorRecord refused = Assert.Single(errors);
            Assert.IsType<ReplayManagerAPI.Exceptions.RMAuthorizationFailedException>(refused.Exception);
            // Before the disconnect the default is Host, set by -SetAsDefault. After
            // Disconnect-RMServer the default reported is the local machine name.
            Assert.Equal(new object[] { Host, Environment.MachineName }, output);
            // The API's static connection state, as seen from the test process, no longer holds
            // Host.
            Assert.False(ReplayManagerAPI.ReplayManagerService.HasConnection(Host));
        }

        [Fact]
        public void BackupSet_New_Set_Get_Submit_Remove()
        {
            List<ErrorRecord> errors;
            // Trace of the output: the new set's name, then the name, retention and component read
            // back after the rename. Next comes 0 restore points, since nothing has run yet.
            // Submit and Remove each write true. The final count of sets under the new name is 0.
            List<object> output = Run(
                "$set = New-RMBackupSet" + Volumes + " -Name rm-ps-set -Components 'E:\\' -SnapshotType Non-Transportable -RetentionSets 2; $set.Name; " +
                "Set-RMBackupSet" + Volumes + " -BackupSetID $set.BackupSetID -Name rm-ps-renamed -RetentionSets 4 | Out-Null; " +
                "Get-RMBackupSet" + Volumes + " -BackupSetID $set.BackupSetID | % { $_.Name; $_.RetentionSets; $_.Components }; " +
                "@(Get-RMRestorePoint" + Volumes + " -BackupSetID $set.BackupSetID).Count; " +
                "Submit-RMBackupSet" + Volumes + " -BackupSetID $set.BackupSetID; " +
                "Remove-RMBackupSet" + Volumes + " -BackupSetID $set.BackupSetID -Confirm:$false; " +
                "@(Get-RMBackupSet" + Volumes + " -BackupSet rm-ps-renamed).Count", out errors);

            NoErrors(errors);
            // RetentionSets reads back as 4, the value Set-RMBackupSet gave, not the 2 given at
            // creation.
            Assert.Equal(new object[] { "rm-ps-set", "rm-ps-renamed", 4, "E:\\", 0, true, true, 0 }, output);
        }

        [Fact]
        public void Schedule_Set_Disable_Enable_Remove()
        {
            List<ErrorRecord> errors;
            // State is a script function, so the schedule is read back from the service after each
            // change and not from the stale $set object.
            List<object> output = Run(
                "$set = New-RMBackupSet" + Volumes + " -Name rm-ps-scheduled -Components 'E:\\' -SnapshotType Non-Transportable; " +
                "function State { (Get-RMBackupSet" + Volumes + " -BackupSetID $set.BackupSetID).Schedule.State }; " +
                "Set-RMBackupSetSchedule" + Volumes + " -BackupSetID $set.BackupSetID -Recurring -Daily -StartTime 23:00 -OccursEvery 1 -Confirm:$false | Out-Null; State; " +
                "Disable-RMBackupSetSchedule" + Volumes + " -BackupSetID $set.BackupSetID -Confirm:$false | Out-Null; State; " +
                "Enable-RMBackupSetSchedule" + Volumes + " -BackupSetID $set.BackupSetID -Confirm:$false | Out-Null; State; " +
                "Remove-RMBackupSetSchedule" + Volumes + " -BackupSetID $set.BackupSetID -Confirm:$false | Out-Null; " +
                "(Get-RMBackupSet" + Volumes + " -BackupSetID $set.BackupSetID).Schedule.Recurring; " +
                "Remove-RMBackupSet" + Volumes + " -BackupSetID $set.BackupSetID -Confirm:$false | Out-Null", out errors);

            NoErrors(errors);
            // Set gives Active, Disable gives Suspended and Enable gives Active again. After the
            // schedule is removed, Recurring reads false.
            Assert.Equal(new object[] { "Active", "Suspended", "Active", false }, output);
        }

        [Fact]
        public void Schedule_SetOnPipedSets_InvertsEachWindow()
        {
            List<ErrorRecord> errors;
            // Both new sets are piped into one Set-RMBackupSetSchedule call, so each piped set
            // gets the schedule. Reading back each set's start and end times shows whether the
            // window was inverted per set.
            List<object> output = Run(
                "$sets = 'rm-ps-inverted1', 'rm-ps-inverted2' | % { New-RMBackupSet" + Volumes + " -Name $_ -Components 'E:\\' -SnapshotType Non-Transportable }; " +
                "$sets | Set-RMBackupSetSchedule" + Volumes + " -Recurring -Daily -StartTime 08:00 -EndTime 18:00 -MinuteInterval 60 -InvertTimingWindow -Confirm:$false | Out-Null; " +
                "$sets | % { (Get-RMBackupSet" + Volumes + " -BackupSetID $_.BackupSetID).Schedule | % { $_.StartTime; $_.EndTime } }; " +
                "$sets | % { Remove-RMBackupSet" + Volumes + " -BackupSetID $_.BackupSetID -Confirm:$false } | Out-Null", out errors);

            NoErrors(errors);
            // A window from 08:00 to 18:00 with -InvertTimingWindow reads back as start 18:00 and
            // end 08:00, once for each of the two sets.
            Assert.Equal(new object[] { "18:00:00", "08:00:00", "18:00:00", "08:00:00" }, output);
        }

        /// <summary>
        /// The array stand-in as the Storage Center of WindowsStorageStandIn.xml (serial 25809, volumes 26 and 27),
        /// the machine's disks as installed and no shadow copies yet. Each test gives its own address: the service
        /// keeps its session with an array host, which a new stand-in on that address would not know.
        /// </summary>
        StorageArrayStandIn.ArrayServer SeededArray(string arrayHost, out string addArray)
        {
            // Overwrites the storage layout file in the output folder with the repo's copy.
            // Deleting the snapshots file clears shadow copies left by earlier runs; File.Delete
            // does nothing if the file is absent.
            File.Copy(Path.Combine(service.RepoDir, "stubs", "WindowsStorageStandIn", "WindowsStorageStandIn.xml"), Path.Combine(service.OutDir, "WindowsStorageStandIn.xml"), true);
            File.Delete(Path.Combine(service.OutDir, "WindowsVssStandIn.snapshots.xml"));
            // The array's login (Admin with its password) has to match the credentials the
            // addArray script line gives to Add-RMSystemSettings.
            var array = StorageArrayStandIn.ArrayState.OfDisks("Admin", "mmm", RunningService.InstalledDisks);
            // A Storage Center 25809 another run left in the service's settings is removed first.
            addArray = "Remove-RMSystemSettings -Computer " + Host + " 25809 | Out-Null; " +
                "Add-RMSystemSettings -Computer " + Host + " -HostName " + arrayHost + " -UserName Admin -Password (ConvertTo-SecureString mmm -AsPlainText -Force) -DisplayName SC25809 | Out-Null; ";
            // Listens on the test's own address, port 443, with a certificate made for that
            // address.
            var server = new StorageArrayStandIn.ArrayServer(array, StorageArrayStandIn.Certificate.MakeSelfSigned(arrayHost), arrayHost, 443);
            // Started before it is returned, so Add-RMSystemSettings at the head of the script can
            // reach it. The caller disposes it in a using block.
            server.Start();
            return server;
        }

        /// <summary> Script lines: a new backup set of E:\ (a leftover of that name removed first) as $set, run once, its restore point as $rp. </summary>
        static string BackedUpSet(string name, string snapshotType)
        {
            // The script's first output is always true, from comparing the ID that Submit with
            // -WaitForCompletion returns against $set's ID. The restore tests' expected arrays
            // open with that true.
            return "Get-RMBackupSet" + Volumes + " -BackupSet " + name + " | % { Remove-RMBackupSet" + Volumes + " -BackupSetID $_.BackupSetID -Confirm:$false } | Out-Null; " +
                "$set = New-RMBackupSet" + Volumes + " -Name " + name + " -Components 'E:\\' -SnapshotType " + snapshotType + "; " +
                "(Submit-RMBackupSet" + Volumes + " -BackupSetID $set.BackupSetID -WaitForCompletion).BackupSetID -eq $set.BackupSetID; " +
                "$rp = Get-RMRestorePoint" + Volumes + " -BackupSetID $set.BackupSetID; ";
        }

        /// <summary>
        /// Both removals go to Out-Null, so the cleanup adds nothing to the output. Serial 25809 is
        /// the array that SeededArray's script line added.
        /// </summary>
        const string RemoveSetAndArray = "Remove-RMBackupSet" + Volumes + " -BackupSetID $set.BackupSetID -Confirm:$false | Out-Null; Remove-RMSystemSettings -Computer " + Host + " 25809 | Out-Null";

        [Fact]
        public void RestorePoint_Submit_Get_Set_Mount_Unmount_Report_Remove()
        {
            string addArray;
            using (SeededArray("127.0.0.33", out addArray))
            {
                List<ErrorRecord> errors;
                // Expected output: submit true, Keep true, the notes, "X:\\" after the mount, then
                // "" and Keep true after the unmount with -Keep. Next come Keep true after the
                // plain mount and again after the plain unmount. The report check and the removal
                // each give true, and the count of restore points is 0.
                List<object> output = Run(addArray + BackedUpSet("rm-ps-points", "Non-Transportable") +
                    "Set-RMRestorePoint" + Volumes + " $rp.SnapshotSetID -Keep -Notes 'before the upgrade' | % { $_.Keep; $_.Notes }; " +
                    "$details = $rp.SnapshotDetails; $details[0].ExposedAccessPath = 'X:\\'; " +
                    "(Mount-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp -SnapshotDetails $details -Keep -Confirm:$false).SnapshotDetails[0].ExposedAccessPath; " +
                    "Unmount-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp -Keep -Confirm:$false | % { $_.SnapshotDetails[0].ExposedAccessPath; $_.Keep }; " +
                    // Without -Keep, a mount and an unmount leave the keep flag as it is.
                    "(Mount-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp -SnapshotDetails $details -Confirm:$false).Keep; " +
                    "(Unmount-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp -Confirm:$false).Keep; " +
                    "(Get-RMRestorePointReport -Computer " + Host + " -RMRestorePoint $rp).Contains('VSS Backup Completed'); " +
                    "Remove-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp -Confirm:$false; @(Get-RMRestorePoint" + Volumes + " -BackupSetID $set.BackupSetID).Count; " +
                    RemoveSetAndArray, out errors);

                NoErrors(errors);
                Assert.Equal(new object[] { true, true, "before the upgrade", "X:\\", "", true, true, true, true, true, 0 }, output);
            }
        }

        [Fact]
        public void RestorePoint_Import_Mask_Transportable()
        {
            string addArray;
            using (SeededArray("127.0.0.34", out addArray))
            {
                List<ErrorRecord> errors;
                // Submit, Import and the first Mask each write true. The second Mask writes only
                // an error.
                List<object> output = Run(addArray + BackedUpSet("rm-ps-import", "Transportable") +
                    "(Import-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp -Confirm:$false).SnapshotSetID -eq $rp.SnapshotSetID; " +
                    "(Mask-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp).SnapshotSetID -eq $rp.SnapshotSetID; " +
                    "Mask-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp; " + RemoveSetAndArray, out errors);

                // Once masked, the restore point is no longer imported.
                Assert.StartsWith("NotImported,", Assert.Single(errors).FullyQualifiedErrorId);
                // Three trues: the submit check, the import's snapshot set ID and the first mask's
                // snapshot set ID.
                Assert.Equal(new object[] { true, true, true }, output);
            }
        }

        [Fact]
        public void RestorePoint_Resync_MoveAndRestoreRefused()
        {
            string addArray;
            using (SeededArray("127.0.0.35", out addArray))
            {
                List<ErrorRecord> errors;
                // Move and Restore are expected to be refused; Resync should still succeed on the
                // same restore point.
                List<object> output = Run(addArray + BackedUpSet("rm-ps-resync", "Transportable") +
                    "Move-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp -TargetComputer " + Host + " -Confirm:$false; " +
                    "Restore-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp -Confirm:$false; " +
                    "(Resync-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp -Confirm:$false -WarningAction SilentlyContinue).SnapshotSetID -eq $rp.SnapshotSetID; " +
                    RemoveSetAndArray, out errors);

                // A move to the server that holds the snapshot set is refused (here already by the transport check: the
                // service on Mono names its host OS "Unix ..."); Volumes restore points are mounted, not restored.
                Assert.Equal(new[] { "MoveFailed", "RestoreNotSupported" }, errors.Select(e => e.FullyQualifiedErrorId.Split(',')[0]));
                // Besides the two error records, the refused calls leave one false in the output
                // between the submit check and the resync check.
                Assert.Equal(new object[] { true, false, true }, output);
            }
        }

        [Fact]
        public void RestorePoint_Restore_HyperV()
        {
            // WEB01's disk as HyperVStandIn.xml lists it (made by the host stand-in), on E:\ (a folder under out/).
            string disk = Path.Combine(service.OutDir, "E:", "Hyper-V", "WEB01", "Virtual Hard Disks", "WEB01.vhdx");
            string addArray;
            using (SeededArray("127.0.0.36", out addArray))
            {
                const string HyperV = " -Computer " + Host + " -ExtensionType HyperV";
                List<ErrorRecord> errors;
                // The disk is rewritten with a new Guid after the backup, so its content surely
                // differs from $atBackup. The -eq check then passes only if the restore brought
                // the backup's bytes back.
                List<object> output = Run(addArray +
                    "Get-RMBackupSet" + HyperV + " -BackupSet rm-ps-restore | % { Remove-RMBackupSet" + HyperV + " -BackupSetID $_.BackupSetID -Confirm:$false } | Out-Null; " +
                    "$set = New-RMBackupSet" + HyperV + " -Name rm-ps-restore -Components web01 -SnapshotType Non-Transportable; " +
                    "(Submit-RMBackupSet" + HyperV + " -BackupSetID $set.BackupSetID -WaitForCompletion).BackupSetID -eq $set.BackupSetID; " +
                    "$rp = Get-RMRestorePoint" + HyperV + " -BackupSetID $set.BackupSetID; " +
                    "$atBackup = Get-Content -LiteralPath '" + disk + "' -Raw; Set-Content -LiteralPath '" + disk + "' 'WEB01 disk changed after the backup " + Guid.NewGuid() + "' -NoNewline; " +
                    "Restore-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp -Confirm:$false; (Get-Content -LiteralPath '" + disk + "' -Raw) -eq $atBackup; " +
                    "Remove-RMBackupSet" + HyperV + " -BackupSetID $set.BackupSetID -Confirm:$false | Out-Null; Remove-RMSystemSettings -Computer " + Host + " 25809 | Out-Null", out errors);

                NoErrors(errors);
                // The trues are the submit check, Restore's own output and the content check.
                Assert.Equal(new object[] { true, true, true }, output);
            }
        }

        [Fact]
        public void RestorePoint_SqlServerRestoreOptions_RestoreUnderNewNameAndPath()
        {
            // SQL Server on this machine as the fixture installed it (Sales and Inventory on F:\, the array's volume 27).
            string copy = Path.Combine(service.OutDir, "F:", "SQLCopyPS");
            // Removes a copy left by an earlier run, so the file checks below see only what this
            // restore wrote.
            if (Directory.Exists(copy))
                Directory.Delete(copy, true);
            string addArray;
            using (SeededArray("127.0.0.37", out addArray))
            {
                const string Sql = " -Computer " + Host + " -ExtensionType SqlServer";
                List<ErrorRecord> errors;
                // Options are sorted by component name, so Inventory is listed before Sales. Each
                // line pairs a file group's original path with its filespec. All components but
                // Sales are excluded, and Sales gets a new name and a new path for each of its
                // file groups.
                List<object> output = Run(addArray +
                    "Get-RMBackupSet" + Sql + " -BackupSet rm-ps-sql | % { Remove-RMBackupSet" + Sql + " -BackupSetID $_.BackupSetID -Confirm:$false } | Out-Null; " +
                    "$set = New-RMBackupSet" + Sql + " -Name rm-ps-sql -Components Sales,Inventory -SnapshotType Non-Transportable; " +
                    "(Submit-RMBackupSet" + Sql + " -BackupSetID $set.BackupSetID -WaitForCompletion).BackupSetID -eq $set.BackupSetID; " +
                    "$rp = Get-RMRestorePoint" + Sql + " -BackupSetID $set.BackupSetID; " +
                    "$options = Get-RMComponentRestoreOptions -RMRestorePoint $rp; " +
                    "$options | Sort-Object ComponentName | % { $_.InstanceName + '\\' + $_.ComponentName; $_.FileGroupPaths | % { $_.OriginalPath + ' ' + $_.FileSpec } }; " +
                    "$options | ? ComponentName -ne Sales | % { $_.ExcludeComponent = $true }; " +
                    "$options | ? ComponentName -eq Sales | % { $_.NewName = 'Sales_ps'; $_.FileGroupPaths | % { $_.NewPath = 'F:\\SQLCopyPS' } }; " +
                    "Restore-RMRestorePoint -Computer " + Host + " -RMRestorePoint $rp -ComponentOptions $options -Confirm:$false; " +
                    "Remove-RMBackupSet" + Sql + " -BackupSetID $set.BackupSetID -Confirm:$false | Out-Null; Remove-RMSystemSettings -Computer " + Host + " 25809 | Out-Null", out errors);

                NoErrors(errors);
                string server = Environment.MachineName;
                // Inventory's data group has two filespecs joined by ", " and a recursive
                // full-text folder given as "*". Sales has one data file and one log file. The
                // last true is Restore's output.
                Assert.Equal(new object[] { true,
                    server + "\\Inventory", "F:\\SQLData Inventory.mdf, Inventory_archive.ndf", "F:\\SQLLogs Inventory_log.ldf", "F:\\SQLData\\FTData *",
                    server + "\\Sales", "F:\\SQLData Sales.mdf", "F:\\SQLLogs Sales_log.ldf", true }, output);
                // The restored Sales.mdf must match, byte for byte as text, the original Sales.mdf
                // on F:.
                Assert.Equal(File.ReadAllText(Path.Combine(service.OutDir, "F:", "SQLData", "Sales.mdf")), File.ReadAllText(Path.Combine(copy, "Sales.mdf")));
                Assert.True(File.Exists(Path.Combine(copy, "Sales_log.ldf")));
                // SQL Server attached it under the new name, from there.
                Assert.Contains("FileName=\"F:\\SQLCopyPS\\Sales.mdf\"", File.ReadAllText(Path.Combine(service.OutDir, "SqlServerStandIn.restored.xml")));
            }
        }

        [Fact]
        public void EmailSettings_Set_Get_TestFailsWithoutAnSmtpServer()
        {
            List<ErrorRecord> errors;
            // The script saves the current settings and points mail at a local SMTP address. It
            // reads back three values, runs the send test, then restores the saved settings.
            List<object> output = Run(
                "$saved = Get-RMEmailSettings -Computer " + Host + "; " +
                "Set-RMEmailSettings -Computer " + Host + " -SMTPServer 127.0.0.1 -FromAddress rm@example.test -ToAddress ops@example.test -FailureEmailEnabled $true | Out-Null; " +
                "Get-RMEmailSettings -Computer " + Host + " | % { $_.SMTPServer; $_.ToAddress; $_.NotifyOnFailure }; Test-RMEmailSettings -Computer " + Host + "; " +
                "Set-RMEmailSettings -Computer " + Host + " -SMTPServer $saved.SMTPServer -FromAddress $saved.FromAddress -ToAddress $saved.ToAddress -FailureEmailEnabled $saved.NotifyOnFailure | Out-Null", out errors);

            // The final false is Test-RMEmailSettings' result, since no SMTP server answers on
            // that address.
            Assert.Equal(new object[] { "127.0.0.1", "ops@example.test", true, false }, output);
            // The failed send is also reported as exactly one error, whose id starts with
            // SendError.
            ErrorRecord failed = Assert.Single(errors);
            Assert.StartsWith("SendError,", failed.FullyQualifiedErrorId);
        }

        [Fact]
        public void EmailSettings_SetRecipientsWithASpaceAfterEachSeparator()
        {
            List<ErrorRecord> errors;
            // The recipient list mixes ";" and "," separators, each followed by a space.
            List<object> output = Run(
                "$saved = Get-RMEmailSettings -Computer " + Host + "; " +
                "(Set-RMEmailSettings -Computer " + Host + " -ToAddress 'ops@example.test; dev@example.test, qa@example.test').ToAddress; " +
                "Set-RMEmailSettings -Computer " + Host + " -ToAddress $saved.ToAddress | Out-Null", out errors);

            NoErrors(errors);
            // ToAddress comes back as given, spaces and separators kept.
            Assert.Equal(new object[] { "ops@example.test; dev@example.test, qa@example.test" }, output);
        }

        [Fact]
        public void ServiceOptions_Set_Get()
        {
            List<ErrorRecord> errors;
            List<object> output = Run(
                "$saved = Get-RMServiceOptions -Computer " + Host + "; " +
                "Set-RMServiceOptions -Computer " + Host + " -LowerLunLimit 21 -UpperLunLimit 220 -ConnectionTimeout 95 | Out-Null; " +
                "Get-RMServiceOptions -Computer " + Host + " | % { $_.LowerLunLimit; $_.UpperLunLimit; $_.ConnectionTimeout }; " +
                "Set-RMServiceOptions -Computer " + Host + " -LowerLunLimit $saved.LowerLunLimit -UpperLunLimit $saved.UpperLunLimit -ConnectionTimeout $saved.ConnectionTimeout | Out-Null", out errors);

            NoErrors(errors);
            // The limits come back as uint, and Assert.Equal compares the boxed values, so the
            // expected values must be uint literals: an int 21 would not equal a uint 21.
            Assert.Equal(new object[] { 21u, 220u, 95u }, output);
        }

        [Fact]
        public void ServiceOptions_SetAnEmptyLunRange_IsRefusedAndNotSent()
        {
            List<ErrorRecord> errors;
            // Three refused ranges: lower equal to upper (50 and 50), lower raised to the saved
            // upper, and upper lowered to the saved lower. The first call also carries a timeout
            // of 97, so the timeout check shows that nothing from a refused call was applied.
            List<object> output = Run(
                "$saved = Get-RMServiceOptions -Computer " + Host + "; " +
                "Set-RMServiceOptions -Computer " + Host + " -LowerLunLimit 50 -UpperLunLimit 50 -ConnectionTimeout 97; " +
                "Set-RMServiceOptions -Computer " + Host + " -LowerLunLimit $saved.UpperLunLimit; " +
                "Set-RMServiceOptions -Computer " + Host + " -UpperLunLimit $saved.LowerLunLimit; " +
                "Get-RMServiceOptions -Computer " + Host + " | % { $_.LowerLunLimit -eq $saved.LowerLunLimit; $_.UpperLunLimit -eq $saved.UpperLunLimit; $_.ConnectionTimeout -eq $saved.ConnectionTimeout }; " +
                "Set-RMServiceOptions -Computer " + Host + " -LowerLunLimit $saved.LowerLunLimit -UpperLunLimit $saved.UpperLunLimit -ConnectionTimeout $saved.ConnectionTimeout | Out-Null", out errors);

            // Each of the three calls gives one SetLunRangeFailure, in call order.
            Assert.Equal(new[] { "SetLunRangeFailure", "SetLunRangeFailure", "SetLunRangeFailure" }, errors.Select(e => e.FullyQualifiedErrorId.Split(',')[0]));
            Assert.Equal(new object[] { true, true, true }, output);
        }

        [Fact]
        public void ArraySystem_Add_Set_Get_Remove()
        {
            // The address can come from an environment variable; without one a fixed loopback
            // address is used.
            string arrayHost = Environment.GetEnvironmentVariable("RMS_ARRAY_STANDIN_ADDRESS") ?? "127.0.0.17";
            // Random.Next's upper bound is exclusive, so the serial lies between 70000 and 79999.
            // That keeps it apart from 25809 and makes a clash with a leftover of an earlier run
            // unlikely.
            uint serial = (uint)new Random().Next(70000, 80000);
            var array = new StorageArrayStandIn.ArrayState("Admin", "mmm", serial);
            using (var server = new StorageArrayStandIn.ArrayServer(array, StorageArrayStandIn.Certificate.MakeSelfSigned(arrayHost), arrayHost, 443))
            {
                server.Start();
                List<ErrorRecord> errors;
                List<object> output = Run(
                    "(Add-RMSystemSettings -Computer " + Host + " -HostName " + arrayHost + " -UserName Admin -Password (ConvertTo-SecureString mmm -AsPlainText -Force) -DisplayName rm-ps-array).SystemSN; " +
                    "Set-RMSystemSettings -Computer " + Host + " " + serial + " -DisplayName rm-ps-renamed | Out-Null; Get-RMSystemSettings -Computer " + Host + " -SystemSN " + serial + " | % { $_.HostName; $_.DisplayName }; " +
                    "Remove-RMSystemSettings -Computer " + Host + " " + serial + " | Out-Null; @(Get-RMSystemSettings -Computer " + Host + " -SystemSN " + serial + ").Count", out errors);

                // The only error is from Get-RMSystemSettings after the removal, which reports
                // NotFound.
                Assert.StartsWith("NotFound,", Assert.Single(errors).FullyQualifiedErrorId);
                // SystemSN comes back as the same uint the array was made with, followed by the
                // host name, the new display name and the count 0.
                Assert.Equal(new object[] { serial, arrayHost, "rm-ps-renamed", 0 }, output);
            }
        }

        [Fact]
        public void Licence_GetShowsTheTrial_AddIsRefused()
        {
            // A local licence server on its default prefix, so the service's activation request
            // has something to answer it.
            using (var licenceServer = new LicenseServerStandIn.LicenseServer(LicenseServerStandIn.LicenseServer.DefaultPrefix))
            {
                licenceServer.Start();
                List<ErrorRecord> errors;
                // Expected output: not activated, trial days above zero, still not activated after
                // Add, and the refusal warning captured in $refused starts with the activation
                // failure text.
                List<object> output = Run(
                    "Get-RMLicenseInfo -Computer " + Host + " | % { $_.LicenseActivated; $_.TrialDaysRemaining -gt 0 }; " +
                    "(Add-RMLicenseInfo -Computer " + Host + " ABCDE-123-FGHI-1234567890AB -WarningVariable refused -WarningAction SilentlyContinue).LicenseActivated; " +
                    "$refused[0].Message.StartsWith('Internet activation failed.')", out errors);

                NoErrors(errors);
                Assert.Equal(new object[] { false, true, false, true }, output);
                // The server saw at least one request, so the refusal came from a real activation
                // attempt.
                Assert.True(licenceServer.RequestCount > 0);
            }
        }

        [Fact]
        public void HostPaths_DriveLetters()
        {
            // A unique folder name from the first 8 hex digits of a new Guid, under the temp
            // folder.
            string name = "rm-ps-" + Guid.NewGuid().ToString("N").Substring(0, 8), dir = Path.Combine(Path.GetTempPath(), name);
            try
            {
                List<ErrorRecord> errors;
                // New-RMHostPath should create the folder and return its name. The same folder
                // must then pass the mount path test and be listed among the temp folder's
                // subfolders.
                List<object> output = Run(
                    "(New-RMHostPath -Computer " + Host + " '" + dir + "').Name; Test-RMIsValidMountPath -Computer " + Host + " '" + dir + "'; " +
                    "(Get-RMHostPath -Computer " + Host + " '" + Path.GetTempPath() + "').SubDirectories -contains '" + name + "'; " +
                    "@(Get-RMHostAvailableDriveLetter -Computer " + Host + ").Count -gt 0", out errors);

                NoErrors(errors);
                Assert.Equal(new object[] { name, true, true, true }, output);
            }
            finally
            {
                // Removes the folder New-RMHostPath made; Directory.Delete without recursion
                // expects it to be empty.
                Directory.Delete(dir);
            }
        }

        [Fact]
        public void QueuedItem_OfABackupSetDeletion()
        {
            List<ErrorRecord> errors;
            // Remove with -ReturnQueuedItem hands back a task at once. The loop polls
            // Get-RMQueuedItem once a second, at most 60 times, until IsComplete. The last four
            // values check the item's ID, completion, no failure and its backup set.
            List<object> output = Run(
                "$set = New-RMBackupSet" + Volumes + " -Name rm-ps-queued -Components 'E:\\' -SnapshotType Non-Transportable; " +
                "$task = Remove-RMBackupSet" + Volumes + " -BackupSetID $set.BackupSetID -Confirm:$false -ReturnQueuedItem; " +
                "for ($i = 0; $i -lt 60 -and -not ($item = Get-RMQueuedItem -Computer " + Host + " $task.AsyncID).IsComplete; $i++) { Start-Sleep 1 }; " +
                "$item.ItemID -eq $task.AsyncID; $item.IsComplete; $item.IsFailed; $item.BackupSetId -eq $set.BackupSetID", out errors);

            NoErrors(errors);
            Assert.Equal(new object[] { true, true, false, true }, output);
        }

        [Fact]
        public void ComponentInfo_Extensions()
        {
            List<ErrorRecord> errors;
            // Contains is used and not an exact list, since the service may report further
            // extensions and volumes besides these.
            List<object> output = Run("Get-RMExtension -Computer " + Host + " | % Name; Get-RMComponentInfo" + Volumes + " -ForceRefresh | % Name", out errors);

            NoErrors(errors);
            Assert.Contains("Volumes", output);
            Assert.Contains("E:\\", output);
        }

        [Fact]
        public void Version()
        {
            List<ErrorRecord> errors;
            List<object> output = Run("Get-RMVersion -Computer " + Host + "; Get-RMVersion -Computer " + Host + " -GetWindowsVersion", out errors);

            NoErrors(errors);
            // The first output must equal the version RMVersion reports for Host through the API.
            Assert.Equal(ReplayManagerAPI.Server.RMVersion.Get(Host).Version, output[0]);
            // The service runs on this machine, so its Windows version's major number has to match
            // the test process's OS version.
            Assert.Equal(Environment.OSVersion.Version.Major, Assert.IsType<System.Version>(output[1]).Major);
        }
    }
}

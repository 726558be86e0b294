/*
 * Covers licence checks, trial-day counting, online activation against a local licence server,
 * offline confirmation keys and trial records. Tests that open a SettingsFolder point the static
 * XmlConfig path at a fresh temporary folder. The "settings" collection turns off parallel runs,
 * so two tests never swap that path under each other.
 */
using System;
using System.IO;
using LicenseServerStandIn;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Licensing;
using Xunit;

namespace ReplayManagerCommon.Tests
{
    [Collection("settings")]
    public class LicenseTests
    {
        [Fact]
        public void WithoutAnActivatedLicenceTheCheckFails()
        {
            using (new SettingsFolder())
            {
                // A fresh settings folder holds no activated licence, so both overloads return
                // false.
                Assert.False(LicenseChecker.CheckLicense("CVSSP"));
                Assert.False(LicenseChecker.CheckLicense("CVSSP", "0001"));
            }
        }

        [Fact]
        public void TrialDaysCountFromTheMarkerFileBesideTheAssembly()
        {
            string folder = Path.Combine(Path.GetTempPath(), "rm012-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string assembly = Path.Combine(folder, "RMP_Test.dll");
                // With no marker file beside the assembly, the count is 0.
                Assert.Equal(0, LicenseChecker.CheckDaysSinceInstalled(assembly));

                string marker = Path.Combine(folder, "ReplayManager.clf");
                // The extra hour keeps the elapsed time clear of the exact ten-day boundary.
                DateTime tenDaysAgo = DateTime.Now.AddDays(-10).AddHours(-1);
                // SetCreationTime needs an existing file, so the marker must exist by now, which
                // means the first check left it there. Both its creation and write times are
                // backdated.
                File.SetCreationTime(marker, tenDaysAgo);
                File.SetLastWriteTime(marker, tenDaysAgo);
                Assert.Equal(10, LicenseChecker.CheckDaysSinceInstalled(assembly));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ActivationIsRefusedByTheLicenceServerAndNothingIsStored()
        {
            using (new SettingsFolder())
            using (var server = new LicenseServer(LicenseServer.DefaultPrefix))
            {
                server.Start();
                // Programs get this address from applicationSettings in their .config (see App.config);
                // the test host does not apply the test assembly's config, so the test sets it.
                LicenseServiceHelper.ServiceURL = LicenseServer.DefaultPrefix + "License.asmx";

                // The server refuses the serial. Exactly one request must reach it, and no licence
                // may be stored afterwards.
                var result = LicenseServiceHelper.ActivateLicense("CVSSP-001-0001-00000000ABCD", "1a2b3c4d");

                Assert.Equal(LicenseServiceHelper.LicenseErrorCode.LicSSNInvalidUnregister, result);
                Assert.Equal(1, server.RequestCount);
                Assert.False(LicenseChecker.CheckLicense("CVSSP"));

                // Registering an extension against the same server gets the same refusal.
                Assert.Equal(LicenseServiceHelper.LicenseErrorCode.LicSSNInvalidUnregister, LicenseServiceHelper.RegisterNewExtension("CVSSP", "RMSEX"));
            }
        }

        [Fact]
        public void OfflineConfirmationKeyMustMatchSerialAndHost()
        {
            // serial 0x100, host 0x20: the key is 0x100 - 0x20 - 36 = 0xBC
            Assert.Equal(LicenseServiceHelper.LicenseErrorCode.LicNoError, LicenseServiceHelper.CheckConfirmationKey("CVSSP-001-0001-000000000100", "20", "BC"));
            Assert.Equal(LicenseServiceHelper.LicenseErrorCode.LicInvalidConfNumber, LicenseServiceHelper.CheckConfirmationKey("CVSSP-001-0001-000000000100", "20", "BD"));
            // "CVSSP-0001" is not a full serial, so it is rejected as an invalid serial even with
            // the key that matched above.
            Assert.Equal(LicenseServiceHelper.LicenseErrorCode.LicSSNInvalidUnregister, LicenseServiceHelper.CheckConfirmationKey("CVSSP-0001", "20", "BC"));
        }

        [Fact]
        public void TrialRecordIsWrittenOnceUnderTheProductCode()
        {
            using (new SettingsFolder())
            {
                var info = new LicenseInfo("Replay Manager for Exchange", "RMSEX");
                XmlConfig.CreateLicenseTryRecord(info, "/opt/rm/RMP_Exchange.dll");
                // A second record for the same product code does not replace the first path.
                XmlConfig.CreateLicenseTryRecord(info, "Replay Manager for Exchange");

                Assert.Equal("/opt/rm/RMP_Exchange.dll", XmlConfig.GetLicenseTryRecord("RMSEX"));
                // A serial counts as valid only when it begins with this product's code.
                Assert.True(info.IsValidLicense("RMSEX-001-0001-00000000ABCD"));
                Assert.False(info.IsValidLicense("CVSSP-001-0001-00000000ABCD"));
            }
        }
    }
}

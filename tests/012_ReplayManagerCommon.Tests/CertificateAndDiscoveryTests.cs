using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using ReplayManagerCommon.Common;
using ReplayManagerCommon.Utils;
using Xunit;

namespace ReplayManagerCommon.Tests
{
    public class CertificateAndDiscoveryTests
    {
        /// <summary>
        /// The programs install a .p12 only when no certificate by its subject is found, and the
        /// service binds its endpoint's SSL to the thumbprint of what it finds or installs.
        /// </summary>
        [Fact]
        public void ACertificateIsFoundBySubjectOnceItsP12FileIsInstalledWithTheRightPassword()
        {
            const string subject = "Replay Manager Test Certificate";
            string p12 = Path.Combine(Path.GetDirectoryName(new Uri(typeof(CertificateAndDiscoveryTests).Assembly.CodeBase).LocalPath), "TestCertificate.p12");

            X509Certificate2 installed = null;
            try
            {
                Assert.Null(CertificateHandler.GetCertificateUser(subject));
                Assert.Null(CertificateHandler.InstallCertificateUser(p12, "wrong"));
                Assert.Null(CertificateHandler.GetCertificateUser(subject));

                installed = CertificateHandler.InstallCertificateUser(p12, "secret");
                X509Certificate2 found = CertificateHandler.GetCertificateUser(subject);
                Assert.Equal(installed.Thumbprint, found.Thumbprint);
            }
            finally
            {
                if (installed != null)
                {
                    X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.ReadWrite);
                    store.Remove(installed);
                    store.Close();
                }
            }
        }

        /// <summary>
        /// Storage Center discovery: only the array's disks count, and its two disks give one
        /// system, reached at the management address the disks report.
        /// </summary>
        [Fact]
        public void TheArrayBehindThisMachinesDisksIsDiscoveredOnce()
        {
            SystemInfo system = Assert.Single(DeviceChecker.GetDiskInformation());

            Assert.Equal(25809, system.Ordinal);
            Assert.Equal("127.0.0.1", system.Host);
            Assert.Equal("SC25809", system.FriendlyName);
        }
    }
}

using System;
using System.Security.Cryptography.X509Certificates;
using Galnoren.Common.Logging;

namespace ReplayManagerCommon.Common
{
    /// <summary>
    /// Installs and finds the certificates of the service's HTTPS endpoints: the root certificate
    /// that signed them goes into the trusted roots, the service and client certificates (with
    /// their private keys) into the personal store of the local machine, or of the current user
    /// for the client programs. Each call returns null when it fails; the failure is logged.
    /// </summary>
    public static class CertificateHandler
    {
        /// <summary>
        /// Adds the root certificate (DER file) to the local machine's trusted roots. Adding one
        /// that is already there changes nothing.
        /// </summary>
        public static X509Certificate2 InstallRootCertificate(string certificatePath)
        {
            try
            {
                X509Certificate2 certificate = new X509Certificate2(certificatePath);
                AddToStore(certificate, StoreName.Root, StoreLocation.LocalMachine);
                return certificate;
            }
            catch (Exception e)
            {
                Logger.WriteLog("Unable to install root certificate {0}: {1}", certificatePath, e.Message);
                return null;
            }
        }

        public static X509Certificate2 GetCertificateLocalMachine(string subjectName)
        {
            return GetCertificate(subjectName, StoreLocation.LocalMachine);
        }

        public static X509Certificate2 GetCertificateUser(string subjectName)
        {
            return GetCertificate(subjectName, StoreLocation.CurrentUser);
        }

        public static X509Certificate2 InstallCertificateLocalMachine(string p12Path, string password)
        {
            return InstallCertificate(p12Path, password, StoreLocation.LocalMachine, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
        }

        public static X509Certificate2 InstallCertificateUser(string p12Path, string password)
        {
            return InstallCertificate(p12Path, password, StoreLocation.CurrentUser, X509KeyStorageFlags.UserKeySet | X509KeyStorageFlags.PersistKeySet);
        }

        /// <summary>
        /// The first certificate in the personal store whose subject holds the name; expired ones
        /// count as well.
        /// </summary>
        private static X509Certificate2 GetCertificate(string subjectName, StoreLocation location)
        {
            X509Store store = new X509Store(StoreName.My, location);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false);
                return found.Count > 0 ? found[0] : null;
            }
            catch (Exception e)
            {
                Logger.WriteLog("Unable to search the {0} certificate store for {1}: {2}", location, subjectName, e.Message);
                return null;
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Imports the PKCS#12 file with its private key into the personal store. Null when the
        /// file cannot be read or the password is wrong.
        /// </summary>
        private static X509Certificate2 InstallCertificate(string p12Path, string password, StoreLocation location, X509KeyStorageFlags keyStorage)
        {
            try
            {
                X509Certificate2 certificate = new X509Certificate2(p12Path, password, keyStorage);
                AddToStore(certificate, StoreName.My, location);
                return certificate;
            }
            catch (Exception e)
            {
                Logger.WriteLog("Unable to install certificate {0}: {1}", p12Path, e.Message);
                return null;
            }
        }

        private static void AddToStore(X509Certificate2 certificate, StoreName storeName, StoreLocation location)
        {
            X509Store store = new X509Store(storeName, location);
            try
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(certificate);
            }
            finally
            {
                store.Close();
            }
        }
    }
}

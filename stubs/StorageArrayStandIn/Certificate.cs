// Stand-in for the storage array: its TLS certificate, self-signed and made on this machine at start
// (openssl), so no private key is kept in the repository.
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace StorageArrayStandIn
{
    public static class Certificate
    {
        public static X509Certificate2 Load(string pfxPath, string password)
        {
            return new X509Certificate2(File.ReadAllBytes(pfxPath), password, X509KeyStorageFlags.Exportable);
        }

        /// <summary>Makes a one-day self-signed certificate for the given address with openssl.</summary>
        public static X509Certificate2 MakeSelfSigned(string address)
        {
            string dir = Path.Combine(Path.GetTempPath(), "array-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string key = Path.Combine(dir, "key.pem"), crt = Path.Combine(dir, "cert.pem"), pfx = Path.Combine(dir, "cert.pfx");
                string password = Guid.NewGuid().ToString("N");
                Run(string.Format("req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN={0} -addext subjectAltName=IP:{0},DNS:localhost -keyout \"{1}\" -out \"{2}\"", address, key, crt));
                // PBE-SHA1-3DES keeps the PKCS#12 file readable by Mono's loader.
                Run(string.Format("pkcs12 -export -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -inkey \"{0}\" -in \"{1}\" -out \"{2}\" -passout pass:{3}", key, crt, pfx, password));
                return Load(pfx, password);
            }
            finally
            {
                try { Directory.Delete(dir, true); } catch { }
            }
        }

        static void Run(string arguments)
        {
            var psi = new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (var p = Process.Start(psi))
            {
                string err = p.StandardError.ReadToEnd();
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException("openssl " + arguments.Split(' ')[0] + " failed: " + err);
            }
        }
    }
}

// Stand-in for Windows' local account log-on (advapi32 LogonUser), used by the service's CredAuth
// on machines that are not Windows: the password is checked against /etc/shadow with crypt(3).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnixLogon
{
    public static class LocalAccounts
    {
        private const string ShadowFile = "/etc/shadow";

        [DllImport("libcrypt.so.1", EntryPoint = "crypt", CharSet = CharSet.Ansi)]
        private static extern IntPtr crypt(string key, string salt);

        /// <summary>
        /// True when the account exists, has a password hash, and the password hashes to it.
        /// </summary>
        public static bool Validate(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || password == null)
                return false;

            string hash = FindHash(userName);
            if (string.IsNullOrEmpty(hash) || hash.StartsWith("!") || hash.StartsWith("*"))
                return false;

            IntPtr result = crypt(password, hash);
            if (result == IntPtr.Zero)
                return false;

            return string.Equals(Marshal.PtrToStringAnsi(result), hash, StringComparison.Ordinal);
        }

        private static string FindHash(string userName)
        {
            if (!File.Exists(ShadowFile))
                return null;

            foreach (string line in File.ReadAllLines(ShadowFile))
            {
                string[] fields = line.Split(':');
                if (fields.Length > 1 && fields[0] == userName)
                    return fields[1];
            }
            return null;
        }
    }
}

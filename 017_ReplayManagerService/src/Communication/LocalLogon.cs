using System;
using System.Runtime.InteropServices;

namespace ReplayManagerService.Communication
{
    /// <summary>
    /// Checks a local account's user name and password: LogonUser on Windows; elsewhere the
    /// machine's own account database through the UnixLogon stand-in.
    /// </summary>
    internal static class LocalLogon
    {
        private const int LOGON32_LOGON_NETWORK = 3;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>The account the service runs as.</summary>
        public static string ServiceAccountName
        {
            get { return Environment.UserName; }
        }

        /// <summary>
        /// Off Windows, the account of a caller on this machine: the owner of its end of the
        /// loopback connection the request came on; null for other callers.
        /// </summary>
        public static string LoopbackCallerAccount()
        {
            var remote = System.ServiceModel.OperationContext.Current.IncomingMessageProperties[System.ServiceModel.Channels.RemoteEndpointMessageProperty.Name] as System.ServiceModel.Channels.RemoteEndpointMessageProperty;
            System.Net.IPAddress address;
            if (remote == null || !System.Net.IPAddress.TryParse(remote.Address, out address) || !System.Net.IPAddress.IsLoopback(address))
                return null;

            return UnixLogon.LoopbackCaller.FindAccount(remote.Port, System.ServiceModel.OperationContext.Current.IncomingMessageHeaders.To.Port);
        }

        public static bool Validate(string userName, string password)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return UnixLogon.LocalAccounts.Validate(userName, password);
            }

            string domain = ".";
            int slash = userName.IndexOf('\\');
            if (slash >= 0)
            {
                domain = userName.Substring(0, slash);
                userName = userName.Substring(slash + 1);
            }

            IntPtr token;
            if (!LogonUser(userName, domain, password, LOGON32_LOGON_NETWORK, LOGON32_PROVIDER_DEFAULT, out token))
                return false;

            CloseHandle(token);
            return true;
        }
    }
}

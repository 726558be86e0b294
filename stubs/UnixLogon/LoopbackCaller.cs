// Stand-in for Windows' integrated (transport) authentication of a caller on this machine, used by
// the service's WinAuth off Windows: the caller of a loopback TCP connection is the account that
// owns its end of the connection (the kernel's socket table, /proc/net/tcp and tcp6).
using System;
using System.Globalization;
using System.IO;

namespace UnixLogon
{
    public static class LoopbackCaller
    {
        /// <summary>
        /// The user name owning the connected socket from callerPort to servicePort, or null.
        /// </summary>
        public static string FindAccount(int callerPort, int servicePort)
        {
            foreach (string table in new[] { "/proc/net/tcp", "/proc/net/tcp6" })
            {
                if (!File.Exists(table))
                    continue;

                foreach (string line in File.ReadAllLines(table))
                {
                    // sl local_address rem_address st tx_queue:rx_queue tr:tm->when retrnsmt uid ...
                    string[] fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (fields.Length < 8 || fields[3] != "01" || Port(fields[1]) != callerPort || Port(fields[2]) != servicePort)
                        continue;

                    return AccountName(fields[7]);
                }
            }
            return null;
        }

        private static int Port(string address)
        {
            int colon = address.LastIndexOf(':');
            int port;
            return colon >= 0 && int.TryParse(address.Substring(colon + 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out port) ? port : -1;
        }

        private static string AccountName(string uid)
        {
            foreach (string line in File.ReadAllLines("/etc/passwd"))
            {
                string[] fields = line.Split(':');
                if (fields.Length > 2 && fields[2] == uid)
                    return fields[0];
            }
            return null;
        }
    }
}

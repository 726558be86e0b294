/*
 * Small socket and DNS helpers that never throw. One checks whether a TCP address and port can be
 * bound, and the other lists the local machine's IP addresses, returning an empty array when DNS
 * resolution fails after logging the error.
 */
using System;
using System.Net.Sockets;
using System.Net;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Common;

namespace ReplayManagerRequestor.Communication
{
    public static class NetworkHelper
    {
        /// <summary>
        /// Binds and listens on a throwaway TCP socket and closes it again. Any failure, such as
        /// the port being in use, gives false. True only means the port was free at the moment of
        /// the check.
        /// </summary>
        public static bool IsBindingAvailable(IPAddress address, int port)
        {
            try
            {
                IPEndPoint endPoint = new IPEndPoint(address, port);
                using (Socket socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.Bind(endPoint);
                    socket.Listen(1);
                    socket.Close();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves the machine name through DNS, so the list can contain both IPv4 and IPv6
        /// entries.
        /// </summary>
        public static IPAddress[] GetLocalAddresses()
        {
            try
            {
                return System.Net.Dns.GetHostEntry(System.Environment.MachineName).AddressList;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error getting local machine's IP addresses: {0}", ex.ToString());
                return new IPAddress[] { };
            }
        }
    }
}

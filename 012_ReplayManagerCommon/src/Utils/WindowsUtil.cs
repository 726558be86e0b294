using Galnoren.Common.Logging;
using ReplayManagerCommon.Cluster;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;

namespace ReplayManagerCommon.Utils
{
    public class WindowsUtil
    {
        /// <summary>
        /// Every OS reporting major version 10 counts here.
        /// </summary>
        public static bool IsWindows2016() { 
            return Environment.OSVersion.Version.Major == 10; 
        }
        public static bool IsWindows2012R2() {  
            return Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 3; 
        }
        public static bool IsWindows2012() { 
            return Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 2; 
        }
        public static bool IsWindowsServer2008R2() { 
            return Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1;
        }
        public static bool IsWindows2012Up() {
            // Server 2008 R2 and older give false.
            return IsWindows2016() || IsWindows2012R2() || IsWindows2012();
        }

        public static bool IsUNCPath(string path)
        {
            // Excludes the \\?\ device prefix. \\srv\share is a UNC path, while \\?\Volume{...} is
            // not.
            return !string.IsNullOrEmpty(path) && path.Length >= 3
                   && path.StartsWith(@"\\") && path[2] != '?';
        }

        /// <summary>
        /// Strips the fully qualified domain name (FQDN)
        /// </summary>
        /// <param name="uncPath">UNC path whose host may be fully qualified</param>
        /// <returns>The UNC path with only the short host name</returns>
        public static string RemoveFQDN(string uncPath)
        {
            if (String.IsNullOrEmpty(uncPath))
            {
                return String.Empty;
            }

            Uri uri;

            try
            {
                uri = new Uri(uncPath);
            }
            catch
            {
                Logger.WriteLog("Invalid URI: {0}", uncPath);
                // A string that Uri cannot parse is returned unchanged rather than thrown.
                return uncPath;
            }

            var hostname = uri.Host;

            //Check if the host is an IP address
            var isIpAddress = IsHostNameAnIpAddress(hostname);

            if (isIpAddress)
            {
                Logger.WriteLog("Host name is an IP Address: [{0}]", hostname);
            }

            if (!isIpAddress && hostname.Contains("."))
            {
                // Keeps the text before the first dot. For example, srv1.a.b becomes srv1.
                hostname = hostname.Substring(0, hostname.IndexOf("."));
            }

            //Replace the hostname with our trimmed hostname
            var builder = new UriBuilder("file", hostname) { Path = uri.PathAndQuery };

            // LocalPath turns the file URI back into UNC form. For example, \\srv1.a.b\share\dir
            // becomes \\srv1\share\dir.
            return new Uri(builder.ToString()).LocalPath;
        }//func

        /// <summary>
        /// Checks if a host name is and IP address.
        /// - IP4 
        /// - IP6
        /// - *.ipv6-literal.net URI
        /// </summary>
        /// <param name="host">Host URI</param>
        /// <returns>True if it is an IP Address, else false</returns>
        public static bool IsHostNameAnIpAddress(string host)
        {
            if (String.IsNullOrEmpty(host))
            {
                return false;
            }

            var isIpAddress = false;

            IPAddress ipAddress;

            //Check the quick ones first
            if (IPAddress.TryParse(host, out ipAddress))
            {
                //Confirm is IP v4 or IP v6.
                AddressFamily family = ipAddress.AddressFamily;
                if (family == AddressFamily.InterNetwork || family == AddressFamily.InterNetworkV6)
                {
                    isIpAddress = true;
                }
            }
            else if (host.ToLowerInvariant().EndsWith("ipv6-literal.net"))
            {
                //If this case find ff8418.9567c1.ipv6-literal.net or   ff8418-9567c1.ipv6-literal.net
                //$ host -t AAAA ff8418-9567c1.ipv6-literal.net
                //ff8418-9567c1.ipv6-literal.net has AAAA address ff84:18::9567:c1
                //$ host -t AAAA ff8418.9567c1.ipv6-literal.net
                //ff8418.9567c1.ipv6-literal.net has AAAA address ff84:18::9567:c1
                isIpAddress = true;
            }
            return isIpAddress;
        }//func

        public static bool IsUNCPathAnIpHostAddress(string uncPath)
        {
            if (String.IsNullOrEmpty(uncPath))
            {
                return false;
            }

            Uri uri;
            try
            {
                uri = new Uri(uncPath);
            }
            catch
            {
                // An unparsable path is treated as not having an IP host.
                return false;
            }

            var hostname = uri.Host;

            //Check if the host is an IP address
            return IsHostNameAnIpAddress(hostname);
        }//func
    }//class
}//namespace

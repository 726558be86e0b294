// Stand-in for Exchange 2010 setup on this machine: installs the Exchange server stand-in where it lies
// (ExchangeServerStandIn.xml beside System.Management.Automation.dll): the setup key in the registry
// (Mono keeps it in /etc/mono/registry) and the databases' files and logs that are missing.
// Start: cd out && mono ExchangeServerSetup.exe
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ExchangeServerStandIn;

namespace ExchangeServerSetup
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            ExchangeShell.Install(Path.GetDirectoryName(ExchangeShell.DataFile));
            Console.WriteLine("Installed Exchange server {0} with {1} databases.", Environment.MachineName, XElement.Load(ExchangeShell.DataFile).Elements("Database").Count());
            return 0;
        }
    }
}

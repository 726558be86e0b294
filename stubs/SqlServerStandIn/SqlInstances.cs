// Stand-in for the SQL Server installation on this machine: the instances and databases of
// SqlServerStandIn.xml beside this assembly, their files, and the registry values SQL Server setup
// writes for them (HKLM\SOFTWARE\Microsoft\Microsoft SQL Server: InstalledInstances and Instance
// Names\SQL). Running SqlServerStandIn.exe writes those values into this machine's registry (Mono
// keeps it in /etc/mono/registry) and creates the database files that are missing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

namespace SqlServerStandIn
{
    public static class SqlInstances
    {
        public const string SqlServerKey = @"SOFTWARE\Microsoft\Microsoft SQL Server";
        public const string DefaultInstance = "MSSQLSERVER";

        public static string DataFile
        {
            // CodeBase, not Location: a shadow-copied assembly still finds the data file where it was installed.
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(SqlInstances).Assembly.CodeBase).LocalPath), "SqlServerStandIn.xml"); }
        }

        internal static IEnumerable<XElement> Instances()
        {
            return XElement.Load(DataFile).Elements("Instance");
        }

        /// <summary>
        /// The instance a server name ("HOST" for the default instance, "HOST\NAME" for a named one)
        /// reaches on this machine, or null.
        /// </summary>
        internal static XElement Find(string serverName)
        {
            string[] parts = (serverName ?? string.Empty).Split('\\');
            if (!string.Equals(parts[0], Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                return null;
            string instance = parts.Length > 1 ? parts[1] : DefaultInstance;
            return Instances().FirstOrDefault(i => string.Equals((string)i.Attribute("Name"), instance, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The server name an instance is reached by on this machine, as the plug-in names it.
        /// </summary>
        internal static string ServerName(XElement instance)
        {
            string name = (string)instance.Attribute("Name");
            return name == DefaultInstance ? Environment.MachineName : Environment.MachineName + @"\" + name;
        }

        /// <summary>
        /// A path of the server (e.g. F:\SQLData\Sales.mdf) on this machine: under the folder of the
        /// data file, each drive a folder ("F:"), as a program running there sees the Windows path.
        /// </summary>
        public static string Local(string windowsPath)
        {
            string[] parts = windowsPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            return Path.Combine(Path.GetDirectoryName(DataFile), Path.Combine(parts));
        }

        /// <summary>
        /// Writes the instances into the registry as SQL Server setup does, replacing what an earlier
        /// run wrote, and creates each database's files where missing.
        /// </summary>
        public static void Register()
        {
            List<XElement> instances = Instances().ToList();
            using (RegistryKey sqlKey = Registry.LocalMachine.CreateSubKey(SqlServerKey))
            {
                sqlKey.SetValue("InstalledInstances", instances.Select(i => (string)i.Attribute("Name")).ToArray(), RegistryValueKind.MultiString);
                sqlKey.DeleteSubKeyTree(@"Instance Names", false);
                using (RegistryKey names = sqlKey.CreateSubKey(@"Instance Names\SQL"))
                {
                    foreach (XElement instance in instances)
                        names.SetValue((string)instance.Attribute("Name"), (string)instance.Attribute("RegistryName"));
                }
            }
            foreach (XElement database in instances.SelectMany(i => i.Elements("Database")))
            {
                foreach (string file in database.Descendants().Select(f => (string)f.Attribute("FileName")).Where(f => f != null))
                {
                    string local = Local(file);
                    Directory.CreateDirectory(Path.GetDirectoryName(local));
                    if (!File.Exists(local))
                        File.WriteAllText(local, "SQL Server database " + (string)database.Attribute("Name") + " file " + file);
                }
                foreach (string folder in database.Elements("FullTextCatalog").Select(c => (string)c.Attribute("RootPath")))
                    Directory.CreateDirectory(Local(folder));
            }
        }

        public static int Main(string[] args)
        {
            Register();
            foreach (XElement instance in Instances())
                Console.WriteLine("Registered SQL Server instance {0} ({1}) with {2} databases.", (string)instance.Attribute("Name"), (string)instance.Attribute("Version"), instance.Elements("Database").Count());
            return 0;
        }
    }
}

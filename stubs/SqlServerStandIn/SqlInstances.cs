// Stand-in for the SQL Server installation on this machine: the instances and databases of
// SqlServerStandIn.xml beside this assembly, their files, and the registry values SQL Server setup
// writes for them (HKLM\SOFTWARE\Microsoft\Microsoft SQL Server: InstalledInstances and Instance
// Names\SQL). Running SqlServerStandIn.exe writes those values into this machine's registry (Mono
// keeps it in /etc/mono/registry) and creates the database files that are missing. Databases restored since
// (attached by the VSS writer) are kept in SqlServerStandIn.restored.xml beside it until the next install.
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

        public static string RestoredFile
        {
            get { return Path.Combine(Path.GetDirectoryName(DataFile), "SqlServerStandIn.restored.xml"); }
        }

        internal static IEnumerable<XElement> Instances()
        {
            XElement data = XElement.Load(DataFile);
            foreach (XElement restored in File.Exists(RestoredFile) ? XElement.Load(RestoredFile).Elements("Instance") : new XElement[0])
            {
                XElement instance = data.Elements("Instance").FirstOrDefault(i => (string)i.Attribute("Name") == (string)restored.Attribute("Name"));
                foreach (XElement database in instance == null ? new XElement[0] : restored.Elements("Database"))
                {
                    XElement same = instance.Elements("Database").FirstOrDefault(d => string.Equals((string)d.Attribute("Name"), (string)database.Attribute("Name"), StringComparison.OrdinalIgnoreCase));
                    if (same != null)
                        same.ReplaceWith(database);
                    else
                        instance.Add(database);
                }
            }
            return data.Elements("Instance");
        }

        /// <summary>
        /// Attaches a database of an instance restored from its backup: under a new name (or its own),
        /// each file moved where a new target (path, filespec, alternatepath) names, its Status Restoring
        /// or Normal (recovered).
        /// </summary>
        internal static void Attach(string serverName, string name, string newName, bool restoring, List<XElement> newTargets)
        {
            XElement instance = Find(serverName);
            XElement database = instance == null ? null : instance.Elements("Database").FirstOrDefault(d => string.Equals((string)d.Attribute("Name"), name, StringComparison.OrdinalIgnoreCase));
            if (database == null)
                return;
            database = new XElement(database);
            database.SetAttributeValue("Name", newName ?? name);
            database.SetAttributeValue("Status", restoring ? "Restoring" : "Normal");
            foreach (XAttribute file in database.Descendants().Attributes("FileName"))
            {
                int split = file.Value.LastIndexOf('\\');
                XElement target = newTargets.FirstOrDefault(t => string.Equals((string)t.Attribute("path"), file.Value.Substring(0, split), StringComparison.OrdinalIgnoreCase)
                    && ((string)t.Attribute("filespec") == "*" || string.Equals((string)t.Attribute("filespec"), file.Value.Substring(split + 1), StringComparison.OrdinalIgnoreCase)));
                if (target != null)
                    file.Value = ((string)target.Attribute("alternatepath")).TrimEnd('\\') + file.Value.Substring(split);
            }
            foreach (XAttribute folder in database.Descendants().Attributes("RootPath"))
            {
                XElement target = newTargets.FirstOrDefault(t => string.Equals((string)t.Attribute("path"), folder.Value, StringComparison.OrdinalIgnoreCase));
                if (target != null)
                    folder.Value = (string)target.Attribute("alternatepath");
            }

            XElement restored = File.Exists(RestoredFile) ? XElement.Load(RestoredFile) : new XElement("SqlServer");
            string instanceName = (string)instance.Attribute("Name");
            XElement restoredInstance = restored.Elements("Instance").FirstOrDefault(i => (string)i.Attribute("Name") == instanceName);
            if (restoredInstance == null)
                restored.Add(restoredInstance = new XElement("Instance", new XAttribute("Name", instanceName)));
            restoredInstance.Elements("Database").Where(d => string.Equals((string)d.Attribute("Name"), newName ?? name, StringComparison.OrdinalIgnoreCase)).Remove();
            restoredInstance.Add(database);
            restored.Save(RestoredFile);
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
            File.Delete(RestoredFile);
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

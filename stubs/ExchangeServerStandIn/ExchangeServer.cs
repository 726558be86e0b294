// Stands in for an Exchange 2010 server on this machine and its management shell, reached over
// WinRM at http://<this machine>/powershell with the Microsoft.Exchange shell URI. The server keeps
// the databases of ExchangeServerStandIn.xml (beside this assembly) and answers the cmdlets the
// Exchange plug-in runs: Get-ExchangeServer, Get-MailboxDatabase, Get-PublicFolderDatabase,
// Get-MailboxDatabaseCopyStatus, Mount-Database, Dismount-Database, Set-MailboxDatabase,
// Set-PublicFolderDatabase and Move-DatabasePath. Cmdlets Exchange 2010 no longer has (the 2007
// storage group ones) are unknown, as on a real 2010 server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Win32;

namespace ExchangeServerStandIn
{
    public sealed class ExchangeShell
    {
        public const string ShellUri = "http://schemas.microsoft.com/powershell/Microsoft.Exchange";
        public const string SnapIn = "Microsoft.Exchange.Management.PowerShell.E2010";

        private static readonly Mutex fileLock = new Mutex(false);

        private ExchangeShell()
        {
        }

        /// <summary> The server's data file. </summary>
        public static string DataFile
        {
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(ExchangeShell).Assembly.CodeBase).LocalPath), "ExchangeServerStandIn.xml"); }
        }

        /// <summary> The Exchange server's name: this machine's. </summary>
        public static string ServerName
        {
            get { return Environment.MachineName; }
        }

        internal static bool IsSnapIn(string name)
        {
            return string.Equals(name, SnapIn, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A remote session: the endpoint must be this machine's PowerShell virtual directory and
        /// the Exchange configuration.
        /// </summary>
        internal static ExchangeShell Connect(Uri uri, string shellUri)
        {
            string host = uri.Host;
            bool local = string.Equals(host, ServerName, StringComparison.OrdinalIgnoreCase) || string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) || host == "127.0.0.1";
            if (!local || !string.Equals(uri.AbsolutePath.TrimEnd('/'), "/powershell", StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException(string.Format("Connecting to remote server {0} failed: the WinRM client cannot reach it.", host));
            if (!string.Equals(shellUri, ShellUri, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException(string.Format("Connecting to remote server {0} failed: the session configuration {1} was not found.", host, shellUri));
            ExchangeWriter.Publish();
            return new ExchangeShell();
        }

        internal static ExchangeShell Load(IList<string> snapIns)
        {
            if (!snapIns.Any(IsSnapIn))
                throw new InvalidOperationException("No Exchange snap-in is loaded in this runspace.");
            ExchangeWriter.Publish();
            return new ExchangeShell();
        }

        /// <summary>
        /// Runs one cmdlet. Errors about the objects named (not found, wrong state) are written to
        /// errors; an unknown cmdlet or parameter throws.
        /// </summary>
        internal List<PSObject> Run(string cmdlet, IEnumerable<CommandParameter> parameters, List<PSObject> input, List<object> errors)
        {
            Dictionary<string, object> args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (CommandParameter p in parameters)
                args[p.Name] = p.Value;

            fileLock.WaitOne();
            try
            {
                XDocument doc = XDocument.Load(DataFile);
                XElement server = doc.Root;
                List<PSObject> output = new List<PSObject>();
                bool changed = false;
                switch (cmdlet.ToLowerInvariant())
                {
                    case "get-exchangeserver":
                        // Check throws an ArgumentException for any parameter outside the listed
                        // ones, so calls that pass other parameters the real cmdlets accept (for
                        // example DomainController) fail in this stub.
                        Check(cmdlet, args, "Identity", "Status");
                        // Get-ExchangeServer here can only ever return this one machine, while the
                        // real cmdlet without Identity lists every Exchange server of the
                        // organization.
                        if (!args.ContainsKey("Identity") || Matches(server, args["Identity"]))
                            output.Add(ServerObject(server));
                        else
                            errors.Add(NotFound("Exchange server", args["Identity"]));
                        break;
                    case "get-mailboxdatabase":
                    case "get-publicfolderdatabase":
                        Check(cmdlet, args, "Identity", "Server", "Status", "IncludePreExchange2010");
                        string type = cmdlet.ToLowerInvariant() == "get-mailboxdatabase" ? "Mailbox" : "PublicFolder";
                        if (args.ContainsKey("Server") && !Matches(server, args["Server"]))
                        {
                            errors.Add(NotFound("Exchange server", args["Server"]));
                            break;
                        }
                        List<XElement> found = Databases(server, type, args).ToList();
                        if (found.Count == 0 && args.ContainsKey("Identity"))
                            errors.Add(NotFound(type == "Mailbox" ? "mailbox database" : "public folder database", args["Identity"]));
                        bool status = args.ContainsKey("Status") && IsSet(args["Status"]);
                        output.AddRange(found.Select(db => DatabaseObject(server, db, status)));
                        break;
                    case "get-mailboxdatabasecopystatus":
                        // Server and Local are accepted but filter nothing, so every mailbox
                        // database (or the one named by Identity) comes back as an active copy,
                        // unlike Exchange, where they limit the copies to that server.
                        Check(cmdlet, args, "Identity", "Local", "Server");
                        List<XElement> copies = Databases(server, "Mailbox", args).ToList();
                        if (copies.Count == 0 && args.ContainsKey("Identity"))
                            errors.Add(NotFound("mailbox database copy", args["Identity"]));
                        output.AddRange(copies.Select(db => CopyStatusObject(db)));
                        break;
                    case "mount-database":
                    case "dismount-database":
                        Check(cmdlet, args, "Identity", "Force", "Confirm", "AcceptDataLoss");
                        List<XElement> targets = Databases(server, null, Required(cmdlet, args, "Identity")).ToList();
                        if (targets.Count == 0)
                        {
                            errors.Add(NotFound("database", args["Identity"]));
                            break;
                        }
                        bool mount = cmdlet.ToLowerInvariant() == "mount-database";
                        foreach (XElement db in targets)
                        {
                            if (mount && !File.Exists(Local((string)db.Attribute("EdbFilePath"))) && !(args.ContainsKey("Force") && IsSet(args["Force"])))
                            {
                                errors.Add(new ErrorRecord(new IOException(string.Format("Couldn't mount the database {0}: the database file {1} is missing.", db.Attribute("Name").Value, db.Attribute("EdbFilePath").Value)), "MountFailed", db.Attribute("Name").Value));
                                continue;
                            }
                            db.SetAttributeValue("Mounted", mount ? "true" : "false");
                            changed = true;
                        }
                        break;
                    case "set-mailboxdatabase":
                    case "set-publicfolderdatabase":
                        Check(cmdlet, args, "Identity", "AllowFileRestore", "Confirm");
                        string setType = cmdlet.ToLowerInvariant() == "set-mailboxdatabase" ? "Mailbox" : "PublicFolder";
                        List<XElement> setTargets = Databases(server, setType, Required(cmdlet, args, "Identity")).ToList();
                        if (setTargets.Count == 0)
                            errors.Add(NotFound("database", args["Identity"]));
                        foreach (XElement db in setTargets)
                        {
                            if (args.ContainsKey("AllowFileRestore"))
                            {
                                db.SetAttributeValue("AllowFileRestore", IsSet(args["AllowFileRestore"]) ? "true" : "false");
                                changed = true;
                            }
                        }
                        break;
                    case "move-databasepath":
                        Check(cmdlet, args, "Identity", "EdbFilePath", "LogFolderPath", "Confirm", "Force");
                        List<XElement> moves = Databases(server, null, Required(cmdlet, args, "Identity")).ToList();
                        if (moves.Count == 0)
                            errors.Add(NotFound("database", args["Identity"]));
                        foreach (XElement db in moves)
                        {
                            if (args.ContainsKey("EdbFilePath"))
                            {
                                MoveFile((string)db.Attribute("EdbFilePath"), args["EdbFilePath"].ToString());
                                db.SetAttributeValue("EdbFilePath", args["EdbFilePath"].ToString());
                            }
                            if (args.ContainsKey("LogFolderPath"))
                                db.SetAttributeValue("LogFolderPath", args["LogFolderPath"].ToString());
                            changed = true;
                        }
                        break;
                    default:
                        throw new CommandNotFoundException(string.Format("The term '{0}' is not recognized as the name of a cmdlet, function, script file, or operable program.", cmdlet));
                }
                if (changed)
                {
                    doc.Save(DataFile);
                    ExchangeWriter.Publish();
                }
                return output;
            }
            finally
            {
                fileLock.ReleaseMutex();
            }
        }

        /// <summary>
        /// A path of the server (e.g. E:\Exchange\DB01\x.edb) on this machine: under the folder of
        /// the data file, each drive a folder ("E:"), as a program running there with MONO_IOMAP=all
        /// sees the Windows path.
        /// </summary>
        public static string Local(string windowsPath)
        {
            return Local(windowsPath, Path.GetDirectoryName(DataFile));
        }

        private static string Local(string windowsPath, string folder)
        {
            string[] parts = windowsPath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            return Path.Combine(folder, Path.Combine(parts));
        }

        /// <summary>
        /// Installs the server into a program folder (where ExchangeServerStandIn.xml is): writes the
        /// registry values Exchange 2010 setup writes (HKLM\SOFTWARE\Microsoft\ExchangeServer\v14\Setup)
        /// and creates each database's file and its first log and checkpoint files where missing.
        /// </summary>
        public static void Install(string folder)
        {
            using (RegistryKey setup = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\ExchangeServer\v14\Setup"))
            {
                setup.SetValue("MsiInstallPath", @"C:\Program Files\Microsoft\Exchange Server\V14\");
                setup.SetValue("MsiProductMajor", 14);
            }
            foreach (XElement db in XElement.Load(Path.Combine(folder, "ExchangeServerStandIn.xml")).Elements("Database"))
            {
                string edb = Local((string)db.Attribute("EdbFilePath"), folder);
                string logs = Local((string)db.Attribute("LogFolderPath"), folder);
                string prefix = (string)db.Attribute("LogFilePrefix");
                Directory.CreateDirectory(Path.GetDirectoryName(edb));
                Directory.CreateDirectory(logs);
                if (!File.Exists(edb))
                    File.WriteAllText(edb, "Exchange database " + (string)db.Attribute("Name") + " " + (string)db.Attribute("Guid"));
                foreach (string file in new[] { prefix + ".log", prefix + ".chk" })
                {
                    if (!File.Exists(Path.Combine(logs, file)))
                        File.WriteAllText(Path.Combine(logs, file), (string)db.Attribute("Name") + " " + file);
                }
            }
        }

        private static void MoveFile(string from, string to)
        {
            string source = Local(from);
            string target = Local(to);
            if (File.Exists(source) && source != target)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Move(source, target);
            }
        }

        private static void Check(string cmdlet, Dictionary<string, object> args, params string[] known)
        {
            foreach (string name in args.Keys)
            {
                if (!known.Contains(name, StringComparer.OrdinalIgnoreCase))
                    throw new ArgumentException(string.Format("{0}: a parameter cannot be found that matches parameter name '{1}'.", cmdlet, name));
            }
        }

        private static Dictionary<string, object> Required(string cmdlet, Dictionary<string, object> args, string name)
        {
            if (!args.ContainsKey(name) || args[name] == null)
                throw new ArgumentException(string.Format("{0}: cannot bind argument to parameter '{1}' because it is null.", cmdlet, name));
            return args;
        }

        private static bool IsSet(object value)
        {
            if (value is SwitchParameter)
                return ((SwitchParameter)value).IsPresent;
            if (value is bool)
                return (bool)value;
            bool parsed;
            return value != null && bool.TryParse(value.ToString(), out parsed) && parsed;
        }

        private static bool Matches(XElement server, object identity)
        {
            return string.Equals(identity == null ? null : identity.ToString(), ServerName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Databases of a type (null: any) named by Identity ("Name", "SERVER\Name", or the GUID);
        /// all of them when no Identity is given.
        /// </summary>
        private static IEnumerable<XElement> Databases(XElement server, string type, Dictionary<string, object> args)
        {
            string identity = args.ContainsKey("Identity") && args["Identity"] != null ? args["Identity"].ToString() : null;
            foreach (XElement db in server.Elements("Database"))
            {
                if (type != null && (string)db.Attribute("Type") != type)
                    continue;
                if (identity != null)
                {
                    string name = (string)db.Attribute("Name");
                    bool match = string.Equals(identity, name, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(identity, ServerName + "\\" + name, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(identity, name + "\\" + ServerName, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(identity, (string)db.Attribute("Guid"), StringComparison.OrdinalIgnoreCase);
                    if (!match)
                        continue;
                }
                yield return db;
            }
        }

        private static ErrorRecord NotFound(string what, object identity)
        {
            return new ErrorRecord(new InvalidOperationException(string.Format("The operation couldn't be performed because object '{0}' couldn't be found on '{1}' ({2}).", identity, ServerName, what)), "ManagementObjectNotFound", identity);
        }

        private static PSObject Bag(params object[] nameValues)
        {
            PSObject o = new PSObject();
            for (int i = 0; i < nameValues.Length; i += 2)
                o.Properties.Add(new PSPropertyInfo((string)nameValues[i], nameValues[i + 1]));
            return o;
        }

        private static string ServerDN(XElement server)
        {
            return string.Format("CN={0},CN=Servers,CN={1},CN=Administrative Groups,CN={2},CN=Microsoft Exchange,CN=Services,CN=Configuration,{3}",
                ServerName, (string)server.Attribute("AdministrativeGroup"), (string)server.Attribute("Organization"), (string)server.Attribute("Domain"));
        }

        private static PSObject ServerObject(XElement server)
        {
            return Bag("Name", ServerName,
                "Identity", Bag("Name", ServerName, "DistinguishedName", ServerDN(server)),
                "AdminDisplayVersion", (string)server.Attribute("AdminDisplayVersion"),
                "ServerRole", "Mailbox",
                "IsMailboxServer", true,
                "Fqdn", ServerName);
        }

        private static PSObject DatabaseObject(XElement server, XElement db, bool status)
        {
            string name = (string)db.Attribute("Name");
            string dn = string.Format("CN={0},CN=Databases,CN={1},CN=Administrative Groups,CN={2},CN=Microsoft Exchange,CN=Services,CN=Configuration,{3}",
                name, (string)server.Attribute("AdministrativeGroup"), (string)server.Attribute("Organization"), (string)server.Attribute("Domain"));
            return Bag("Name", name,
                "Identity", Bag("Name", name, "DistinguishedName", dn),
                "Guid", new Guid((string)db.Attribute("Guid")),
                "Server", ServerName,
                "ServerName", ServerName,
                "MasterServerOrAvailabilityGroup", ServerName,
                "EdbFilePath", (string)db.Attribute("EdbFilePath"),
                "LogFolderPath", (string)db.Attribute("LogFolderPath"),
                "LogFilePrefix", (string)db.Attribute("LogFilePrefix"),
                "AllowFileRestore", (bool)db.Attribute("AllowFileRestore"),
                "Recovery", false,
                // Mounted is filled only with -Status, as the shell does.
                "Mounted", status ? (object)(bool)db.Attribute("Mounted") : null);
        }

        private static PSObject CopyStatusObject(XElement db)
        {
            string name = (string)db.Attribute("Name");
            bool mounted = (bool)db.Attribute("Mounted");
            return Bag("Name", name + "\\" + ServerName,
                "Identity", name + "\\" + ServerName,
                "DatabaseName", name,
                "MailboxServer", ServerName,
                "ActiveCopy", true,
                "Status", mounted ? "Mounted" : "Dismounted");
        }
    }
}

// Stand-in for the storage array: the tables it keeps (controllers, system, licence features, users, volumes and
// folders, replays (PITC) and view volumes, consistency groups, mappings and mapping profiles, servers and HBAs,
// SCSI logical units, local ports, async replications, background processes) and the XML commands that read and
// change them. Numbers that name enum members are the ones 005_StorageCenterAPI's definitions give them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace StorageArrayStandIn
{
    public sealed class ArrayState
    {
        // Error codes as 005's StorageCenterAPI.XML.ErrorCode numbers them.
        public const int NoError = 0, XMLException = 1, NotLoggedOn = 3, BadSessionHandle = 4, ApplicationSpecific = 5;
        // Other shared numbers: SnapshotType, PITCState, AdminStatus, BPManagerProcessState, Subsystem.
        const string DynamicWrite = "1", PitcView = "3", PitcCreated = "1", AdminEnable = "1";
        const string BPComplete = "5", BPFailed = "6", Virtualization = "15";

        sealed class Table
        {
            public string XmlKey;
            public string[] Keys;
            public List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();
        }

        sealed class CommandError : Exception
        {
            public readonly int Code;
            public CommandError(int code, string message) : base(message) { Code = code; }
        }

        readonly object sync = new object();
        readonly string user, password;
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        readonly Dictionary<string, Table> tables = new Dictionary<string, Table>();
        uint nextIndex = 100, nextDeviceId = 1000, nextSyncId = 1;

        public uint SerialNumber { get; private set; }

        public ArrayState(string user, string password, uint serialNumber = 64210)
        {
            this.user = user;
            this.password = password;
            SerialNumber = serialNumber;

            Define("CONTROLLER", "Controller", "Index");
            Define("SYSTEM", "System", "SystemSN");
            Define("LICENSEFEATURE", "LicenseFeature", "Feature");
            Define("USER", "MCUser", "Index");
            Define("VOLUME", "Volume", "Index");
            Define("VOLUME_FOLDER", "VolumeFolder", "Index");
            Define("VOLUME_GLOBAL", "Global");
            Define("HYPERVOLUME", "HyperVolume", "Index");
            Define("PITC", "PITC", "History", "Index");
            Define("PITCRULEGROUP", "PITCRuleGroup", "Index");
            Define("PITCVOLUMERULEGROUP", "PITCVolumeRuleGroup", "GroupIndex", "VolumeIndex");
            Define("SCSIT", "LogicalUnits", "Instance", "MibDevice", "LU");
            Define("MAPPING", "MapZones", "Instance", "MibDevice", "MZIndex");
            Define("MAPPINGPROFILE", "MappingProfile", "Index");
            Define("MAPPINGSERVER", "MappingServer", "Index");
            Define("SERVER", "Server", "Index");
            Define("MAPPINGREMOTEPERSONALITY", "MappingRemotePersonality", "Index");
            Define("SERVER_WWNAME", "WWName", "Index");
            Define("SERVER_FOLDER", "ServerFolder", "Index");
            Define("RMLOCALPORT", "RMLocalPort", "Index");
            Define("ASYNCREPLICATION", "AsyncReplication", "Index");
            Define("BPMON", "BPManager", "ControllerIndex", "Index");

            string sn = SerialNumber.ToString(CultureInfo.InvariantCulture);
            for (int c = 1; c <= 2; c++)
            {
                Add("CONTROLLER", "Index", c.ToString(), "Name", "Controller " + c, "HardwareSN", (SerialNumber * 10 + (uint)c).ToString(),
                    "SystemSN", sn, "Leader", c == 1 ? "1" : "0", "VersionMajor", "6", "VersionMinor", "7", "VersionPatch", "30", "VersionBuild", "1");
                Add("RMLOCALPORT", "Index", (10 + c).ToString(), "ControllerIndex", c.ToString(), "DevType", "2", "Usage", "1", "Network", "1",
                    "GroupId", "1", "NameStr", "iqn.2002-03.standin:" + sn + "." + c);
            }
            Add("SYSTEM", "SystemSN", sn, "Name", "Storage Center " + sn, "VersionMajor", "6", "VersionMinor", "7");
            // Data Instant Replay (feature 13) is the array's replay feature; no licence of the backup product is held here.
            Add("LICENSEFEATURE", "Feature", "13", "Name", "Data Instant Replay", "Enabled", "1");
            Add("LICENSEFEATURE", "Feature", "64", "Name", "Application Protection Manager", "Enabled", "0");
            Add("USER", "Index", "1", "Name", user, "UserPrivileges", "1", "Enabled", "1");
            Add("VOLUME_GLOBAL", "Index", "1", "SCSIVPDSystemID", sn);

            string host = Environment.MachineName;
            foreach (string t in new[] { "MAPPINGSERVER", "SERVER" })
                Add(t, "Index", "1", "Name", host, "IPAddress", "127.0.0.1", "ParentFolder", "0", "OSName", "Windows 2012", "Parent", "0", "ServerType", "1");
            foreach (string t in new[] { "MAPPINGREMOTEPERSONALITY", "SERVER_WWNAME" })
                Add(t, "Index", "1", "ServerID", "1", "PortType", "3", "PortWWN", "iqn.1991-05.com.microsoft:" + host.ToLowerInvariant());
        }

        /// <summary>
        /// The array that a machine's disks name (the Windows storage stand-in's data file): the serial (SSN) of their
        /// OperDefinition, holding each disk's volume (VOL, VolName) with the LUN serial SSN-VOL the disk reports.
        /// </summary>
        public static ArrayState OfDisks(string user, string password, string disksFile)
        {
            var disks = XElement.Load(disksFile).Elements("Disk")
                .Select(d => ((string)d.Attribute("OperDefinition") ?? "").Split('|').Where(p => p.Contains(':')).ToDictionary(p => p.Split(':')[0], p => p.Substring(p.IndexOf(':') + 1)))
                .Where(d => d.ContainsKey("SSN") && d.ContainsKey("VOL")).ToList();
            var array = new ArrayState(user, password, uint.Parse(disks[0]["SSN"]));
            foreach (var disk in disks)
            {
                var volume = array.Create("VOLUME", new Dictionary<string, string> { { "Index", disk["VOL"] }, { "Name", disk["VolName"] }, { "ExpandBlockCount", "2097152" } });
                array.Method("VOLUME", "SetSCSIVPD", volume, new Dictionary<string, string> { { "SCSIVPDDeviceID", disk["VOL"] }, { "SCSIVPDSystemID", disk["SSN"] } });
            }
            return array;
        }

        void Define(string type, string xmlKey, params string[] keys)
        {
            tables[type] = new Table { XmlKey = xmlKey, Keys = keys };
        }

        Dictionary<string, string> Add(string type, params string[] pairs)
        {
            var row = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                row[pairs[i]] = pairs[i + 1];
            tables[type].Rows.Add(row);
            return row;
        }

        /// <summary>Answers one posted XML message.</summary>
        public string Handle(string body)
        {
            lock (sync)
            {
                XmlDocument doc = new XmlDocument { XmlResolver = null };
                try { doc.LoadXml(body); }
                catch (XmlException e) { return Reply(XMLException, "Malformed request: " + e.Message, null); }

                XmlElement root = doc.DocumentElement;
                XmlElement cmd = root["cmd"];
                if (cmd == null)
                    return Reply(XMLException, "No command", null);
                string name = Text(cmd, "cmdname"), type = Text(cmd, "cmdtype") ?? "";

                if (type == "TYPE_PING")
                    return Reply(NoError, "", null);
                if (type == "TYPE_SESSION")
                    return Session(name, cmd, Text(root, "sessionhandle"));

                string key = Text(root, "sessionKey");
                if (key == null)
                    return Reply(NotLoggedOn, "Not logged on", null);
                if (!sessions.ContainsKey(key))
                    return Reply(BadSessionHandle, "Session key is not valid", null);

                string result;
                try
                {
                    result = Reply(NoError, "", Run(name, type.Substring(Math.Min(5, type.Length)), Text(cmd, "cmdmethod"), cmd, sessions[key]));
                }
                catch (CommandError e)
                {
                    result = Reply(e.Code, e.Message, null);
                }

                if (Text(root, "syncmode") != "2")
                    return result;

                // Asynchronous: the result is kept in the background-process table, found by its sync id.
                uint syncId = nextSyncId++;
                bool failed = result.IndexOf("<errcode>0</errcode>", StringComparison.Ordinal) < 0;
                Add("BPMON", "ControllerIndex", "1", "Index", (nextIndex++).ToString(), "ProcessExternID", syncId.ToString(),
                    "ProcessTag", "Async Command", "ProcessName", Text(root, "syncname") ?? "", "ProcessState", failed ? BPFailed : BPComplete,
                    "AsyncXml", result.Replace("&", "&amp;").Replace("<", "&lt;"));
                return Reply(NoError, "", "<syncid>" + syncId + "</syncid>\n");
            }
        }

        string Session(string name, XmlElement cmd, string handle)
        {
            if (name == "NAME_OPEN")
            {
                XmlElement obj = cmd["object"];
                if (obj == null || Text(obj, "username") != user || Text(obj, "userpassword") != password)
                    return Reply(NotLoggedOn, "Invalid user name or password", null);
                string key = SerialNumber + "|" + Guid.NewGuid().ToString("N");
                sessions[key] = user;
                return Reply(NoError, "", "<session>\n<key>" + key + "</key>\n</session>\n");
            }
            if (name == "NAME_CLOSE")
            {
                foreach (string k in sessions.Keys.Where(k => k.EndsWith("|" + handle)).ToList())
                    sessions.Remove(k);
                return Reply(NoError, "", null);
            }
            return Reply(ApplicationSpecific, "Unknown session command " + name, null);
        }

        string Run(string name, string type, string method, XmlElement cmd, string sessionUser)
        {
            Table table;
            if (!tables.TryGetValue(type, out table))
            {
                if (name == "NAME_GETBULK")
                    return ""; // a table this array keeps nothing in
                throw new CommandError(ApplicationSpecific, "Unknown object type " + type);
            }
            List<KeyValuePair<string, string>> values = Values(cmd["object"]);

            switch (name)
            {
                case "NAME_GET":
                    return Xml(table, Find(type, values.Where(v => v.Value.Length > 0)));
                case "NAME_GETBULK":
                    return string.Concat(table.Rows.Where(r => Matches(r, cmd["filter"])).Select(r => Xml(table, r)));
                case "NAME_CREATE":
                    return Xml(table, Create(type, values.ToDictionary(v => v.Key, v => v.Value)));
                case "NAME_MODIFY":
                {
                    Dictionary<string, string> row = Find(type, values.Where(v => table.Keys.Contains(v.Key)));
                    foreach (var v in values.Where(v => !table.Keys.Contains(v.Key)))
                        row[v.Key] = v.Value;
                    return Xml(table, row);
                }
                case "NAME_DELETE":
                    Delete(type, Find(type, values.Where(v => table.Keys.Contains(v.Key))));
                    return "";
                case "NAME_METHOD":
                    return Method(type, method, Find(type, values.Where(v => table.Keys.Contains(v.Key))),
                        values.Where(v => !table.Keys.Contains(v.Key)).ToDictionary(v => v.Key, v => v.Value));
                case "NAME_WHOAMI":
                    return Xml(table, table.Rows.First(r => r["Name"] == sessionUser));
                case "NAME_ATABLE":
                    return "<" + table.XmlKey + ">" + (type == "PITC" ? "<row><Name>UserStr</Name><Length>64</Length></row>" : "") + "</" + table.XmlKey + ">\n";
            }
            throw new CommandError(ApplicationSpecific, "Unknown command " + name);
        }

        Dictionary<string, string> Find(string type, IEnumerable<KeyValuePair<string, string>> keys)
        {
            var k = keys.ToList();
            Dictionary<string, string> row = tables[type].Rows.FirstOrDefault(r => k.All(p => Get(r, p.Key) == p.Value));
            if (row == null)
                throw new CommandError(ApplicationSpecific, "Object not found: " + type + " " + string.Join(", ", k.Select(p => p.Key + "=" + p.Value)));
            return row;
        }

        Dictionary<string, string> Create(string type, Dictionary<string, string> values)
        {
            Table table = tables[type];
            var row = new Dictionary<string, string>(values);
            string index = (nextIndex++).ToString();
            foreach (string key in table.Keys)
                if (!row.ContainsKey(key))
                    row[key] = key == "Index" || key == "MZIndex" ? index : "1";

            switch (type)
            {
                case "VOLUME":
                    NewVolume(row, Get(row, "SnapshotType") == "" ? DynamicWrite : row["SnapshotType"]);
                    break;
                case "VOLUME_FOLDER":
                case "SERVER_FOLDER":
                    Default(row, "ParentFolder", "0");
                    Default(row, "Notes", "");
                    break;
                case "MAPPINGPROFILE":
                    NewMappingProfile(row);
                    break;
                case "PITCVOLUMERULEGROUP":
                    Find("VOLUME", Pair("Index", Get(row, "VolumeIndex")));
                    Find("PITCRULEGROUP", Pair("Index", Get(row, "GroupIndex")));
                    break;
            }
            table.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// A volume here is only a table row with a logical unit row beside it, and no space is set
        /// aside for its ExpandBlockCount blocks, while a real array backs each volume it creates
        /// with disk space.
        /// </summary>
        void NewVolume(Dictionary<string, string> row, string snapshotType)
        {
            string index = row["Index"];
            row["SnapshotType"] = snapshotType;
            Default(row, "Name", "Volume " + index);
            Default(row, "Notes", "");
            Default(row, "ParentFolder", "0");
            Default(row, "AdminStatus", AdminEnable);
            row["ActivePitcIndex"] = "0";
            row["SnapshotHistoryIndex"] = index;
            row["SCSIVPDDeviceID"] = (nextDeviceId++).ToString();
            row["SCSIVPDSystemID"] = SerialNumber.ToString();
            Default(row, "ConfigSize", Get(row, "ExpandBlockCount"));
            // The logical unit the volume shows to hosts, looked up by serial number.
            Add("SCSIT", "Instance", "1", "MibDevice", index, "LU", index, "DeviceID", row["SCSIVPDDeviceID"], "LLDeviceID", index,
                "LLSubsystemID", Virtualization, "ProductRev", "0607", "SerialNumber", Serial(row));
        }

        string Serial(Dictionary<string, string> volume)
        {
            return string.Format("{0:x8}-{1:x8}", uint.Parse(volume["SCSIVPDSystemID"]), uint.Parse(volume["SCSIVPDDeviceID"]));
        }

        void NewMappingProfile(Dictionary<string, string> row)
        {
            Dictionary<string, string> volume = Find("VOLUME", Pair("Index", Get(row, "Volume")));
            string server = Get(row, "Server");
            Find("MAPPINGSERVER", Pair("Index", server));

            // LUNAssignment (AssignmentPreference): 0 any, 1 preferred else first free, 2 preferred only.
            var used = new HashSet<int>(tables["MAPPINGPROFILE"].Rows.Where(p => p["Server"] == server).Select(p => int.Parse(p["LUNActual"])));
            int lun;
            string assignment = Get(row, "LUNAssignment");
            if (assignment != "0" && int.TryParse(Get(row, "LUNPreferred"), out lun) && !used.Contains(lun))
            { }
            else if (assignment == "2")
                throw new CommandError(ApplicationSpecific, "LUN " + Get(row, "LUNPreferred") + " is in use on server " + server);
            else
                for (lun = 1; used.Contains(lun); lun++) { }
            row["LUNActual"] = lun.ToString();
            Default(row, "WriteProtect", "0");

            // One mapping zone per host port of the server, through the first primary front-end port.
            Dictionary<string, string> local = tables["RMLOCALPORT"].Rows.First(p => p["Usage"] == "1");
            foreach (var hba in tables["MAPPINGREMOTEPERSONALITY"].Rows.Where(p => p["ServerID"] == server))
                Add("MAPPING", "Instance", "1", "MibDevice", volume["Index"], "MZIndex", (nextIndex++).ToString(), "VolumeId", volume["Index"],
                    "ServerId", server, "LUN", row["LUNActual"], "LocalPort", local["NameStr"], "RemotePort", hba["Index"], "RemotePortWWNStr", hba["PortWWN"],
                    "ProfileIndex", row["Index"], "SubsystemId", Virtualization, "WriteProtect", row["WriteProtect"]);
        }

        void Delete(string type, Dictionary<string, string> row)
        {
            switch (type)
            {
                case "VOLUME":
                    if (tables["MAPPINGPROFILE"].Rows.Any(p => p["Volume"] == row["Index"]))
                        throw new CommandError(ApplicationSpecific, "Volume " + row["Index"] + " is mapped");
                    tables["SCSIT"].Rows.RemoveAll(r => r["LLDeviceID"] == row["Index"]);
                    tables["PITC"].Rows.RemoveAll(r => r["History"] == row["SnapshotHistoryIndex"] && r["CreateVolumeIndex"] == row["Index"]);
                    tables["PITCVOLUMERULEGROUP"].Rows.RemoveAll(r => r["VolumeIndex"] == row["Index"]);
                    break;
                case "PITC":
                    string view = Get(row, "ViewVolumeIndex");
                    if (view != "0" && view != "" && tables["VOLUME"].Rows.Any(v => v["Index"] == view))
                        throw new CommandError(ApplicationSpecific, "Replay " + row["Index"] + " has view volume " + view);
                    break;
                case "MAPPINGPROFILE":
                    tables["MAPPING"].Rows.RemoveAll(r => r["ProfileIndex"] == row["Index"]);
                    break;
                case "MAPPING":
                    // The last mapping zone of a profile takes the profile with it.
                    if (!tables["MAPPING"].Rows.Any(r => r != row && r["ProfileIndex"] == row["ProfileIndex"]))
                        tables["MAPPINGPROFILE"].Rows.RemoveAll(p => p["Index"] == row["ProfileIndex"]);
                    break;
                case "PITCRULEGROUP":
                    tables["PITCVOLUMERULEGROUP"].Rows.RemoveAll(r => r["GroupIndex"] == row["Index"]);
                    break;
            }
            tables[type].Rows.Remove(row);
        }

        string Method(string type, string method, Dictionary<string, string> row, Dictionary<string, string> args)
        {
            switch (type + "." + method)
            {
                case "VOLUME.Pitc":
                    return Xml(tables["PITC"], Freeze(row, Get(args, "FreezePitcUserStr"), Get(args, "FreezePitcAppIdStr"), Get(args, "FreezePitcTimeToLive")));
                case "VOLUME.PreparePitc":
                    row["PitcPrepared"] = "1";
                    return "";
                case "VOLUME.UnpreparePitc":
                    row["PitcPrepared"] = "0";
                    return "";
                case "VOLUME.AttachPitc":
                    Find("PITC", Pair("Index", Get(args, "PitcIndex")));
                    row["AttachedPitcIndex"] = args["PitcIndex"];
                    return Xml(tables["VOLUME"], row);
                case "VOLUME.SetSCSIVPD":
                    row["SCSIVPDDeviceID"] = Get(args, "SCSIVPDDeviceID");
                    row["SCSIVPDSystemID"] = Get(args, "SCSIVPDSystemID");
                    tables["SCSIT"].Rows.Where(r => r["LLDeviceID"] == row["Index"]).ToList().ForEach(r => { r["DeviceID"] = row["SCSIVPDDeviceID"]; r["SerialNumber"] = Serial(row); });
                    return Xml(tables["VOLUME"], row);
                case "VOLUME_GLOBAL.GetSCSIVPD":
                    row["SCSIVPDDeviceID"] = (nextDeviceId++).ToString();
                    return Xml(tables["VOLUME_GLOBAL"], row);
                case "PITC.CreateView":
                {
                    Dictionary<string, string> source = Find("VOLUME", Pair("Index", row["CreateVolumeIndex"]));
                    var view = new Dictionary<string, string> { { "Index", (nextIndex++).ToString() }, { "Name", "View of " + source["Name"] + " replay " + row["Index"] } };
                    view["ParentFolder"] = source["ParentFolder"];
                    view["ConfigSize"] = Get(source, "ConfigSize");
                    NewVolume(view, PitcView);
                    view["ViewOfPitcIndex"] = row["Index"];
                    // A view's writes go to an active replay whose parent is the replay it shows.
                    view["SnapshotHistoryIndex"] = row["History"];
                    view["ActivePitcIndex"] = Add("PITC", "History", row["History"], "Index", (nextIndex++).ToString(), "CreateVolumeIndex", view["Index"],
                        "ParentIndex", row["Index"], "State", PitcCreated, "ViewVolumeIndex", "0")["Index"];
                    tables["VOLUME"].Rows.Add(view);
                    row["ViewVolumeIndex"] = view["Index"];
                    return Xml(tables["PITC"], row);
                }
                case "PITCRULEGROUP.FreezePitc":
                {
                    var members = tables["PITCVOLUMERULEGROUP"].Rows.Where(m => m["GroupIndex"] == row["Index"]).ToList();
                    var replays = members.Select(m => Freeze(Find("VOLUME", Pair("Index", m["VolumeIndex"])), Get(args, "Notes"), Get(args, "AppIdStr"), Get(args, "TimeToLive"))).ToList();
                    return string.Concat(replays.Select(p => Xml(tables["PITC"], p)));
                }
                case "PITCRULEGROUP.PreparePitc":
                case "PITCRULEGROUP.UnpreparePitc":
                    row["PitcPrepared"] = method == "PreparePitc" ? "1" : "0";
                    return "";
            }
            throw new CommandError(ApplicationSpecific, "Unknown method " + method + " on " + type);
        }

        /// <summary>
        /// A replay here is only a new PITC row that becomes the volume's active one: no blocks are
        /// kept, so a view volume made from it holds no data, while a real array's replay keeps the
        /// volume's contents as they were when it was frozen.
        /// </summary>
        Dictionary<string, string> Freeze(Dictionary<string, string> volume, string userStr, string appIdStr, string timeToLive)
        {
            DateTime now = DateTime.Now;
            int minutes;
            var pitc = Add("PITC", "History", volume["SnapshotHistoryIndex"], "Index", (nextIndex++).ToString(), "CreateVolumeIndex", volume["Index"],
                "ParentIndex", volume["ActivePitcIndex"], "State", PitcCreated, "UserStr", userStr, "AppIdStr", appIdStr, "ViewVolumeIndex", "0",
                "FreezeTime", now.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.GetCultureInfo("en-US")),
                "ExpireTime", int.TryParse(timeToLive, out minutes) && minutes > 0 ? now.AddMinutes(minutes).ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.GetCultureInfo("en-US")) : "");
            volume["ActivePitcIndex"] = pitc["Index"];
            return pitc;
        }

        static bool Matches(Dictionary<string, string> row, XmlElement filter)
        {
            if (filter == null)
                return true;
            foreach (XmlElement f in filter.ChildNodes.OfType<XmlElement>())
            {
                XmlElement comparison = f["Comparison"];
                string value = string.Concat(f.ChildNodes.OfType<XmlText>().Select(t => t.Value)).Trim();
                string actual = Get(row, f.Name);
                bool ok;
                switch (comparison == null ? "" : comparison.InnerText)
                {
                    case "!=": ok = actual != value; break;
                    case "=~": ok = Regex.IsMatch(actual, value, RegexOptions.IgnoreCase); break;
                    case "!~": ok = !Regex.IsMatch(actual, value, RegexOptions.IgnoreCase); break;
                    default: ok = actual == value; break;
                }
                if (!ok)
                    return false;
            }
            return true;
        }

        static List<KeyValuePair<string, string>> Values(XmlElement obj)
        {
            if (obj == null)
                return new List<KeyValuePair<string, string>>();
            return obj.ChildNodes.OfType<XmlElement>().Select(e => new KeyValuePair<string, string>(e.Name, e.InnerText)).ToList();
        }

        static IEnumerable<KeyValuePair<string, string>> Pair(string key, string value)
        {
            return new[] { new KeyValuePair<string, string>(key, value) };
        }

        static string Get(Dictionary<string, string> row, string key)
        {
            string v;
            return row.TryGetValue(key, out v) && v != null ? v : "";
        }

        static void Default(Dictionary<string, string> row, string key, string value)
        {
            if (!row.ContainsKey(key))
                row[key] = value;
        }

        static string Text(XmlElement parent, string name)
        {
            XmlElement e = parent[name];
            return e == null ? null : e.InnerText;
        }

        static string Xml(Table table, Dictionary<string, string> row)
        {
            var sb = new StringBuilder();
            sb.Append('<').Append(table.XmlKey).Append(">\n");
            foreach (var kv in row)
                sb.AppendFormat("<{0}>{1}</{0}>\n", kv.Key, SecurityElement.Escape(kv.Value));
            sb.Append("</").Append(table.XmlKey).Append(">\n");
            return sb.ToString();
        }

        static string Reply(int code, string message, string content)
        {
            return string.Format("<xml>\n<errcode>{0}</errcode>\n<errmsg>{1}</errmsg>\n{2}</xml>", code, SecurityElement.Escape(message), content ?? "");
        }
    }
}

// Stand-in for a Hyper-V host and its WMI provider (namespace root\virtualization\v2) on machines
// that are not Windows. It holds the virtual machines of HyperVStandIn.xml (beside this assembly)
// with their state and files (it makes the files missing when it first reads the machines), answers
// WQL queries and the Msvm_KvpExchangeComponent association for the Msvm_* classes below, and carries
// out Msvm_ComputerSystem.RequestStateChange (2 = turn on, 3 = turn off). The state lives in this
// process: it starts as the data file says.
// It also plays the host's Hyper-V VSS writer: its metadata document (one component per VM, named by
// the VM's id, with the VM's files) is registered with the VSS stand-in (WindowsVssStandIn.WriterSource,
// found by name) when the machines are first read, and again whenever a VM's state changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using HyperVStandIn.Management;
using ReplayManagerCommon.Utils;
using WindowsVssStandIn;

namespace HyperVStandIn
{
    /// <summary>
    /// A virtual machine of the stand-in host, as it is at the moment it was read.
    /// </summary>
    public class VirtualSystem
    {
        /// <summary>Msvm_ComputerSystem.Name: the VM's GUID, upper case.</summary>
        public string Id { get; internal set; }

        /// <summary>Msvm_ComputerSystem.ElementName: the name shown for the VM.</summary>
        public string Name { get; internal set; }

        /// <summary>2 = running, 3 = off.</summary>
        public ushort EnabledState { get; internal set; }

        public bool Running
        {
            get { return EnabledState == HyperVHost.Enabled; }
        }

        /// <summary>The VM's configuration and virtual hard disk files.</summary>
        public IList<string> Files { get; internal set; }

        internal string DnsName;
        internal string OSName;
        internal string OSVersion;
        internal string CSDVersion;

        internal VirtualSystem Copy()
        {
            VirtualSystem copy = (VirtualSystem)MemberwiseClone();
            copy.Files = new List<string>(Files).AsReadOnly();
            return copy;
        }
    }

    public static class HyperVHost
    {
        public const string Namespace = @"root\virtualization\v2";

        internal const ushort Enabled = 2;
        internal const ushort Disabled = 3;

        private const string ComputerSystem = "Msvm_ComputerSystem";
        private const string ManagementService = "Msvm_VirtualSystemManagementService";
        private const string KvpExchangeComponent = "Msvm_KvpExchangeComponent";

        // WMI method return values.
        private const uint Completed = 0;
        private const uint NotSupported = 0x8002;
        private const uint InvalidParameter = 0x8005;
        private const uint InvalidState = 0x8007;

        public const string WriterName = "Microsoft Hyper-V VSS Writer";
        private static readonly Guid WriterId = new Guid("66841cd4-6ded-4f4b-8f17-fd23f8ddc3de");
        private static readonly Guid WriterInstanceId = Guid.NewGuid();

        private static readonly object sync = new object();
        private static List<VirtualSystem> machines;
        private static string registeredWriterDocument;

        private static readonly Regex wql = new Regex(
            @"^\s*select\s+(?<props>.+?)\s+from\s+(?<class>\w+)(\s+where\s+(?<prop>\w+)\s*(?<op>=|<>|!=)\s*'(?<value>(?:[^'\\]|\\.)*)')?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public static string DataFile
        {
            // CodeBase, not Location: a shadow-copied assembly still finds the data file where it was installed.
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(HyperVHost).Assembly.CodeBase).LocalPath), "HyperVStandIn.xml"); }
        }

        /// <summary>The host computer system's name: this machine.</summary>
        public static string HostName
        {
            get { return Environment.MachineName; }
        }

        /// <summary>
        /// The host's virtual machines as they are now.
        /// </summary>
        public static IList<VirtualSystem> VirtualMachines
        {
            get
            {
                lock (sync)
                {
                    return Machines().Select(m => m.Copy()).ToList().AsReadOnly();
                }
            }
        }

        private static List<VirtualSystem> Machines()
        {
            if (machines == null)
            {
                machines = XElement.Load(DataFile).Elements("VirtualMachine").Select(vm => new VirtualSystem()
                {
                    Id = ((string)vm.Attribute("Id")).ToUpperInvariant(),
                    Name = (string)vm.Attribute("Name"),
                    EnabledState = (ushort)(int)vm.Attribute("EnabledState"),
                    DnsName = (string)vm.Attribute("DnsName") ?? string.Empty,
                    OSName = (string)vm.Attribute("OSName") ?? string.Empty,
                    OSVersion = (string)vm.Attribute("OSVersion") ?? string.Empty,
                    CSDVersion = (string)vm.Attribute("CSDVersion") ?? string.Empty,
                    Files = vm.Elements("File").Select(f => (string)f.Attribute("Path")).ToList()
                }).ToList();
                // The host holds its machines' files: those missing are made.
                foreach (VirtualSystem vm in machines)
                {
                    foreach (string file in vm.Files.Select(Local).Where(f => !File.Exists(f)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(file));
                        File.WriteAllText(file, vm.Name + " " + Path.GetFileName(file));
                    }
                }
                PublishWriter();
            }
            return machines;
        }

        /// <summary>
        /// A file of a VM on this machine: on a drive, under the folder of the data file (E:\ is the folder
        /// "E:" there); on a share, where Mono with MONO_IOMAP=all reads it (\\tmp\hyperv is /tmp/hyperv).
        /// </summary>
        private static string Local(string path)
        {
            string[] parts = path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            return WindowsUtil.IsUNCPath(path) ? "/" + string.Join("/", parts) : Path.Combine(Path.GetDirectoryName(DataFile), Path.Combine(parts));
        }

        /// <summary>
        /// The Hyper-V VSS writer's metadata document as VSS hands it to a requestor: one file-group component
        /// per VM, named by its id, captioned "Online\name" while it runs and "Offline\name" while it is off,
        /// with a descriptor for each of its files.
        /// </summary>
        public static string WriterMetadataDocument()
        {
            lock (sync)
            {
                WriterDocument document = new WriterDocument(WriterName, WriterId, WriterInstanceId, string.Empty);
                foreach (VirtualSystem vm in Machines())
                {
                    XElement component = document.Component(WriterDocument.FileGroup, string.Empty, vm.Id, (vm.Running ? @"Online\" : @"Offline\") + vm.Name);
                    foreach (string file in vm.Files)
                        WriterDocument.File(component, WriterDocument.FileList, file, false);
                }
                return document.ToString();
            }
        }

        /// <summary>
        /// Registers the writer's current document with the VSS stand-in, in place of the one registered
        /// before; nothing to do where the VSS stand-in is not beside this assembly.
        /// </summary>
        private static void PublishWriter()
        {
            Type writerSource = Type.GetType("WindowsVssStandIn.WriterSource, WindowsVssStandIn", false);
            if (writerSource == null)
                return;
            if (registeredWriterDocument != null)
                writerSource.GetMethod("Unregister").Invoke(null, new object[] { registeredWriterDocument });
            registeredWriterDocument = WriterMetadataDocument();
            writerSource.GetMethod("Register").Invoke(null, new object[] { registeredWriterDocument });
        }

        private static bool IsServedNamespace(string path)
        {
            // "root\virtualization\v2", "\\.\root\virtualization\v2" or "\\HOST\root\virtualization\v2".
            string ns = path ?? string.Empty;
            if (ns.StartsWith(@"\\"))
            {
                int end = ns.IndexOf('\\', 2);
                ns = end < 0 ? string.Empty : ns.Substring(end + 1);
            }
            return string.Equals(ns.Trim('\\'), Namespace, StringComparison.OrdinalIgnoreCase);
        }

        private static string[] ClassProperties(string className)
        {
            if (string.Equals(className, ComputerSystem, StringComparison.OrdinalIgnoreCase))
                return new[] { "Name", "ElementName", "Caption", "EnabledState", "OperationalStatus", "CreationClassName" };
            if (string.Equals(className, ManagementService, StringComparison.OrdinalIgnoreCase))
                return new[] { "Name", "ElementName", "SystemName", "OperationalStatus", "CreationClassName", "SystemCreationClassName" };
            if (string.Equals(className, KvpExchangeComponent, StringComparison.OrdinalIgnoreCase))
                return new[] { "DeviceID", "SystemName", "CreationClassName", "SystemCreationClassName", "GuestIntrinsicExchangeItems" };
            return null;
        }

        /// <summary>
        /// True when the namespace is the one this host serves and holds every one of the classes.
        /// </summary>
        public static bool DoClassesExist(string wmiNamespace, string[] classNames)
        {
            return IsServedNamespace(wmiNamespace) && classNames.All(c => ClassProperties(c) != null);
        }

        private static WmiObject ComputerSystemOf(VirtualSystem vm)
        {
            WmiObject o = new WmiObject(ComputerSystem, vm.Id);
            o.Properties["Name"] = vm.Id;
            o.Properties["ElementName"] = vm.Name;
            o.Properties["Caption"] = "Virtual Machine";
            o.Properties["EnabledState"] = vm.EnabledState;
            // OK while the VM runs, Stopped while it is off.
            o.Properties["OperationalStatus"] = new ushort[] { (ushort)(vm.Running ? 2 : 10) };
            o.Properties["CreationClassName"] = ComputerSystem;
            return o;
        }

        private static WmiObject HostComputerSystem()
        {
            WmiObject o = new WmiObject(ComputerSystem, HostName);
            o.Properties["Name"] = HostName;
            o.Properties["ElementName"] = HostName;
            o.Properties["Caption"] = "Hosting Computer System";
            o.Properties["EnabledState"] = Enabled;
            o.Properties["OperationalStatus"] = new ushort[] { 2 };
            o.Properties["CreationClassName"] = ComputerSystem;
            return o;
        }

        private static WmiObject ManagementServiceObject()
        {
            WmiObject o = new WmiObject(ManagementService, "vmms");
            o.Properties["Name"] = "vmms";
            o.Properties["ElementName"] = "Virtual Machine Management Service";
            o.Properties["SystemName"] = HostName;
            o.Properties["OperationalStatus"] = new ushort[] { 2 };
            o.Properties["CreationClassName"] = ManagementService;
            o.Properties["SystemCreationClassName"] = ComputerSystem;
            return o;
        }

        private static WmiObject KvpExchangeComponentOf(VirtualSystem vm)
        {
            WmiObject o = new WmiObject(KvpExchangeComponent, vm.Id);
            o.Properties["DeviceID"] = @"Microsoft:" + vm.Id + @"\KvpExchange";
            o.Properties["SystemName"] = vm.Id;
            o.Properties["CreationClassName"] = KvpExchangeComponent;
            o.Properties["SystemCreationClassName"] = ComputerSystem;
            // The guest reports its values only while it runs.
            List<string> items = new List<string>();
            if (vm.Running)
            {
                items.Add(KvpItem("FullyQualifiedDomainName", vm.DnsName));
                items.Add(KvpItem("OSName", vm.OSName));
                items.Add(KvpItem("OSVersion", vm.OSVersion));
                items.Add(KvpItem("CSDVersion", vm.CSDVersion));
            }
            o.Properties["GuestIntrinsicExchangeItems"] = items.ToArray();
            return o;
        }

        /// <summary>
        /// One Msvm_KvpExchangeDataItem as WMI renders an embedded instance (DTD 2.0 XML).
        /// </summary>
        private static string KvpItem(string name, string data)
        {
            return new XElement("INSTANCE", new XAttribute("CLASSNAME", "Msvm_KvpExchangeDataItem"),
                new XElement("PROPERTY", new XAttribute("NAME", "Data"), new XAttribute("TYPE", "string"), new XElement("VALUE", data)),
                new XElement("PROPERTY", new XAttribute("NAME", "Name"), new XAttribute("TYPE", "string"), new XElement("VALUE", name)),
                new XElement("PROPERTY", new XAttribute("NAME", "Source"), new XAttribute("TYPE", "uint16"), new XElement("VALUE", "2"))
            ).ToString(SaveOptions.DisableFormatting);
        }

        private static List<WmiObject> Instances(string className)
        {
            if (string.Equals(className, ComputerSystem, StringComparison.OrdinalIgnoreCase))
            {
                List<WmiObject> systems = new List<WmiObject>() { HostComputerSystem() };
                systems.AddRange(Machines().Select(ComputerSystemOf));
                return systems;
            }
            if (string.Equals(className, ManagementService, StringComparison.OrdinalIgnoreCase))
                return new List<WmiObject>() { ManagementServiceObject() };
            if (string.Equals(className, KvpExchangeComponent, StringComparison.OrdinalIgnoreCase))
                return Machines().Select(KvpExchangeComponentOf).ToList();
            throw new ManagementException("Invalid class");
        }

        /// <summary>
        /// Runs a WQL query of the form "SELECT * | p1, p2 FROM class [WHERE p = 'v' | p &lt;&gt; 'v']".
        /// Each object holds only the selected properties.
        /// </summary>
        internal static List<WmiObject> Query(string scopePath, string queryString)
        {
            if (!IsServedNamespace(scopePath))
                throw new ManagementException("Invalid namespace");
            Match m = wql.Match(queryString ?? string.Empty);
            if (!m.Success)
                throw new ManagementException("Invalid query");

            string className = m.Groups["class"].Value;
            string[] known = ClassProperties(className);
            if (known == null)
                throw new ManagementException("Invalid class");
            string[] selected = m.Groups["props"].Value.Trim() == "*" ? known : m.Groups["props"].Value.Split(',').Select(p => p.Trim()).ToArray();
            foreach (string p in selected.Concat(m.Groups["prop"].Success ? new[] { m.Groups["prop"].Value } : new string[0]))
            {
                if (!known.Contains(p, StringComparer.OrdinalIgnoreCase))
                    throw new ManagementException("Invalid query");
            }

            lock (sync)
            {
                Machines();
                IEnumerable<WmiObject> result = Instances(className);
                if (m.Groups["prop"].Success)
                {
                    string prop = m.Groups["prop"].Value;
                    string value = Regex.Replace(m.Groups["value"].Value, @"\\(.)", "$1");
                    bool equal = m.Groups["op"].Value == "=";
                    result = result.Where(o => string.Equals(Convert.ToString(o.Properties[prop]), value, StringComparison.OrdinalIgnoreCase) == equal);
                }
                return result.Select(o => o.Select(selected)).ToList();
            }
        }

        /// <summary>
        /// The objects of the related class associated with the source: a virtual machine's
        /// Msvm_KvpExchangeComponent. Other associations hold nothing here.
        /// </summary>
        internal static List<WmiObject> GetRelated(WmiObject source, string relatedClass)
        {
            lock (sync)
            {
                VirtualSystem vm = FindMachine(source);
                if (vm != null && string.Equals(relatedClass, KvpExchangeComponent, StringComparison.OrdinalIgnoreCase))
                    return new List<WmiObject>() { KvpExchangeComponentOf(vm) };
                return new List<WmiObject>();
            }
        }

        private static VirtualSystem FindMachine(WmiObject o)
        {
            if (!string.Equals(o.ClassName, ComputerSystem, StringComparison.OrdinalIgnoreCase))
                return null;
            return Machines().FirstOrDefault(vm => string.Equals(vm.Id, o.Key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The in-parameters object of a method, every parameter unset.
        /// </summary>
        internal static WmiObject GetMethodParameters(WmiObject target, string methodName)
        {
            if (string.Equals(target.ClassName, ComputerSystem, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(methodName, "RequestStateChange", StringComparison.OrdinalIgnoreCase))
            {
                WmiObject inParams = new WmiObject("__PARAMETERS", null);
                inParams.Properties["RequestedState"] = null;
                inParams.Properties["TimeoutPeriod"] = null;
                return inParams;
            }
            throw new ManagementException("Method not found");
        }

        /// <summary>
        /// Carries out a method; the out-parameters hold ReturnValue (uint) and Job. A state change
        /// completes at once, so no job is started.
        /// </summary>
        internal static WmiObject InvokeMethod(WmiObject target, string methodName, WmiObject inParams)
        {
            GetMethodParameters(target, methodName);
            WmiObject outParams = new WmiObject("__PARAMETERS", null);
            outParams.Properties["Job"] = null;
            outParams.Properties["ReturnValue"] = RequestStateChange(target, inParams == null ? null : inParams.Properties["RequestedState"]);
            return outParams;
        }

        private static uint RequestStateChange(WmiObject target, object requestedState)
        {
            lock (sync)
            {
                VirtualSystem vm = FindMachine(target);
                if (vm == null)
                    return NotSupported; // the host itself
                if (requestedState == null)
                    return InvalidParameter;
                ushort requested = Convert.ToUInt16(requestedState);
                if (requested != Enabled && requested != Disabled)
                    return NotSupported;
                if (requested == vm.EnabledState)
                    return InvalidState;
                vm.EnabledState = requested;
                PublishWriter();
                return Completed;
            }
        }
    }

    /// <summary>
    /// An instance (or parameters object) of the stand-in host: class, key and properties.
    /// </summary>
    internal sealed class WmiObject
    {
        internal readonly string ClassName;
        internal readonly string Key;
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal WmiObject(string className, string key)
        {
            ClassName = className;
            Key = key;
        }

        internal WmiObject Select(string[] properties)
        {
            WmiObject o = new WmiObject(ClassName, Key);
            foreach (string p in properties)
                o.Properties[p] = Properties[p];
            return o;
        }

        internal string Path
        {
            get { return string.Format(@"\\{0}\{1}:{2}.Name=""{3}""", HyperVHost.HostName, HyperVHost.Namespace, ClassName, Key); }
        }
    }
}

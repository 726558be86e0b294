/*
 * Represents one server entry in the connection tree, holding its display name, address,
 * remember-password value and OS details. LoadFromXmlReader reads these from an S element's
 * attributes, and ToXml writes them back under the same attribute names, escaped through
 * XmlConnectionStore. When no OS type is supplied, the constructor derives one from
 * ReplayManagerService's host type lookup, and ItemType then picks the VMware or Windows kind from
 * that string.
 */
using System;
using System.Xml;

namespace ReplayManagerCommon.UI
{
    public class XmlConnectionServer : ReplayManagerCommon.UI.IXmlConnectionItem
    {
        public XmlConnectionServer(XmlConnectionFolder parent, string name, string address, int rememberPassword )
                : this(parent, name, address, rememberPassword, string.Empty, string.Empty)
        {
        }
        public XmlConnectionServer(XmlConnectionFolder parent, string name, string address, int rememberPassword, string osversion, string ostype)
        {
            this.Parent = parent;
            this.Name = name;
            this.Address = address;
            this.OSType = ostype;
            this.OSVersion = osversion;
            this.RememberPassword = rememberPassword;
            if (string.IsNullOrEmpty(this.OSType))
            {
                // The lookup is made with the display name, not the address. Host types other than
                // Windows and VMware leave OSType as it was supplied.
                var hostType = ReplayManagerAPI.ReplayManagerService.GetHostTypeLookup(name);

                switch (hostType)
                {
                    case ReplayManagerAPI.ReplayManagerServiceHostType.Windows: this.OSType = ReplayManagerAPI.ReplayManagerServiceHostType.Windows.ToString(); break;
                    case ReplayManagerAPI.ReplayManagerServiceHostType.VMware: this.OSType = ReplayManagerAPI.ReplayManagerServiceHostType.VMware.ToString(); break;
                }
            }
        }

        public XmlConnectionFolder Parent { get; set; }
        public string Name { get; set; }

        public string Address { get; set; }
        public bool SupportsChildItems
        {
            get { return false; }
        }
        public int ChildCount
        {
            get { return 0; }
        }
        public string Path
        {
            get
            {
                return XmlConnectionStore.GetPath(this);
            }
        }
        public ConnectionItemType ItemType
        {
            get
            {
                // The comparison ignores case, so "vmware" also counts. Any other value, including
                // an empty one, is treated as a Windows server.
                if (String.Equals(this.OSType, "VMware", StringComparison.CurrentCultureIgnoreCase))
                    return ConnectionItemType.VMwareServer;
                else
                    return ConnectionItemType.WinServer;
            }
        }
        public int RememberPassword { get; set; }
        public string OSVersion { get; set; }
        public string OSType { get; set; }

        public static XmlConnectionServer LoadFromXmlReader(XmlConnectionFolder parent, System.Xml.XmlReader reader)
        {
            int rememberPassword;
            string name = XmlConnectionStore.FromXmlData(reader.GetAttribute("N"));
            string address = XmlConnectionStore.FromXmlData(reader.GetAttribute("A"));
            string osversion = XmlConnectionStore.FromXmlData(reader.GetAttribute("OSV"));
            string ostype = XmlConnectionStore.FromXmlData(reader.GetAttribute("OST"));
            // A missing or non-numeric RP attribute falls back to 0.
            if (!int.TryParse(reader.GetAttribute("RP"), out rememberPassword))
            {
                rememberPassword = 0;
            }

            // An entry that stores only one value is treated as an address with no separate name,
            // so ToString then shows just that address.
            if (string.IsNullOrEmpty(address))
            {
                address = name;
                name = string.Empty;
            }

            return new XmlConnectionServer(parent, name, address, rememberPassword, osversion, ostype);
        }

        public string ToXml()
        {
            // RP is written as a plain integer, matching the int.TryParse used when it is read
            // back.
            string sXml = string.Format("<S N=\"{0:s}\" A=\"{1:s}\" RP=\"{2:d}\" OSV=\"{3:s}\" OST=\"{4:s}\" />",
                XmlConnectionStore.ToXmlData(this.Name),
                XmlConnectionStore.ToXmlData(this.Address),
                this.RememberPassword,
                XmlConnectionStore.ToXmlData(this.OSVersion),
                XmlConnectionStore.ToXmlData(this.OSType));
            return sXml;
        }

        public override string ToString()
        {
            return ToDisplayName(this.Name, this.Address);
        }

        static public string ToDisplayName(string name, string address)
        {
            string s = name;
            if (name.Length == 0)
            {
                s = address;
            }
            else
            {
                // This comparison is case-sensitive, so name "Host" with address "host" gives
                // "Host (host)".
                if (name != address)
                    s = name + " (" + address + ")";
            }

            return s;
        }


    }
}

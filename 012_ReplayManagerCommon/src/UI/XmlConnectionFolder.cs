/*
 * Holds one folder node of a connection tree: its child folders and servers, each with a back link
 * to this folder as Parent. LoadFromXmlReader builds the tree recursively from an XmlReader
 * positioned on an F element, and ToXml writes the matching markup, so both must agree on element
 * and attribute names. Path is built by XmlConnectionStore.GetPath, which walks Parent links up to
 * the root, whose Parent is null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;

namespace ReplayManagerCommon.UI
{
    public class XmlConnectionFolder : ReplayManagerCommon.UI.IXmlConnectionItem
    {
        /// <summary>
        /// Marks the root folder. While loading, a folder carrying this name reuses the given
        /// parent instead of creating a new node.
        /// </summary>
        public static readonly string RootFolderName = @"[Root]";

        public XmlConnectionFolder Parent { set; get; }
        public string Name { set; get; }
        public ConnectionItemType ItemType
        {
            get { return ConnectionItemType.Folder; }
        }

        public List<XmlConnectionFolder> SubFolders { set; get; }

        /// <summary>
        /// Checks only direct subfolders, ignoring case under the invariant culture, so "Backup"
        /// matches "BACKUP".
        /// </summary>
        public bool SubFolderExists(string name)
        {
            bool found = false;

            foreach (var current in this.SubFolders)
            {
                if (string.Compare(name, current.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    found = true;
                    break;
                }
            }
            
            return found;
        }

        public int ChildCount
        {
            get
            {
                return this.Servers.Count + this.SubFolders.Count;
            }
        }

        public bool SupportsChildItems
        {
            get { return true; }
        }

        public string Path
        {
            get
            {
                return XmlConnectionStore.GetPath(this);
            }
        }

        public List<XmlConnectionServer> Servers { set; get; }

        public bool Expanded { set; get; }

        public XmlConnectionFolder(XmlConnectionFolder parent, string name)
        {
            this.Parent = parent;
            this.Name = name;
            this.Expanded = true;
            // Only the parentless root may carry the root marker; any other folder with that name
            // is rejected.
            if (parent != null && name == RootFolderName) throw new ApplicationException(string.Format("If the parent node is not null, the name {0:s} is not allowed.", RootFolderName));


            this.SubFolders = new List<XmlConnectionFolder>();
            this.Servers = new List<XmlConnectionServer>();
        }

        public static XmlConnectionFolder LoadFromXmlReader(XmlConnectionFolder parent, XmlReader reader)
        {
            XmlConnectionFolder folder;
            // A missing attribute yields null, which FromXmlData turns into an empty string
            // through StringBuilder, so the folder then has an empty name.
            string name = XmlConnectionStore.FromXmlData(reader.GetAttribute("N"));
            
            // See if this is the root node, if so we do not create a new
            // folder node.
            if (name == XmlConnectionFolder.RootFolderName)
            {
                folder = parent;
            }
            else
            {
                folder = new XmlConnectionFolder(parent, name);
            }

            string _sExpanded = XmlConnectionStore.FromXmlData(reader.GetAttribute("E"));
            bool _bExpanded = false;
            // ToXml writes the flag as "True" or "False", which bool.TryParse accepts; a missing
            // or unreadable value leaves the folder expanded.
            if (bool.TryParse(_sExpanded, out _bExpanded))
            {
                folder.Expanded = _bExpanded;
            }
            else
            {
                folder.Expanded = true;
            }

            // Reads on until this folder's own closing F. The FC and SC wrapper elements are
            // passed over because only F and S names are acted on.
            while (reader.Read())
            {
                // Process the sub folders
                if (reader.Name == "F")
                {
                    // A nested folder consumes its own closing tag inside the recursive call, so
                    // this break is reached only at the current folder's end.
                    if (reader.NodeType == XmlNodeType.EndElement) break;

                    var subFolder = LoadFromXmlReader(folder, reader);
                    folder.SubFolders.Add(subFolder);
                }
                else if (reader.Name == "S")
                {
                    var server = XmlConnectionServer.LoadFromXmlReader(folder, reader);
                    folder.Servers.Add(server);
                }
            }

            return folder;
        }

        /// <summary>
        /// Serializes this folder and all contained information into xml.
        /// </summary>
        /// <returns>Xml string serialized</returns>
        /// <remarks>There is no xml or config file location checking in this method.</remarks>
        public string ToXml()
        {
            var sb = new StringBuilder();
            // For a folder "A" with no subfolders and one server, this produces <F N="A" E="True"
            // ><FC/><SC><S .../></SC></F>; empty wrappers are written self-closed.
            sb.Append(string.Format("<F N=\"{0:s}\" E=\"{1}\" >", XmlConnectionStore.ToXmlData(Name), this.Expanded));
            sb.Append("<FC");
            if (this.SubFolders.Count == 0) sb.Append("/>"); else sb.Append(">");
            foreach (var subFolder in this.SubFolders)
            {
                sb.Append(subFolder.ToXml());
            }
            if (this.SubFolders.Count > 0) sb.Append("</FC>");
            sb.Append("<SC");
            if (this.Servers.Count == 0) sb.Append("/>"); else sb.Append(">");
            foreach (var server in this.Servers)
            {
                sb.Append(server.ToXml());
            }
            if (this.Servers.Count > 0) sb.Append("</SC>");

            sb.Append("</F>");
            return sb.ToString();
        }

        public override string ToString()
        {
            return this.Name;
        }

    }

}

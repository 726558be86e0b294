using System;
using System.Text;
using System.IO;
using System.Xml;

namespace ReplayManagerCommon.UI
{
    /// <summary>
    /// The XmlConnectionStore is designed to store Remote Server Connections
    /// Settings.  The store is essentially a hierarchical connection map
    /// that has branches in the structure of folders.  The folders themselves
    /// contain both folders and server connections.
    /// 
    /// Serialization Strategy:
    /// The strategy proposed by this class design requires that the classes not
    /// naturally marked for serialization (example: [Serializable]) implement
    /// their own serialization.
    /// </summary>
    public static class XmlConnectionStore
    {

        #region Private Constants

        /// <summary>
        /// Contains the default program files if necessary.
        /// </summary>
        private const string programDataFolder = "%AppData%";

        /// <summary>
        /// Contains the default company name so we can assemble the program data folder.
        /// </summary>
        private const string companyName = "Galnoren";

        /// <summary>
        /// Contains the name of the xml data file that will be used
        /// for storing and retrieving server connection settings.
        /// </summary>
        private const string dataFileName = "ReplayManagerConnections.xml";
        #endregion

        #region Private Local Members
        private static string _configPath;
        private static bool _loaded;
        #endregion

        #region Static Initializer

        static XmlConnectionStore()
        {
            // Kept unexpanded; %AppData% is resolved only when loading or saving.
            _configPath = programDataFolder + @"\" + companyName + @"\" + dataFileName;
            _loaded = false;
            // Root starts as an empty tree, so Root is never null before a load.
            XmlConnectionStore.Reset();

        }
        #endregion

        #region Settings

        public static string DefaultConfigPath
        {
            get { return _configPath; }
            set { _configPath = value; }
        }

        public static XmlConnectionFolder Root { get; internal set; }
        #endregion

        #region Global Methods
        /// <summary>
        /// Loads saved connection settings from the default file.
        /// </summary>
        /// <seealso cref="XmlConnectionStore.Load(string)"/>
        public static void Load()
        {
            XmlConnectionStore.Load(DefaultConfigPath);
        }

        /// <summary>
        /// Helper method to reset the state
        /// </summary>
        /// <param name="root">The new root folder</param>
        public static void Reset(XmlConnectionFolder root)
        {
            Root = root;
        }

        /// <summary>
        /// Resets the state to default.
        /// </summary>
        public static void Reset()
        {
            Reset(new XmlConnectionFolder(null, XmlConnectionFolder.RootFolderName));
        }

        /// <summary>
        /// Finds a connection server, with the specified address, within the connection store. Returns null if not found.
        /// </summary>
        /// <returns>Connection object or null.</returns>
        public static XmlConnectionServer FindServer(string name, string address)
        {
            return XmlConnectionStore.FindServer(name, address, DefaultConfigPath);
        }
        /// <summary>
        /// Finds a connection server, with the specified address, within the connection store. Returns null if not found.
        /// </summary>
        /// <returns>Connection object or null.</returns>
        public static XmlConnectionServer FindServer(string name, string address, string configPath)
        {
            // Only the first lookup loads; later calls search the tree in memory even when a
            // different configPath is given. A missing file throws FileNotFoundException from
            // here.
            if (!_loaded) Load(configPath);
            return XmlConnectionStore.FindServer(Root, name, address);
        }

        /// <summary>
        /// Loads connection settings from the specified xml file. This method resets
        /// the entire data store to default. Any unsaved data will be lost.
        /// </summary>
        /// <param name="configPath">The settings file</param>
        /// <seealso cref="XmlConnectionStore.Reset()"/>
        /// <exception cref="FileNotFoundException"/>
        public static void Load(string configPath)
        {
            // Get the full file path expanded.
            var file = System.Environment.ExpandEnvironmentVariables(configPath);

            // Does the config file exists?
            if (!File.Exists(file))
                throw new FileNotFoundException(string.Format("The request config file {0:s} does not exist", file));

            using (var reader = XmlReader.Create(file))
            {
                // Start fresh
                XmlConnectionStore.Reset();

                while (reader.Read())
                {
                    if (reader.Name == "F")
                    {
                        // The returned folder is ignored because the root element folds its
                        // contents into Root; a non-root top folder would be created with Root as
                        // parent but not added to Root's subfolders.
                        XmlConnectionFolder.LoadFromXmlReader(XmlConnectionStore.Root, reader);
                    }
                }

                _loaded = true;
            }
        }


        /// <summary>
        /// Saves the current connection configuration to xml.
        /// </summary>
        /// <seealso cref="XmlConnectionStore.Save(string)"/>
        public static void Save()
        {
            XmlConnectionStore.Save(DefaultConfigPath);
        }

        /// <summary>
        /// Saves the current connection configuration to xml.
        /// </summary>
        public static void Save(string configPath)
        {

            // expand the path so we can save the eventual path name.
            var file = System.Environment.ExpandEnvironmentVariables(configPath);

            // assure folder is created.
            EnsureFolderExists(Path.GetDirectoryName(file));

            // Create the xml writer so we can write out our settings file.
            using (var writer = new StreamWriter(file, false, Encoding.UTF8))
            {

                // Build the string blob containing the settings.
                string xmlData = Root.ToXml();
                string xmlOut;
                // Declaration, newline, then the tree, e.g. "<?xml ...?>" on the first line and
                // "<F N=...>" on the second.
                string rawXmlData = string.Format("{1}{0}{2}", System.Environment.NewLine, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>", xmlData);

                try
                {
                    // Format the xml so it is easier to read by humans.
                    var xml = new System.Xml.XmlDocument();
                    xml.LoadXml(rawXmlData);
                    using (var sw = new StringWriter())
                    {
                        using (var xw = new XmlTextWriter(sw))
                        {
                            xw.Formatting = Formatting.Indented;
                            xml.WriteTo(xw);
                        }

                        xmlOut = sw.ToString();
                    }
                }
                catch
                {
                    // If the text fails to parse, the unindented text is written as is.
                    xmlOut = rawXmlData;
                }
                writer.Write(xmlOut);

                // Saving counts as loaded so a later FindServer does not replace the saved tree
                // from disk.
                _loaded = true;
            }
        }

        /// <summary>
        /// Returns the full path to the item in the connection store.
        /// </summary>
        public static string GetPath(IXmlConnectionItem item)
        {
            // Root is "\"; below it names are joined with "\", e.g. root > "Lab" > "db1" gives
            // "\Lab\db1".
            var path = string.Empty;

            if (item.Parent == null)
            {
                path = @"\";
            }
            else
            {
                path = item.Parent.Path;
                // Avoids a double backslash for items directly under the root.
                if (path != @"\")
                    path = path + @"\";

                path += item.Name;
            }

            return path;
        }

        /// <summary>
        /// Takes the raw string input and performs caveats
        /// to mantain our xml integrity.
        /// </summary>
        public static string ToXmlData(string input)
        {
            var sb = new StringBuilder(input);
            // Ampersand is escaped first so the entities added later are not escaped again.
            sb.Replace("&", "&amp;");
            sb.Replace("<", "&lt;");
            sb.Replace(">", "&gt;");
            sb.Replace("\"", "&quot;");
            sb.Replace("'", "&apos;");

            return sb.ToString();
        }

        /// <summary>
        /// Takes the specific xml escaped string and performs reverse
        /// caveats to unescape the string.
        /// </summary>
        public static string FromXmlData(string input)
        {
            var sb = new StringBuilder(input);
            // Ampersand is restored first, so "&amp;lt;" becomes "<" rather than "&lt;".
            sb.Replace("&amp;", "&");
            sb.Replace("&lt;", "<");
            sb.Replace("&gt;", ">");
            sb.Replace("&quot;", "\"");
            sb.Replace("&apos;", "'");

            return sb.ToString();
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Depth-first: this folder's servers before any subfolder, returning the first
        /// case-insensitive address match; name is passed on but never compared.
        /// </summary>
        public static XmlConnectionServer FindServer(XmlConnectionFolder root, string name, string address)
        {
            XmlConnectionServer server = null;

            foreach (var current in root.Servers)
            {
                if (string.Compare(current.Address, address, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    server = current;
                    break;
                }
            }

            foreach (var current in root.SubFolders)
            {
                if (server != null)
                    break;

                server = XmlConnectionStore.FindServer(current, name, address);

            }

            return server;
        }

        private static void EnsureFolderExists(string folder)
        {
            try
            {
                // Builds the path one segment at a time, e.g. "C:\A\B" checks "C:", then "C:\A",
                // then "C:\A\B".
                var folders = folder.Split('\\');
                string path = string.Empty;
                for (int i = 0; i < folders.Length; i++)
                {
                    if (path == string.Empty)
                        path = folders[i];
                    else
                        path = string.Format(@"{0}\{1}", path, folders[i]);

                    if (!System.IO.Directory.Exists(path))
                    { 
                        System.IO.Directory.CreateDirectory(path);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure, including a null folder, is wrapped with the folder in the message.
                throw new ApplicationException(string.Format("Error EnsureFolderExists for directory {0:s}", folder), exc);
            }
        }
        #endregion
    }
}

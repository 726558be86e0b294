// Stands in for the Microsoft Exchange Writer of this machine's Exchange 2010 server (the
// information store's VSS writer): its metadata document, one component per database (named by the
// database GUID, captioned with its name, under the server's logical path) with descriptors for the
// database file and the log and checkpoint files, each on the volume that holds it. It is
// registered with the VSS stand-in (WindowsVssStandIn.WriterSource, found by name) when a shell
// session opens, as the writer runs while the information store does.
using System;
using System.Xml.Linq;
using ReplayManagerCommon.Utils;

namespace ExchangeServerStandIn
{
    public static class ExchangeWriter
    {
        public const string WriterName = "Microsoft Exchange Writer";
        public const string InstanceName = "Exchange Information Store";
        public static readonly Guid WriterId = new Guid("76fe1ac4-15f7-4bcd-987e-8e1acb462fb7");
        private static readonly Guid WriterInstanceId = new Guid("8a1e7e48-2c6f-4b1a-9d52-3e9b0f6c7d21");

        private const int DatabaseFile = 3, DatabaseLogFile = 4;

        private static readonly object sync = new object();
        private static string registeredWriterDocument;

        /// <summary>
        /// The writer's metadata document as the requestor reads it (ReplayManagerCommon's VssWriter).
        /// </summary>
        public static string WriterMetadataDocument()
        {
            VolumeUtilEx volumes = VolumeUtilEx.CreateVolumeInfo();
            string logicalPath = @"Microsoft Exchange Server\Microsoft Information Store\" + ExchangeShell.ServerName;
            XElement writer = new XElement("writer",
                new XElement("name", WriterName),
                new XElement("id", WriterId.ToString("B")),
                new XElement("instancename", InstanceName),
                new XElement("instanceid", WriterInstanceId.ToString("B")),
                new XElement("usage", 3),   // user data
                new XElement("source", 1),  // transacted database
                new XElement("method", 2),  // restore if can replace
                new XElement("restore", 3), // writer always involved
                new XElement("reboot", 0));
            foreach (XElement db in XElement.Load(ExchangeShell.DataFile).Elements("Database"))
            {
                string guid = new Guid((string)db.Attribute("Guid")).ToString();
                string edb = (string)db.Attribute("EdbFilePath");
                string logs = ((string)db.Attribute("LogFolderPath")).TrimEnd('\\');
                string prefix = (string)db.Attribute("LogFilePrefix");
                writer.Add(new XElement("component",
                    new XElement("name", guid),
                    new XElement("path", logicalPath),
                    new XElement("caption", (string)db.Attribute("Name")),
                    new XElement("type", 1), // database
                    new XElement("selectable", 1),
                    new XElement("notify", 1),
                    new XElement("fullpath", string.Format(@"\{0}\{1}", logicalPath, guid)),
                    Descriptor(volumes, DatabaseFile, edb.Substring(0, edb.LastIndexOf('\\')), edb.Substring(edb.LastIndexOf('\\') + 1)),
                    Descriptor(volumes, DatabaseLogFile, logs, prefix + "*.log"),
                    Descriptor(volumes, DatabaseLogFile, logs, prefix + ".chk")));
            }
            return new XElement("writers", writer).ToString();
        }

        private static XElement Descriptor(VolumeUtilEx volumes, int type, string path, string filespec)
        {
            return new XElement("filedescriptor",
                new XElement("type", type),
                new XElement("path", path),
                new XElement("filespec", filespec),
                new XElement("recursive", 0),
                new XElement("affectedvolume", VolumeOf(volumes, path + "\\")));
        }

        /// <summary>
        /// The device id of the volume whose mount point is the longest one holding the path.
        /// </summary>
        private static string VolumeOf(VolumeUtilEx volumes, string path)
        {
            string device = string.Empty;
            int longest = 0;
            foreach (VolumeInfoClass volume in volumes.VolumeInformation)
            {
                foreach (string mount in volume.VolumeMountPoints)
                {
                    if (mount.Length > longest && path.StartsWith(mount, StringComparison.OrdinalIgnoreCase))
                    {
                        longest = mount.Length;
                        device = volume.VolumeDeviceID;
                    }
                }
            }
            return device;
        }

        /// <summary>
        /// Registers the writer's current document with the VSS stand-in, in place of the one
        /// registered before; nothing to do where the VSS stand-in is not beside this assembly.
        /// </summary>
        internal static void Publish()
        {
            lock (sync)
            {
                Type writerSource = Type.GetType("WindowsVssStandIn.WriterSource, WindowsVssStandIn", false);
                if (writerSource == null)
                    return;
                string document = WriterMetadataDocument();
                if (document == registeredWriterDocument)
                    return;
                if (registeredWriterDocument != null)
                    writerSource.GetMethod("Unregister").Invoke(null, new object[] { registeredWriterDocument });
                registeredWriterDocument = document;
                writerSource.GetMethod("Register").Invoke(null, new object[] { registeredWriterDocument });
            }
        }
    }
}

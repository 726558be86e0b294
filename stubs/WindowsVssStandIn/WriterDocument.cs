// Stand-in for the part of VSS's writer framework that makes a writer's metadata document (a writer describes
// itself through IVssCreateWriterMetadata; a requestor gets the document from IVssExamineWriterMetadata.SaveAsXML).
// The document is in VSS's own schema (namespace x-schema:#VssWriterMetadataInfo): the writer's identity, its
// components (DATABASE or FILE_GROUP, by logical path and name) with their file descriptors (path and filespec),
// and its restore method; the inline schema VSS puts before it is left out. The application stand-ins' writers
// build their documents with it.
using System;
using System.Xml.Linq;

namespace WindowsVssStandIn
{
    public class WriterDocument
    {
        public static readonly XNamespace Namespace = "x-schema:#VssWriterMetadataInfo";
        // Component types.
        public const string Database = "DATABASE", FileGroup = "FILE_GROUP";
        // File descriptor types: a database component's data and log files, a file group's files.
        public const string DatabaseFiles = "DATABASE_FILES", DatabaseLogFiles = "DATABASE_LOGFILES", FileList = "FILE_LIST";

        private readonly XElement writer;
        private readonly XElement locations = new XElement(Namespace + "BACKUP_LOCATIONS");

        /// <summary>
        /// A user data writer of a transacted database, restored when its files can be replaced, always
        /// involved in restores, with no reboot needed.
        /// </summary>
        public WriterDocument(string friendlyName, Guid writerId, Guid instanceId, string instanceName)
        {
            writer = new XElement(Namespace + "WRITER_METADATA", new XAttribute("version", "1.1"),
                new XElement(Namespace + "IDENTIFICATION", new XAttribute("writerId", writerId), new XAttribute("instanceId", instanceId),
                    new XAttribute("friendlyName", friendlyName), new XAttribute("instanceName", instanceName ?? string.Empty),
                    new XAttribute("usage", "USER_DATA"), new XAttribute("dataSource", "TRANSACTION_DB")),
                locations,
                new XElement(Namespace + "RESTORE_METHOD", new XAttribute("method", "RESTORE_IF_CAN_BE_REPLACED"),
                    new XAttribute("writerRestore", "always"), new XAttribute("rebootRequired", "no")));
        }

        /// <summary>
        /// Adds a selectable component whose writer is told when its backup completes; give it its files with File.
        /// </summary>
        public XElement Component(string type, string logicalPath, string name, string caption)
        {
            XElement component = new XElement(Namespace + type, new XAttribute("logicalPath", logicalPath ?? string.Empty),
                new XAttribute("componentName", name), new XAttribute("caption", caption), new XAttribute("restoreMetadata", "no"),
                new XAttribute("notifyOnBackupComplete", "yes"), new XAttribute("selectable", "yes"), new XAttribute("selectableForRestore", "no"));
            locations.Add(component);
            return component;
        }

        /// <summary>
        /// A file descriptor of the component: the folder of the file ("F:\SQLData\Sales.mdf") and its name or
        /// wildcard as filespec.
        /// </summary>
        public static void File(XElement component, string type, string file, bool recursive)
        {
            int slash = file.LastIndexOf('\\');
            component.Add(new XElement(Namespace + type, new XAttribute("path", file.Substring(0, slash)),
                new XAttribute("filespec", file.Substring(slash + 1)), new XAttribute("recursive", recursive ? "yes" : "no")));
        }

        public override string ToString()
        {
            return writer.ToString();
        }
    }
}

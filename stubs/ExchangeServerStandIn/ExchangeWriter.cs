// Stands in for the Microsoft Exchange Writer of this machine's Exchange 2010 server (the
// information store's VSS writer): its metadata document, one component per database (named by the
// database GUID, captioned with its name, under the server's logical path) with descriptors for the
// database file and the log and checkpoint files, built by WindowsVssStandIn.WriterDocument. It is
// registered with the VSS stand-in (WindowsVssStandIn.WriterSource, found by name) when a shell
// session opens, as the writer runs while the information store does.
using System;
using System.Xml.Linq;
using WindowsVssStandIn;

namespace ExchangeServerStandIn
{
    public static class ExchangeWriter
    {
        public const string WriterName = "Microsoft Exchange Writer";
        public const string InstanceName = "Exchange Information Store";
        public static readonly Guid WriterId = new Guid("76fe1ac4-15f7-4bcd-987e-8e1acb462fb7");
        private static readonly Guid WriterInstanceId = new Guid("8a1e7e48-2c6f-4b1a-9d52-3e9b0f6c7d21");

        private static readonly object sync = new object();
        private static string registeredWriterDocument;

        /// <summary>
        /// The writer's metadata document as VSS hands it to a requestor.
        /// </summary>
        public static string WriterMetadataDocument()
        {
            string logicalPath = @"Microsoft Exchange Server\Microsoft Information Store\" + ExchangeShell.ServerName;
            WriterDocument document = new WriterDocument(WriterName, WriterId, WriterInstanceId, InstanceName);
            foreach (XElement db in XElement.Load(ExchangeShell.DataFile).Elements("Database"))
            {
                string logs = ((string)db.Attribute("LogFolderPath")).TrimEnd('\\') + @"\" + (string)db.Attribute("LogFilePrefix");
                XElement component = document.Component(WriterDocument.Database, logicalPath, new Guid((string)db.Attribute("Guid")).ToString(), (string)db.Attribute("Name"));
                WriterDocument.File(component, WriterDocument.DatabaseFiles, (string)db.Attribute("EdbFilePath"), false);
                WriterDocument.File(component, WriterDocument.DatabaseLogFiles, logs + "*.log", false);
                WriterDocument.File(component, WriterDocument.DatabaseLogFiles, logs + ".chk", false);
            }
            return document.ToString();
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

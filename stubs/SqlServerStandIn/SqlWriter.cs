// Stand-in for SQL Server's VSS writer (SqlServerWriter) on this machine: its metadata document (one
// database component per database but tempdb, under the logical path of its server, with a descriptor
// for each data file, log file and full-text catalog; built by WindowsVssStandIn.WriterDocument) is registered with
// the VSS stand-in (WindowsVssStandIn.WriterSource, found by name) when a program first reaches an
// instance through SMO, as the writer runs while SQL Server does. At PostRestore it attaches each database
// restored (SqlInstances.Attach).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using WindowsVssStandIn;

namespace SqlServerStandIn
{
    public static class SqlWriter
    {
        public const string WriterName = "SqlServerWriter";
        public static readonly Guid WriterId = new Guid("a65faa63-5ea8-4ebc-9dbd-a0c4db26912a");
        private static readonly Guid WriterInstanceId = new Guid("3b1e2a64-6f0c-4d6e-9a51-0c2f1d7e5a13");

        private static readonly object sync = new object();
        private static string registeredWriterDocument;

        /// <summary>
        /// The writer's metadata document as VSS hands it to a requestor.
        /// </summary>
        public static string WriterMetadataDocument()
        {
            WriterDocument document = new WriterDocument(WriterName, WriterId, WriterInstanceId, string.Empty);
            foreach (XElement instance in SqlInstances.Instances())
            {
                string server = SqlInstances.ServerName(instance);
                foreach (XElement database in instance.Elements("Database").Where(d => (string)d.Attribute("Name") != "tempdb"))
                {
                    string name = (string)database.Attribute("Name");
                    XElement component = document.Component(WriterDocument.Database, server, name, name);
                    foreach (XElement file in database.Elements("FileGroup").Elements("File"))
                        WriterDocument.File(component, WriterDocument.DatabaseFiles, (string)file.Attribute("FileName"), false);
                    foreach (XElement file in database.Elements("LogFile"))
                        WriterDocument.File(component, WriterDocument.DatabaseLogFiles, (string)file.Attribute("FileName"), false);
                    foreach (XElement catalog in database.Elements("FullTextCatalog"))
                        WriterDocument.File(component, WriterDocument.DatabaseFiles, (string)catalog.Attribute("RootPath") + @"\*", true);
                }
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
                writerSource.GetMethod("OnRestore").Invoke(null, new object[] { WriterId, (Action<string>)Restored });
            }
        }

        /// <summary>
        /// PostRestore of a database whose files were all restored: SQL Server attaches them, under the
        /// new name the requestor gave ("New Component Name"="X") and from the new targets, and recovers
        /// the database unless more restores are to follow (it then stays restoring).
        /// </summary>
        private static void Restored(string restore)
        {
            XElement component = XElement.Parse(restore);
            if ((string)component.Attribute("filerestorestatus") != "VSS_RS_ALL")
                return;
            Match newName = Regex.Match((string)component.Attribute("options") ?? "", "\"New Component Name\"=\"(.*?)\"");
            SqlInstances.Attach((string)component.Attribute("logicalpath"), (string)component.Attribute("name"), newName.Success ? newName.Groups[1].Value : null,
                (bool?)component.Attribute("additionalrestores") ?? false, component.Elements("newtarget").ToList());
            Publish();
        }
    }
}

// Stand-in for the VSS writers that answer GatherWriterMetadata on Windows (the applications' writers: SQL
// Server, Exchange, Hyper-V). Their writer metadata documents (in VSS's own schema, see WriterDocument) come from
// the hosts' stand-ins: documents registered in this process, and *.xml files in the VssWriters folder beside this
// assembly. A machine with only volumes to back up has none.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MsStorLib.VSS;
using MsStorLib.VSS.Interfaces;

namespace WindowsVssStandIn
{
    public static class WriterSource
    {
        public class Writer
        {
            public string Document;
            public string Name;
            public Guid InstanceId;
            public Guid WriterId;
        }

        private static readonly List<string> registered = new List<string>();

        public static string Folder
        {
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(WriterSource).Assembly.CodeBase).LocalPath), "VssWriters"); }
        }

        /// <summary>
        /// A writer starts on this machine (its host stand-in gives its metadata document).
        /// </summary>
        public static void Register(string writerMetadataDocument)
        {
            lock (registered)
                registered.Add(writerMetadataDocument);
        }

        public static void Unregister(string writerMetadataDocument)
        {
            lock (registered)
                registered.Remove(writerMetadataDocument);
        }

        private static readonly Dictionary<Guid, Action<string>> restoreHandlers = new Dictionary<Guid, Action<string>>();

        /// <summary>
        /// A writer's PostRestore handler: it is given each of its components restored, with what the
        /// requestor set for it (a "component" element: options, additionalrestores, filerestorestatus, newtarget).
        /// </summary>
        public static void OnRestore(Guid writerId, Action<string> handler)
        {
            lock (restoreHandlers)
                restoreHandlers[writerId] = handler;
        }

        internal static void Restored(Guid writerId, string component)
        {
            Action<string> handler;
            lock (restoreHandlers)
                restoreHandlers.TryGetValue(writerId, out handler);
            if (handler != null)
                handler(component);
        }

        public static List<Writer> Writers()
        {
            List<string> documents;
            lock (registered)
                documents = new List<string>(registered);
            if (Directory.Exists(Folder))
                documents.AddRange(Directory.GetFiles(Folder, "*.xml").OrderBy(f => f).Select(File.ReadAllText));

            List<Writer> writers = new List<Writer>();
            foreach (string document in documents)
            {
                XElement identity = XElement.Parse(document).Element(WriterDocument.Namespace + "IDENTIFICATION");
                writers.Add(new Writer { Document = document, Name = (string)identity.Attribute("friendlyName"),
                    InstanceId = (Guid)identity.Attribute("instanceId"), WriterId = (Guid)identity.Attribute("writerId") });
            }
            return writers;
        }
    }

    /// <summary>
    /// A writer's metadata as the requestor examines it (IVssExamineWriterMetadata); the requestor reads the
    /// document itself.
    /// </summary>
    public class ExamineWriterMetadata : IVssExamineWriterMetadata
    {
        private const uint E_NOTIMPL = 0x80004001;
        private string document;

        public ExamineWriterMetadata(string document)
        {
            this.document = document;
        }

        public uint SaveAsXML(out string pbstrXML)
        {
            pbstrXML = document;
            return 0;
        }

        public uint LoadFromXML(string bstrXML)
        {
            document = bstrXML;
            return 0;
        }

        public uint GetAlternateLocationMapping(uint iMapping, out IVssWMFiledesc ppFiledesc) { ppFiledesc = null; return E_NOTIMPL; }
        public uint GetBackupSchema(out int pdwSchemaMask) { pdwSchemaMask = 0; return E_NOTIMPL; }
        public uint GetComponent(uint iComponent, out IVssWMComponent ppComponent) { ppComponent = null; return E_NOTIMPL; }
        public uint GetDocument(out IntPtr pDoc) { pDoc = IntPtr.Zero; return E_NOTIMPL; }
        public uint GetExcludeFile(uint iFile, out IVssWMFiledesc ppFiledesc) { ppFiledesc = null; return E_NOTIMPL; }
        public uint GetFileCounts(out uint pcIncludeFiles, out uint pcExcludeFiles, out uint pcComponents) { pcIncludeFiles = pcExcludeFiles = pcComponents = 0; return E_NOTIMPL; }
        public uint GetIdentity(out Guid pidInstance, out Guid pidWriter, out string pbstrWriterName, out VSS_USAGE_TYPE pUsage, out VSS_SOURCE_TYPE pSource)
        {
            pidInstance = pidWriter = Guid.Empty; pbstrWriterName = null; pUsage = 0; pSource = 0;
            return E_NOTIMPL;
        }
        public uint GetIncludeFile(uint iFile, out IVssWMFiledesc ppFiledesc) { ppFiledesc = null; return E_NOTIMPL; }
        public uint GetRestoreMethod(out VSS_RESTOREMETHOD_ENUM pMethod, out string pbstrService, out string pbstrUserProcedure, out VSS_WRITERRESTORE_ENUM pwriterRestore, out bool pbRebootRequired, ref uint pcMappings)
        {
            pMethod = 0; pbstrService = pbstrUserProcedure = null; pwriterRestore = 0; pbRebootRequired = false;
            return E_NOTIMPL;
        }
    }
}

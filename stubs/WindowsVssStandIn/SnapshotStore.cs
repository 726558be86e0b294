// Stand-in for the VSS service's shadow copy database (the snapshots it knows on this machine: surfaced
// non-transportable ones and imported transportable ones) and for the snapshot part of the backup components
// document (BCD) VSS writes and reads back. The database is kept in WindowsVssStandIn.snapshots.xml beside this
// assembly, so it outlives the process as VSS's does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace WindowsVssStandIn
{
    /// <summary>
    /// One shadow copy: the volume it copies, the LUNs under it (source) and the snapshot LUNs (destination),
    /// and, once surfaced on this machine, the disks and the volume device they arrived as.
    /// </summary>
    public class SnapshotRecord
    {
        public Guid SnapshotId { get; set; }
        public Guid SnapshotSetId { get; set; }
        public int SnapshotsCount { get; set; }
        public string OriginalVolumeName { get; set; }
        public string OriginatingMachine { get; set; }
        public string ServiceMachine { get; set; }
        public string SnapshotDeviceObject { get; set; }
        public string ExposedName { get; set; }
        public string ExposedPath { get; set; }
        public Guid ProviderId { get; set; }
        public int Attributes { get; set; }
        public long CreationTimestamp { get; set; }
        public List<string> SourceDevices { get; set; } = new List<string>();
        public List<Lun> SourceLuns { get; set; } = new List<Lun>();
        public List<Lun> DestinationLuns { get; set; } = new List<Lun>();
        public List<string> ArrivedDisks { get; set; } = new List<string>();
    }

    public static class SnapshotStore
    {
        private static readonly object sync = new object();
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<SnapshotRecord>));

        public static string DataFile
        {
            get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(SnapshotStore).Assembly.CodeBase).LocalPath), "WindowsVssStandIn.snapshots.xml"); }
        }

        /// <summary>
        /// Runs a change on the database under its lock, then saves it.
        /// </summary>
        public static T Update<T>(Func<List<SnapshotRecord>, T> change)
        {
            lock (sync)
            {
                List<SnapshotRecord> snapshots = Load();
                T result = change(snapshots);
                using (FileStream fs = new FileStream(DataFile, FileMode.Create, FileAccess.Write))
                {
                    serializer.Serialize(fs, snapshots);
                }
                return result;
            }
        }

        public static List<SnapshotRecord> Snapshots()
        {
            lock (sync)
            {
                return Load();
            }
        }

        private static List<SnapshotRecord> Load()
        {
            if (!File.Exists(DataFile))
                return new List<SnapshotRecord>();
            using (FileStream fs = new FileStream(DataFile, FileMode.Open, FileAccess.Read))
            {
                return (List<SnapshotRecord>)serializer.Deserialize(fs);
            }
        }
    }

    /// <summary>
    /// The backup components document: backup state, the writers' components and the snapshot set with each
    /// snapshot's LUN mapping (SOURCE_LUN, DESTINATION_LUN).
    /// </summary>
    public class BackupDocument
    {
        public class Component
        {
            public Guid InstanceId;
            public Guid WriterId;
            public int ComponentType;
            public string LogicalPath;
            public string Name;
            public bool? BackupSucceeded;
        }

        public bool SelectComponents;
        public bool BootableSystemState;
        public int BackupType;
        public int Context;
        public Guid SnapshotSetId;
        public List<Component> Components = new List<Component>();
        public List<SnapshotRecord> Snapshots = new List<SnapshotRecord>();

        /// <summary>
        /// Only the backup state, the components and the snapshot set are written. Other data VSS
        /// keeps in its document is not written, such as backup stamps, backup and restore options,
        /// and backup metadata set through IVssBackupComponents and IVssComponent, so none of it
        /// survives a Save and Load round trip.
        /// </summary>
        public string Save()
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                w.WriteStartElement("BACKUP_COMPONENTS");
                w.WriteAttributeString("version", "1.2");
                w.WriteAttributeString("selectComponents", SelectComponents ? "yes" : "no");
                w.WriteAttributeString("bootableSystemStateBackup", BootableSystemState ? "yes" : "no");
                w.WriteAttributeString("backupType", BackupType.ToString());
                w.WriteAttributeString("snapshotSetId", SnapshotSetId.ToString("B"));
                w.WriteAttributeString("context", Context.ToString());
                foreach (var writer in Components.GroupBy(c => new { c.InstanceId, c.WriterId }))
                {
                    w.WriteStartElement("WRITER_COMPONENTS");
                    w.WriteAttributeString("instanceId", writer.Key.InstanceId.ToString("B"));
                    w.WriteAttributeString("writerId", writer.Key.WriterId.ToString("B"));
                    foreach (Component c in writer)
                    {
                        w.WriteStartElement("COMPONENT");
                        w.WriteAttributeString("logicalPath", c.LogicalPath ?? "");
                        w.WriteAttributeString("componentName", c.Name ?? "");
                        w.WriteAttributeString("componentType", c.ComponentType.ToString());
                        if (c.BackupSucceeded.HasValue)
                            w.WriteAttributeString("backupSucceeded", c.BackupSucceeded.Value ? "yes" : "no");
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                if (Snapshots.Count > 0)
                {
                    w.WriteStartElement("SNAPSHOT_SET_DESCRIPTION");
                    w.WriteAttributeString("snapshotSetId", SnapshotSetId.ToString("B"));
                    w.WriteAttributeString("context", Context.ToString());
                    foreach (SnapshotRecord s in Snapshots)
                    {
                        w.WriteStartElement("SNAPSHOT_DESCRIPTION");
                        w.WriteAttributeString("snapshotId", s.SnapshotId.ToString("B"));
                        w.WriteAttributeString("providerId", s.ProviderId.ToString("B"));
                        w.WriteAttributeString("snapshotAttributes", s.Attributes.ToString());
                        w.WriteAttributeString("snapshotsCount", s.SnapshotsCount.ToString());
                        w.WriteAttributeString("originatingMachine", s.OriginatingMachine ?? "");
                        w.WriteAttributeString("serviceMachine", s.ServiceMachine ?? "");
                        w.WriteAttributeString("originalVolumeName", s.OriginalVolumeName ?? "");
                        w.WriteAttributeString("timestamp", s.CreationTimestamp.ToString());
                        for (int i = 0; i < s.SourceLuns.Count; i++)
                        {
                            w.WriteStartElement("LUN_MAPPING");
                            WriteLun(w, "SOURCE_LUN", s.SourceLuns[i], s.SourceDevices.Count > i ? s.SourceDevices[i] : "");
                            if (s.DestinationLuns.Count > i)
                                WriteLun(w, "DESTINATION_LUN", s.DestinationLuns[i], null);
                            w.WriteEndElement();
                        }
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            return sb.ToString();
        }

        private static void WriteLun(XmlWriter w, string element, Lun lun, string device)
        {
            w.WriteStartElement(element);
            w.WriteAttributeString("serialNumber", lun.SerialNumber ?? "");
            w.WriteAttributeString("vendorId", lun.VendorId ?? "");
            w.WriteAttributeString("productId", lun.ProductId ?? "");
            w.WriteAttributeString("productRevision", lun.ProductRevision ?? "");
            w.WriteAttributeString("busType", lun.BusType.ToString());
            w.WriteAttributeString("diskSignature", lun.DiskSignature.ToString("B"));
            if (device != null)
                w.WriteAttributeString("deviceName", device);
            if (!string.IsNullOrEmpty(lun.Identifier))
            {
                w.WriteStartElement("STORAGE_IDENTIFIER");
                w.WriteAttributeString("codeSet", lun.IdentifierCodeSet.ToString());
                w.WriteAttributeString("type", lun.IdentifierType.ToString());
                w.WriteAttributeString("identifier", lun.Identifier);
                w.WriteEndElement();
            }
            w.WriteFullEndElement();
        }

        public static BackupDocument Load(string xml)
        {
            XElement root = XElement.Parse(xml);
            BackupDocument doc = new BackupDocument
            {
                SelectComponents = (string)root.Attribute("selectComponents") == "yes",
                BootableSystemState = (string)root.Attribute("bootableSystemStateBackup") == "yes",
                BackupType = (int?)root.Attribute("backupType") ?? 0,
                Context = (int?)root.Attribute("context") ?? 0,
                SnapshotSetId = root.Attribute("snapshotSetId") == null ? Guid.Empty : new Guid((string)root.Attribute("snapshotSetId"))
            };
            foreach (XElement writer in root.Elements("WRITER_COMPONENTS"))
            {
                foreach (XElement c in writer.Elements("COMPONENT"))
                {
                    doc.Components.Add(new Component
                    {
                        InstanceId = new Guid((string)writer.Attribute("instanceId")),
                        WriterId = new Guid((string)writer.Attribute("writerId")),
                        LogicalPath = (string)c.Attribute("logicalPath"),
                        Name = (string)c.Attribute("componentName"),
                        ComponentType = (int)c.Attribute("componentType"),
                        BackupSucceeded = c.Attribute("backupSucceeded") == null ? (bool?)null : (string)c.Attribute("backupSucceeded") == "yes"
                    });
                }
            }
            foreach (XElement s in root.Elements("SNAPSHOT_SET_DESCRIPTION").Elements("SNAPSHOT_DESCRIPTION"))
            {
                SnapshotRecord record = new SnapshotRecord
                {
                    SnapshotId = new Guid((string)s.Attribute("snapshotId")),
                    SnapshotSetId = doc.SnapshotSetId,
                    ProviderId = new Guid((string)s.Attribute("providerId")),
                    Attributes = (int)s.Attribute("snapshotAttributes"),
                    SnapshotsCount = (int)s.Attribute("snapshotsCount"),
                    OriginatingMachine = (string)s.Attribute("originatingMachine"),
                    ServiceMachine = (string)s.Attribute("serviceMachine"),
                    OriginalVolumeName = (string)s.Attribute("originalVolumeName"),
                    CreationTimestamp = (long)s.Attribute("timestamp")
                };
                foreach (XElement mapping in s.Elements("LUN_MAPPING"))
                {
                    XElement source = mapping.Element("SOURCE_LUN");
                    record.SourceLuns.Add(ReadLun(source));
                    record.SourceDevices.Add((string)source.Attribute("deviceName") ?? "");
                    if (mapping.Element("DESTINATION_LUN") != null)
                        record.DestinationLuns.Add(ReadLun(mapping.Element("DESTINATION_LUN")));
                }
                doc.Snapshots.Add(record);
            }
            return doc;
        }

        private static Lun ReadLun(XElement e)
        {
            Lun lun = new Lun
            {
                SerialNumber = (string)e.Attribute("serialNumber"),
                VendorId = (string)e.Attribute("vendorId"),
                ProductId = (string)e.Attribute("productId"),
                ProductRevision = (string)e.Attribute("productRevision"),
                BusType = (int)e.Attribute("busType"),
                DiskSignature = new Guid((string)e.Attribute("diskSignature"))
            };
            XElement id = e.Element("STORAGE_IDENTIFIER");
            if (id != null)
            {
                lun.IdentifierCodeSet = (int)id.Attribute("codeSet");
                lun.IdentifierType = (int)id.Attribute("type");
                lun.Identifier = (string)id.Attribute("identifier");
            }
            return lun;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using MsStorLib.VSS;
using MsStorLib.VSS.Interfaces;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;
using ReplayManagerCommon.VSS;

namespace ReplayManagerUtil
{
    /// <summary>
    /// Reads the metadata of the VSS writers on this machine into the VssWriter model.
    /// </summary>
    public class VssUtil
    {
        private const uint VSS_S_OK = 0u;
        private const uint VSS_S_ASYNC_FINISHED = 0x0004230Au;

        public List<VssWriter> GatherWritersMetadata()
        {
            // A null name disables the name filter, so every readable writer is returned.
            return GatherWriterMetadataByName(null);
        }

        /// <summary>
        /// The metadata of the writers whose name matches (all writers when the name is null or
        /// empty); an empty list when VSS cannot be asked.
        /// </summary>
        public List<VssWriter> GatherWriterMetadataByName(string writerName)
        {
            List<VssWriter> writers = new List<VssWriter>();
            IVssBackupComponents backupComponents;
            uint rval = ReplayManagerRequestor.VSSRequestor.CreateVssBackupComponents(out backupComponents);
            // Both checks return before the try block, so the finally block only ever sees a
            // created object.
            if (rval != VSS_S_OK || backupComponents == null)
            {
                Logger.WriteLog("VssUtil: CreateVssBackupComponents failed, 0x{0:x}", rval);
                return writers;
            }

            try
            {
                // VSS needs InitializeForBackup before GatherWriterMetadata; passing null means no
                // earlier backup document is loaded.
                rval = backupComponents.InitializeForBackup(null);
                if (rval != VSS_S_OK)
                {
                    Logger.WriteLog("VssUtil: InitializeForBackup failed, 0x{0:x}", rval);
                    return writers;
                }

                IVssAsync pAsync;
                rval = backupComponents.GatherWriterMetadata(out pAsync);
                // Wait runs only when the call itself succeeded. When only the wait fails, the
                // logged code is still 0.
                if (rval != VSS_S_OK || !Wait(pAsync))
                {
                    Logger.WriteLog("VssUtil: GatherWriterMetadata failed, 0x{0:x}", rval);
                    return writers;
                }

                uint count;
                if (backupComponents.GetWriterMetadataCount(out count) != VSS_S_OK)
                    return writers;

                for (uint i = 0; i < count; i++)
                {
                    Guid instanceId;
                    IVssExamineWriterMetadata metadata;
                    // A writer whose metadata cannot be fetched is skipped, and the loop goes on
                    // with the next index.
                    if (backupComponents.GetWriterMetadata(i, out instanceId, out metadata) != VSS_S_OK || metadata == null)
                        continue;

                    string xml;
                    if (metadata.SaveAsXML(out xml) != VSS_S_OK || string.IsNullOrEmpty(xml))
                        continue;

                    // The parser returns null for a document it cannot read. The name test ignores
                    // case, so "sql writer" matches "SQL Writer".
                    VssWriter writer = VssApiUtil.VssWriterFromDocument(xml);
                    if (writer != null && (string.IsNullOrEmpty(writerName) || string.Compare(writer.Name, writerName, true) == 0))
                        writers.Add(writer);
                }

                // Releases the metadata VSS gathered, once every writer has been read.
                backupComponents.FreeWriterMetadata();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("VssUtil: error gathering writer metadata: {0}", ex);
            }
            finally
            {
                // Runs on every path once the object exists, including the early returns inside
                // the try block, so the COM reference is always released.
                if (Marshal.IsComObject(backupComponents))
                    Marshal.ReleaseComObject(backupComponents);
            }
            return writers;
        }

        private static bool Wait(IVssAsync pAsync)
        {
            // A timeout of -1 blocks until the operation ends. A missing async object counts as
            // failure.
            if (pAsync == null || pAsync.Wait(-1) != VSS_S_OK)
                return false;

            uint hr;
            int reserved = 0;
            // The wait can return OK even when the operation failed, so the final status is read
            // separately. It counts as success only when it is the finished code or zero.
            if (pAsync.QueryStatus(out hr, ref reserved) != VSS_S_OK)
                return false;
            return hr == VSS_S_ASYNC_FINISHED || hr == VSS_S_OK;
        }
    }

    /// <summary>
    /// Builds VssWriter objects from writer metadata documents as VSS gives them
    /// (IVssExamineWriterMetadata.SaveAsXML: elements in namespace x-schema:#VssWriterMetadataInfo).
    /// </summary>
    public static class VssApiUtil
    {
        // The document's names for the values of VSS's enumerations, in the order of their numbers.
        private static readonly string[] UsageTypes = { "", "BOOTABLE_SYSTEM_STATE", "SYSTEM_SERVICE", "USER_DATA", "OTHER" };
        private static readonly string[] SourceTypes = { "", "TRANSACTION_DB", "NONTRANSACTION_DB", "OTHER" };
        private static readonly string[] RestoreMethods = { "", "RESTORE_IF_NONE_THERE", "RESTORE_IF_CAN_BE_REPLACED", "STOP_RESTART_SERVICE",
            "RESTORE_TO_ALTERNATE_LOCATION", "REPLACE_AT_REBOOT", "REPLACE_AT_REBOOT_IF_CANNOT_REPLACE", "CUSTOM" };
        /// <summary>
        /// Each table's index is the enum's numeric value. Slot 0 is the empty name, so an unknown
        /// name falls back to 0.
        /// </summary>
        private static readonly string[] WriterRestores = { "", "never", "ifReplaceFails", "always" };
        private static readonly string[] ComponentTypes = { "", "DATABASE", "FILE_GROUP" };
        /// <summary>
        /// ComponentTypes and DescriptorTypes are matched against element local names, not
        /// attribute values.
        /// </summary>
        private static readonly string[] DescriptorTypes = { "", "EXCLUDE_FILES", "FILE_LIST", "DATABASE_FILES", "DATABASE_LOGFILES" };

        /// <summary>
        /// The writer a saved metadata document describes, ready for a restore; null when the
        /// document cannot be read. The examine-metadata object is not needed for that.
        /// </summary>
        public static VssWriter VssWriterInitializeForRestore(IntPtr pMetadata, string document)
        {
            // The pointer is ignored; only the XML is parsed.
            return VssWriterFromDocument(document);
        }

        internal static VssWriter VssWriterFromDocument(string document)
        {
            try
            {
                // Malformed XML throws here, and the catch block turns that into a null writer.
                XElement metadata = XElement.Parse(document);
                // Child lookups use the root's own namespace, so they work whatever namespace the
                // document declares.
                XNamespace ns = metadata.Name.Namespace;
                // A missing IDENTIFICATION element makes the attribute reads below throw, which
                // yields null. A missing RESTORE_METHOD is tolerated through ?., leaving Method
                // and SupportRestore at 0 and RebootRequired false.
                XElement identity = metadata.Element(ns + "IDENTIFICATION");
                XElement restore = metadata.Element(ns + "RESTORE_METHOD");
                // One volume snapshot is shared by every descriptor of this document.
                VolumeUtilEx volumes = VolumeUtilEx.CreateVolumeInfo();
                // The explicit Guid casts throw on a missing or ill-formed id, which rejects the
                // whole writer.
                VssWriter writer = new VssWriter
                {
                    Name = (string)identity.Attribute("friendlyName"),
                    ID = (Guid)identity.Attribute("writerId"),
                    InstanceId = (Guid)identity.Attribute("instanceId"),
                    InstanceName = (string)identity.Attribute("instanceName") ?? string.Empty,
                    Usage = (VSS_USAGE_TYPE)Index(UsageTypes, (string)identity.Attribute("usage")),
                    Source = (VSS_SOURCE_TYPE)Index(SourceTypes, (string)identity.Attribute("dataSource")),
                    Method = (VSS_RESTOREMETHOD_ENUM)Index(RestoreMethods, (string)restore?.Attribute("method")),
                    SupportRestore = (VSS_WRITERRESTORE_ENUM)Index(WriterRestores, (string)restore?.Attribute("writerRestore")),
                    RebootRequired = (string)restore?.Attribute("rebootRequired") == "yes",
                    WriterMetadataDocument = document
                };
                foreach (XElement exclude in metadata.Elements(ns + "EXCLUDE_FILES"))
                    writer.ExcludeFiles.Add(Descriptor(exclude, volumes));

                // A component's full path is its logical path and name, as VSS forms it.
                foreach (XElement element in metadata.Elements(ns + "BACKUP_LOCATIONS").Elements())
                {
                    string logicalPath = (string)element.Attribute("logicalPath") ?? string.Empty;
                    string name = (string)element.Attribute("componentName");
                    // For example, logical path "A\B" and name "C" give "\A\B\C"; an empty logical
                    // path gives "\C".
                    VssComponent component = new VssComponent
                    {
                        Name = name,
                        LogicalPath = logicalPath,
                        Caption = (string)element.Attribute("caption") ?? string.Empty,
                        ComponentType = (VSS_COMPONENT_TYPE)Index(ComponentTypes, element.Name.LocalName),
                        IsSelectable = (string)element.Attribute("selectable") == "yes",
                        NotifyOnBackupComplete = (string)element.Attribute("notifyOnBackupComplete") == "yes",
                        FullPath = logicalPath.Length == 0 ? @"\" + name : string.Format(@"\{0}\{1}", logicalPath, name)
                    };
                    // Only child elements carrying a path attribute become file descriptors; other
                    // children are ignored.
                    foreach (XElement file in element.Elements().Where(e => e.Attribute("path") != null))
                        component.Descriptors.Add(Descriptor(file, volumes));
                    // Initialize runs after the descriptors are added, and the writer's Initialize
                    // runs after all of its components.
                    component.Initialize();
                    writer.Components.Add(component);
                }
                writer.Initialize();
                return writer;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Unable to read writer metadata document: {0}", ex.Message);
                return null;
            }
        }

        private static int Index(string[] names, string name)
        {
            // Array.IndexOf returns -1 for null or unknown names, which is clamped to 0. For
            // example, "USER_DATA" gives 3, "other" in lower case gives 0, and a missing attribute
            // gives 0.
            return Math.Max(0, Array.IndexOf(names, name));
        }

        private static VssFileDescriptor Descriptor(XElement file, VolumeUtilEx volumes)
        {
            // Path keeps its unexpanded form; environment variables are expanded only for the
            // volume lookup.
            string path = (string)file.Attribute("path");
            return new VssFileDescriptor
            {
                FileType = (VSS_DESCRIPTOR_TYPE)Index(DescriptorTypes, file.Name.LocalName),
                Path = path,
                Filespec = (string)file.Attribute("filespec") ?? string.Empty,
                IsRecursive = (string)file.Attribute("recursive") == "yes",
                AffectedVolume = VolumeOf(volumes, Environment.ExpandEnvironmentVariables(path))
            };
        }

        /// <summary>
        /// The volume that holds a folder: the share (\\server\share\) of a UNC path, else the device id
        /// of the volume whose mount point is the longest one holding it.
        /// </summary>
        private static string VolumeOf(VolumeUtilEx volumes, string path)
        {
            if (WindowsUtil.IsUNCPath(path))
                return string.Join("\\", path.Split('\\').Take(4)) + "\\";
            // The trailing backslash lets a folder that is itself a mount point match that mount
            // point.
            string folder = path.TrimEnd('\\') + "\\";
            string device = string.Empty;
            int longest = 0;
            foreach (VolumeInfoClass volume in volumes.VolumeInformation)
            {
                foreach (string mount in volume.VolumeMountPoints)
                {
                    // The longest match wins. For "D:\Mnt\Db\", a mount point "D:\Mnt\" beats
                    // "D:\".
                    if (mount.Length > longest && folder.StartsWith(mount, StringComparison.OrdinalIgnoreCase))
                    {
                        longest = mount.Length;
                        device = volume.VolumeDeviceID;
                    }
                }
            }
            // Empty when no mount point holds the folder.
            return device;
        }
    }
}

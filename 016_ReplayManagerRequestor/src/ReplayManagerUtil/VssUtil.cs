using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using MsStorLib.VSS;
using MsStorLib.VSS.Interfaces;
using Galnoren.Common.Logging;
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
            if (rval != VSS_S_OK || backupComponents == null)
            {
                Logger.WriteLog("VssUtil: CreateVssBackupComponents failed, 0x{0:x}", rval);
                return writers;
            }

            try
            {
                rval = backupComponents.InitializeForBackup(null);
                if (rval != VSS_S_OK)
                {
                    Logger.WriteLog("VssUtil: InitializeForBackup failed, 0x{0:x}", rval);
                    return writers;
                }

                IVssAsync pAsync;
                rval = backupComponents.GatherWriterMetadata(out pAsync);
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
                    if (backupComponents.GetWriterMetadata(i, out instanceId, out metadata) != VSS_S_OK || metadata == null)
                        continue;

                    string xml;
                    if (metadata.SaveAsXML(out xml) != VSS_S_OK || string.IsNullOrEmpty(xml))
                        continue;

                    VssWriter writer = VssApiUtil.VssWriterFromDocument(xml);
                    if (writer != null && (string.IsNullOrEmpty(writerName) || string.Compare(writer.Name, writerName, true) == 0))
                        writers.Add(writer);
                }

                backupComponents.FreeWriterMetadata();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("VssUtil: error gathering writer metadata: {0}", ex);
            }
            finally
            {
                if (Marshal.IsComObject(backupComponents))
                    Marshal.ReleaseComObject(backupComponents);
            }
            return writers;
        }

        private static bool Wait(IVssAsync pAsync)
        {
            if (pAsync == null || pAsync.Wait(-1) != VSS_S_OK)
                return false;

            uint hr;
            int reserved = 0;
            if (pAsync.QueryStatus(out hr, ref reserved) != VSS_S_OK)
                return false;
            return hr == VSS_S_ASYNC_FINISHED || hr == VSS_S_OK;
        }
    }

    /// <summary>
    /// Builds VssWriter objects from writer metadata documents.
    /// </summary>
    public static class VssApiUtil
    {
        /// <summary>
        /// The writer a saved metadata document describes, ready for a restore; null when the
        /// document cannot be read. The examine-metadata object is not needed for that.
        /// </summary>
        public static VssWriter VssWriterInitializeForRestore(IntPtr pMetadata, string document)
        {
            return VssWriterFromDocument(document);
        }

        internal static VssWriter VssWriterFromDocument(string document)
        {
            try
            {
                VssWriter writer = new VssWriter();
                using (XmlTextReader reader = new XmlTextReader(new StringReader(document)))
                {
                    writer.Initialize(reader);
                }
                writer.WriterMetadataDocument = document;
                return writer;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Unable to read writer metadata document: {0}", ex.Message);
                return null;
            }
        }
    }
}

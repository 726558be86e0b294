// Stand-in for the vssapi.dll and kernel32.dll functions a requestor calls: CreateVssBackupComponents,
// CreateVssExamineWriterMetadata, ShouldBlockRevert, GetVolumeNameForVolumeMountPoint and
// GetVolumePathNamesForVolumeName. Off Windows the requestor calls these by name.
using System;
using System.Text;
using System.Xml;
using MsStorLib.VSS.Interfaces;

namespace WindowsVssStandIn
{
    public static class VssApi
    {
        public static uint CreateVssBackupComponents(out IVssBackupComponents ppBackup)
        {
            ppBackup = new VssBackupComponents();
            return VssBackupComponents.S_OK;
        }

        /// <summary>
        /// Checks that the writer metadata document can be read; no native examine object is handed out, the
        /// requestor reads the document itself.
        /// </summary>
        public static uint CreateVssExamineWriterMetadata(string bstrXML, out IntPtr ppMetadata)
        {
            ppMetadata = IntPtr.Zero;
            try
            {
                new XmlDocument().LoadXml(bstrXML);
                return VssBackupComponents.S_OK;
            }
            catch (XmlException)
            {
                return VssBackupComponents.E_INVALIDARG;
            }
        }

        /// <summary>
        /// No writer on this machine asks for reverts of a volume to be blocked.
        /// </summary>
        public static uint ShouldBlockRevert(string wszVolumeName, ref bool pbBlock)
        {
            if (Vds.FindVolume(wszVolumeName) == null)
                return VssBackupComponents.VSS_E_OBJECT_NOT_FOUND;
            pbBlock = false;
            return VssBackupComponents.S_OK;
        }

        public static uint GetLogicalDrives()
        {
            return Kernel32.GetLogicalDrives();
        }

        public static bool GetVolumeNameForVolumeMountPoint(string volumeMountPoint, StringBuilder volumeName, uint bufferLength)
        {
            return Kernel32.GetVolumeNameForVolumeMountPoint(volumeMountPoint, volumeName, bufferLength);
        }

        public static bool GetVolumePathNamesForVolumeName(string volumeName, StringBuilder volumePathNames, uint buffLen, ref uint retLen)
        {
            return Kernel32.GetVolumePathNamesForVolumeName(volumeName, volumePathNames, buffLen, ref retLen);
        }
    }
}

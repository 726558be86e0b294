using System;
using System.Reflection;
using System.Text;
using MsStorLib.VSS.Interfaces;

namespace ReplayManagerRequestor
{
	/// <summary>
	/// Off Windows there is no vssapi.dll and no kernel32.dll: the VSS stand-in (WindowsVssStandIn, loaded by
	/// name) answers these calls in their place. On Windows they go to the native functions as written.
	/// </summary>
	public partial class VSSRequestor
	{
		private const string VssStandIn = "WindowsVssStandIn.VssApi, WindowsVssStandIn";

		private static bool OnWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		private static object CallStandIn(string method, object[] args)
		{
			try
			{
				return Type.GetType(VssStandIn, true).GetMethod(method).Invoke(null, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		internal static uint GetLogicalDrives()
		{
			return (uint)CallStandIn("GetLogicalDrives", new object[0]);
		}

		internal static uint CreateVssBackupComponents(out IVssBackupComponents ppBackup)
		{
			if (OnWindows)
				return CreateVssBackupComponentsNative(out ppBackup);
			object[] args = new object[1];
			// Invoke writes out and ref parameters back into the argument array, so slot 0 holds
			// the created object afterwards.
			uint rval = (uint)CallStandIn("CreateVssBackupComponents", args);
			ppBackup = (IVssBackupComponents)args[0];
			return rval;
		}

		private static uint CreateVssExamineWriterMetadata(string bstrXML, out IntPtr ppMetadata)
		{
			if (OnWindows)
				return CreateVssExamineWriterMetadataNative(bstrXML, out ppMetadata);
			object[] args = new object[] { bstrXML, IntPtr.Zero };
			uint rval = (uint)CallStandIn("CreateVssExamineWriterMetadata", args);
			ppMetadata = (IntPtr)args[1];
			return rval;
		}

		private static uint ShouldBlockRevert(string wszVolumeName, ref bool pbBlock)
		{
			if (OnWindows)
				return ShouldBlockRevertNative(wszVolumeName, ref pbBlock);
			object[] args = new object[] { wszVolumeName, pbBlock };
			uint rval = (uint)CallStandIn("ShouldBlockRevert", args);
			pbBlock = (bool)args[1];
			return rval;
		}

		private static bool GetVolumeNameForVolumeMountPoint(string volumeMountPoint, StringBuilder volumeName, uint bufferLength)
		{
			if (OnWindows)
				return GetVolumeNameForVolumeMountPointNative(volumeMountPoint, volumeName, bufferLength);
			// The StringBuilder is filled in place, so nothing needs copying back.
			return (bool)CallStandIn("GetVolumeNameForVolumeMountPoint", new object[] { volumeMountPoint, volumeName, bufferLength });
		}

		private static bool GetVolumePathNamesForVolumeName(string volumeName, StringBuilder volumePathNames, uint buffLen, ref uint retLen)
		{
			if (OnWindows)
				return GetVolumePathNamesForVolumeNameNative(volumeName, volumePathNames, buffLen, ref retLen);
			object[] args = new object[] { volumeName, volumePathNames, buffLen, retLen };
			bool result = (bool)CallStandIn("GetVolumePathNamesForVolumeName", args);
			retLen = (uint)args[3];
			return result;
		}
	}
}

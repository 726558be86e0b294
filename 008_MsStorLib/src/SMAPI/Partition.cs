/*
 * Wraps one MSFT_Partition WMI object in the same way as Disk: properties are read through
 * SmapiInstances.Get and methods run through SmapiInstances.Invoke, which returns the method's
 * ReturnValue. A Partition can also be built from a WMI path, such as the one
 * PartitionToVolume.Partition gives; that constructor binds and fetches the object first. Dispose
 * disposes the held WMI object.
 */
using System;
using System.Collections.Generic;
using System.Management;
using MsStorLib.SMAPI.Instances;

namespace MsStorLib.SMAPI
{
    /// <summary>
    /// Wrapper of the MSFT_Partition class of the Storage Management API.
    /// </summary>
    public class Partition : IDisposable
    {
        private readonly ManagementBaseObject lateBoundObject;

        /// <summary>
        /// Bind calls Get right away, so a path to a partition that no longer exists fails here,
        /// not on the first property read.
        /// </summary>
        public Partition(ManagementPath path) : this(SmapiInstances.Bind(path)) { }
        public Partition(ManagementObject theObject) : this((ManagementBaseObject)theObject) { }
        public Partition(ManagementBaseObject theObject)
        {
            lateBoundObject = theObject;
        }

        public ManagementBaseObject LateBoundObject { get { return lateBoundObject; } }
        /// <summary>
        /// Rebuilt from the __PATH system property on each read; this is the path the
        /// ManagementPath constructor above accepts.
        /// </summary>
        public ManagementPath Path { get { return new ManagementPath((string)lateBoundObject["__PATH"]); } }

        public string DiskId { get { return SmapiInstances.Get<string>(lateBoundObject, "DiskId"); } }
        public ulong Offset { get { return SmapiInstances.Get<ulong>(lateBoundObject, "Offset"); } }
        public string[] AccessPaths { get { return SmapiInstances.Get<string[]>(lateBoundObject, "AccessPaths"); } }
        /// <summary>
        /// DiskNumber reads 0 when the value is null, so this is the only way to tell a missing
        /// number from disk 0.
        /// </summary>
        public bool IsDiskNumberNull { get { return lateBoundObject["DiskNumber"] == null; } }
        public uint DiskNumber { get { return SmapiInstances.Get<uint>(lateBoundObject, "DiskNumber"); } }
        public uint PartitionNumber { get { return SmapiInstances.Get<uint>(lateBoundObject, "PartitionNumber"); } }
        public bool IsHidden { get { return SmapiInstances.Get<bool>(lateBoundObject, "IsHidden"); } }
        public string Guid { get { return SmapiInstances.Get<string>(lateBoundObject, "Guid"); } }

        public static PartitionCollection GetInstances()
        {
            // A null property list makes the query select all properties.
            return GetInstances((string[])null);
        }

        public static PartitionCollection GetInstances(string[] selectedProperties)
        {
            PartitionCollection result = new PartitionCollection();
            foreach (ManagementObject mo in SmapiInstances.Query("MSFT_Partition", null, selectedProperties))
            {
                result.Add(new Partition(mo));
            }
            return result;
        }

        /// <summary>
        /// Only the non-null flags are put into the in-parameters: SetAttributes(null, true, null,
        /// null, out o) changes only IsHidden.
        /// </summary>
        public uint SetAttributes(bool? IsActive, bool? IsHidden, bool? IsReadOnly, bool? NoDefaultDriveLetter, out ManagementBaseObject outParams)
        {
            return SmapiInstances.Invoke((ManagementObject)lateBoundObject, "SetAttributes",
                new[] { "IsActive", "IsHidden", "IsReadOnly", "NoDefaultDriveLetter" },
                new object[] { IsActive, IsHidden, IsReadOnly, NoDefaultDriveLetter }, out outParams);
        }

        /// <summary>
        /// AccessPath and AssignDriveLetter may each be null; only a non-null one is passed to the
        /// method.
        /// </summary>
        public uint AddAccessPath(string AccessPath, bool? AssignDriveLetter, out ManagementBaseObject outParams)
        {
            return SmapiInstances.Invoke((ManagementObject)lateBoundObject, "AddAccessPath",
                new[] { "AccessPath", "AssignDriveLetter" }, new object[] { AccessPath, AssignDriveLetter }, out outParams);
        }

        public uint RemoveAccessPath(string AccessPath, out ManagementBaseObject outParams)
        {
            return SmapiInstances.Invoke((ManagementObject)lateBoundObject, "RemoveAccessPath",
                new[] { "AccessPath" }, new object[] { AccessPath }, out outParams);
        }

        /// <summary>
        /// Disposes the wrapped WMI object itself, not a copy.
        /// </summary>
        public void Dispose()
        {
            lateBoundObject.Dispose();
        }

        public class PartitionCollection : List<Partition> { }
    }
}

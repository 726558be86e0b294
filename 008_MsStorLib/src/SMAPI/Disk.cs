/*
 * Wraps one MSFT_Disk WMI object. Properties are read from the held object on each access through
 * SmapiInstances.Get, and methods go through SmapiInstances.Invoke, whose uint result
 * CommonSMAPI.LookupResultMessage can turn into text. GetInstances queries the MSFT_Disk class in
 * the storage namespace and wraps each object it returns.
 */
using System.Collections.Generic;
using System.Management;
using MsStorLib.SMAPI.Instances;

namespace MsStorLib.SMAPI
{
    /// <summary>
    /// Wrapper of the MSFT_Disk class of the Storage Management API.
    /// </summary>
    public class Disk
    {
        private readonly ManagementBaseObject lateBoundObject;

        /// <summary>
        /// Online and SetAttributes cast the held object back to ManagementObject. A Disk built
        /// from any other ManagementBaseObject makes those calls throw InvalidCastException.
        /// </summary>
        public Disk(ManagementObject theObject) : this((ManagementBaseObject)theObject) { }
        public Disk(ManagementBaseObject theObject)
        {
            lateBoundObject = theObject;
        }

        public ManagementBaseObject LateBoundObject { get { return lateBoundObject; } }

        /// <summary>
        /// A property whose value is null reads as the type's default (null, 0 or false), so Number
        /// 0 alone doesn't show that the disk is numbered 0.
        /// </summary>
        public string SerialNumber { get { return SmapiInstances.Get<string>(lateBoundObject, "SerialNumber"); } }
        public uint Number { get { return SmapiInstances.Get<uint>(lateBoundObject, "Number"); } }
        public string FriendlyName { get { return SmapiInstances.Get<string>(lateBoundObject, "FriendlyName"); } }
        public bool IsReadOnly { get { return SmapiInstances.Get<bool>(lateBoundObject, "IsReadOnly"); } }
        public bool IsOffline { get { return SmapiInstances.Get<bool>(lateBoundObject, "IsOffline"); } }
        public ushort OfflineReason { get { return SmapiInstances.Get<ushort>(lateBoundObject, "OfflineReason"); } }
        public uint NumberOfPartitions { get { return SmapiInstances.Get<uint>(lateBoundObject, "NumberOfPartitions"); } }

        public static DiskCollection GetInstances()
        {
            DiskCollection result = new DiskCollection();
            foreach (ManagementObject mo in SmapiInstances.Query("MSFT_Disk", null, null))
            {
                result.Add(new Disk(mo));
            }
            return result;
        }

        public uint Online(out ManagementBaseObject outParams)
        {
            return SmapiInstances.Invoke((ManagementObject)lateBoundObject, "Online", new string[0], new object[0], out outParams);
        }

        /// <summary>
        /// Each null argument stays out of the in-parameters: SetAttributes(null, true, null, out
        /// o) sets only IsReadOnly.
        /// </summary>
        public uint SetAttributes(string Guid, bool? IsReadOnly, uint? Signature, out ManagementBaseObject outParams)
        {
            return SmapiInstances.Invoke((ManagementObject)lateBoundObject, "SetAttributes",
                new[] { "Guid", "IsReadOnly", "Signature" }, new object[] { Guid, IsReadOnly, Signature }, out outParams);
        }

        public class DiskCollection : List<Disk> { }
    }
}

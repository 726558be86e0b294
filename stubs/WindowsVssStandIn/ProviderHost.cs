// Stand-in for the VSS service's side of a hardware provider: VSS loads the registered provider class
// (015's CGalnorenVSSProvider, a COM local server on Windows) into a host of its own and calls it through the
// provider interfaces. Here the host is an application domain of this process, so the provider's own settings,
// log and remoting listener stay apart from the requestor's; LUNs cross into it as plain Lun records and are
// turned into VDS_LUN_INFORMATION there.
using System;
using System.IO;
using System.Runtime.InteropServices;
using MsStorLib.VDS;
using MsStorLib.VDS.Structures;
using MsStorLib.VSS.Interfaces;

namespace WindowsVssStandIn
{
    /// <summary>
    /// A LUN as VDS describes it (VDS_LUN_INFORMATION), with its first device identifier.
    /// </summary>
    [Serializable]
    public class Lun
    {
        public string VendorId { get; set; }
        public string ProductId { get; set; }
        public string ProductRevision { get; set; }
        public string SerialNumber { get; set; }
        public int BusType { get; set; }
        public Guid DiskSignature { get; set; }
        public int IdentifierCodeSet { get; set; }
        public int IdentifierType { get; set; }
        public string Identifier { get; set; }

        public Lun Copy()
        {
            return (Lun)MemberwiseClone();
        }

        internal VDS_LUN_INFORMATION ToVds()
        {
            VDS_LUN_INFORMATION info = new VDS_LUN_INFORMATION();
            info.m_version = 1;
            info.m_BusType = (VDS_STORAGE_BUS_TYPE)BusType;
            info.m_szVendorId = VendorId;
            info.m_szProductId = ProductId;
            info.m_szProductRevision = ProductRevision;
            info.m_szSerialNumber = SerialNumber;
            info.m_diskSignature = DiskSignature;
            info.m_deviceIdDescriptor = new VDS_STORAGE_DEVICE_ID_DESCRIPTOR();
            if (!string.IsNullOrEmpty(Identifier))
            {
                byte[] id = new byte[Identifier.Length / 2];
                for (int i = 0; i < id.Length; i++)
                    id[i] = Convert.ToByte(Identifier.Substring(i * 2, 2), 16);
                VDS_STORAGE_IDENTIFIER storageId = new VDS_STORAGE_IDENTIFIER();
                storageId.m_CodeSet = (VDS_STORAGE_IDENTIFIER_CODE_SET)IdentifierCodeSet;
                storageId.m_Type = (VDS_STORAGE_IDENTIFIER_TYPE)IdentifierType;
                storageId.m_cbIdentifier = (uint)id.Length;
                storageId.m_rgbIdentifier = Marshal.AllocHGlobal(id.Length);
                Marshal.Copy(id, 0, storageId.m_rgbIdentifier, id.Length);
                info.m_deviceIdDescriptor.m_version = 16;
                info.m_deviceIdDescriptor.m_cIdentifiers = 1;
                info.m_deviceIdDescriptor.m_rgIdentifiers = Marshal.AllocHGlobal(Marshal.SizeOf(storageId));
                Marshal.StructureToPtr(storageId, info.m_deviceIdDescriptor.m_rgIdentifiers, false);
            }
            return info;
        }

        internal static Lun FromVds(VDS_LUN_INFORMATION info)
        {
            Lun lun = new Lun
            {
                VendorId = info.m_szVendorId,
                ProductId = info.m_szProductId,
                ProductRevision = info.m_szProductRevision,
                SerialNumber = info.m_szSerialNumber,
                BusType = (int)info.m_BusType,
                DiskSignature = info.m_diskSignature
            };
            // Only the first entry of the descriptor's identifier list is read back, even when
            // m_cIdentifiers is larger; a VDS descriptor can list several identifiers for one LUN,
            // and the rest are dropped here.
            if (info.m_deviceIdDescriptor.m_cIdentifiers > 0 && info.m_deviceIdDescriptor.m_rgIdentifiers != IntPtr.Zero)
            {
                VDS_STORAGE_IDENTIFIER storageId = (VDS_STORAGE_IDENTIFIER)Marshal.PtrToStructure(info.m_deviceIdDescriptor.m_rgIdentifiers, typeof(VDS_STORAGE_IDENTIFIER));
                byte[] id = new byte[storageId.m_cbIdentifier];
                if (storageId.m_rgbIdentifier != IntPtr.Zero)
                    Marshal.Copy(storageId.m_rgbIdentifier, id, 0, id.Length);
                lun.IdentifierCodeSet = (int)storageId.m_CodeSet;
                lun.IdentifierType = (int)storageId.m_Type;
                lun.Identifier = BitConverter.ToString(id).Replace("-", "").ToLowerInvariant();
            }
            return lun;
        }
    }

    /// <summary>
    /// Runs in the provider's application domain and calls the provider object there.
    /// </summary>
    public class ProviderHost : MarshalByRefObject
    {
        /// <summary>
        /// The hardware provider registered with VSS on this machine: its provider id and its class.
        /// </summary>
        public static readonly Guid ProviderId = new Guid("04B13E6A-422F-4b94-A5AB-F988F69CE6DD");
        public const string ProviderClass = "ReplayManagerProvider.CGalnorenVSSProvider, ReplayManagerProvider";

        private static readonly object loadLock = new object();
        private static ProviderHost loaded;

        private object provider;

        /// <summary>
        /// The provider, loaded once per process the first time VSS needs it (OnLoad is called then).
        /// </summary>
        public static ProviderHost Loaded
        {
            get
            {
                lock (loadLock)
                {
                    if (loaded == null)
                    {
                        string folder = Path.GetDirectoryName(new Uri(typeof(ProviderHost).Assembly.CodeBase).LocalPath);
                        AppDomainSetup setup = new AppDomainSetup { ApplicationBase = folder, ApplicationName = "ReplayManagerProvider" };
                        string config = Path.Combine(folder, "ReplayManagerProvider.exe.config");
                        if (File.Exists(config))
                            setup.ConfigurationFile = config;
                        AppDomain domain = AppDomain.CreateDomain("ReplayManagerProvider.exe", null, setup);
                        ProviderHost host = (ProviderHost)domain.CreateInstanceAndUnwrap(typeof(ProviderHost).Assembly.FullName, typeof(ProviderHost).FullName);
                        uint hr = host.Load(SettingsFolder);
                        if (hr != 0)
                            throw new InvalidOperationException(string.Format("Provider OnLoad returned 0x{0:x}", hr));
                        // The host stays loaded for the rest of the process, and OnUnload is never
                        // called. VSS, by contrast, unloads a provider that has been idle and
                        // calls IVssProviderNotifications.OnUnload before doing so.
                        loaded = host;
                    }
                    return loaded;
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Where this machine's settings are kept. VSS and the requestor's service read the same machine
        /// settings on Windows; the provider's host is pointed at the folder the requestor uses.
        /// </summary>
        private static string SettingsFolder
        {
            get { return (string)SettingsField.GetValue(null); }
            set { SettingsField.SetValue(null, value); }
        }

        private static System.Reflection.FieldInfo SettingsField
        {
            get { return typeof(ReplayManagerCommon.Common.XmlConfig).GetField("xmlConfigPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static); }
        }

        public uint Load(string settingsFolder)
        {
            SettingsFolder = settingsFolder;
            ReplayManagerCommon.Common.XmlConfig.Refresh();
            provider = Activator.CreateInstance(Type.GetType(ProviderClass, true));
            return ((IVssProviderNotifications)provider).OnLoad(null);
        }

        private IVssHardwareSnapshotProviderEx Hardware
        {
            get { return (IVssHardwareSnapshotProviderEx)provider; }
        }

        private IVssProviderCreateSnapshotSet Create
        {
            get { return (IVssProviderCreateSnapshotSet)provider; }
        }

        private static VDS_LUN_INFORMATION[] ToVds(Lun[] luns)
        {
            return Array.ConvertAll(luns, l => l.ToVds());
        }

        public uint AreLunsSupported(int context, string[] devices, Lun[] luns, out bool supported)
        {
            VDS_LUN_INFORMATION[] info = ToVds(luns);
            uint hr = Hardware.AreLunsSupported(luns.Length, context, devices, info, out supported);
            for (int i = 0; i < luns.Length; i++)
                luns[i] = Lun.FromVds(info[i]);
            return hr;
        }

        public uint FillInLunInfo(string device, ref Lun lun, out bool supported)
        {
            VDS_LUN_INFORMATION info = lun.ToVds();
            uint hr = Hardware.FillInLunInfo(device, ref info, out supported);
            lun = Lun.FromVds(info);
            return hr;
        }

        public uint BeginPrepareSnapshot(Guid setId, Guid snapshotId, int context, string[] devices, Lun[] luns)
        {
            return Hardware.BeginPrepareSnapshot(setId, snapshotId, context, luns.Length, devices, ToVds(luns));
        }

        public uint EndPrepareSnapshots(Guid setId) { return Create.EndPrepareSnapshots(setId); }
        public uint PreCommitSnapshots(Guid setId) { return Create.PreCommitSnapshots(setId); }
        public uint CommitSnapshots(Guid setId) { return Create.CommitSnapshots(setId); }
        public uint PostCommitSnapshots(Guid setId, int count) { return Create.PostCommitSnapshots(setId, count); }
        public uint PreFinalCommitSnapshots(Guid setId) { return Create.PreFinalCommitSnapshots(setId); }
        public uint PostFinalCommitSnapshots(Guid setId) { return Create.PostFinalCommitSnapshots(setId); }
        public uint AbortSnapshots(Guid setId) { return Create.AbortSnapshots(setId); }

        public uint GetTargetLuns(string[] devices, Lun[] sources, out Lun[] destinations)
        {
            VDS_LUN_INFORMATION[] target = new VDS_LUN_INFORMATION[sources.Length];
            uint hr = Hardware.GetTargetLuns(sources.Length, devices, ToVds(sources), target);
            destinations = Array.ConvertAll(target, Lun.FromVds);
            return hr;
        }

        public uint LocateLuns(Lun[] luns)
        {
            return Hardware.LocateLuns(luns.Length, ToVds(luns));
        }

        public uint OnLunEmpty(string device, Lun lun)
        {
            VDS_LUN_INFORMATION info = lun.ToVds();
            return Hardware.OnLunEmpty(device, ref info);
        }

        public uint OnLunStateChange(Lun[] snapshotLuns, Lun[] originalLuns, int flags)
        {
            return Hardware.OnLunStateChange(ToVds(snapshotLuns), ToVds(originalLuns), snapshotLuns.Length, flags);
        }

        /// <summary>
        /// Resynchronizes and waits for the provider's asynchronous operation; returns its status.
        /// </summary>
        public uint ResyncLuns(Lun[] sources, Lun[] targets)
        {
            IVssAsync pAsync;
            uint hr = Hardware.ResyncLuns(ToVds(sources), ToVds(targets), sources.Length, out pAsync);
            if (hr != 0 || pAsync == null)
                return hr;
            hr = pAsync.Wait(-1);
            if (hr != 0)
                return hr;
            uint status;
            int reserved = 0;
            hr = pAsync.QueryStatus(out status, ref reserved);
            return hr != 0 ? hr : status;
        }
    }
}

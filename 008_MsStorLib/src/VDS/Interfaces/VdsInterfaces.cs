using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Runtime.InteropServices;
using MsStorLib.VDS.Structures;

namespace MsStorLib.VDS.Interfaces
{
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IEnumVdsObject. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("118610B7-8D94-4030-B5B8-500889788E4E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IEnumVdsObject
    {
        /// <summary>
        /// PreserveSig hands back the raw HRESULT as a uint, so a failure never throws; callers
        /// must test the value themselves. The array behind ppObjectArray is valid only for
        /// pcFetched entries, which can be fewer than celt at the end of the enumeration.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Next(uint celt, out IntPtr ppObjectArray, out uint pcFetched);
        /// <summary>
        /// Returns the HRESULT unchanged; skipping past the last object does not throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Skip(uint celt);
        /// <summary>
        /// Sets the enumeration back to its first object without building a new enumerator.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Reset();
        /// <summary>
        /// The clone comes back as a raw IntPtr, so the caller owns that reference and must convert
        /// and release it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Clone(out IntPtr ppEnum);
    }
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsAdmin. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("d188e97d-85aa-4d33-abc6-26299a10ffc1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsAdmin
    {
        /// <summary>
        /// Both GUIDs are passed by value and the three strings are marshalled as null-terminated
        /// UTF-16. With PreserveSig, a failing HRESULT is returned instead of being raised as an
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint RegisterProvider(Guid providerId, Guid providerClsid, [MarshalAs(UnmanagedType.LPWStr)] string pwszName, uint type, [MarshalAs(UnmanagedType.LPWStr)] string pwszMachineName, [MarshalAs(UnmanagedType.LPWStr)] string pwszVersion, Guid guidVersionId);
        /// <summary>
        /// Also uses PreserveSig, so a failing HRESULT surfaces as the returned value rather than as
        /// an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint UnregisterProvider(Guid providerId);
    }
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsAdvancedDisk. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("6E6F6B40-977C-4069-BDDD-AC710059F8C0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsAdvancedDisk
    {
        /// <summary>
        /// A partition is always addressed by its byte offset on the disk, not by an index; the
        /// same rule applies to every method below that takes ullOffset.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPartitionProperties(ulong ullOffset, ref VDS_PARTITION_PROP pPartitionProp);
        /// <summary>
        /// The property array comes back as unmanaged memory behind an IntPtr, and
        /// plNumberOfPartitions gives how many entries it holds. A count of zero means there is
        /// nothing to read from the pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryPartitions(out IntPtr ppPartitionPropArray, ref uint plNumberOfPartitions);
        /// <summary>
        /// Returns as soon as the work is queued; the partition exists only after ppAsync.Wait
        /// reports a success HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint CreatePartition(ulong ullOffset, ulong ullSize, CREATE_PARTITION_PARAMETERS para, out IVdsAsync ppAsync);
        /// <summary>
        /// bForce and bForceProtected are marshalled as 4-byte Win32 BOOL, the default for bool
        /// parameters in COM interop.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint DeletePartition(ulong ullOffset, bool bForce, bool bForceProtected);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint ChangeAttributes(ulong ullOffset, CHANGE_ATTRIBUTES_PARAMETERS para);

        /// <summary>
        /// A char is marshalled here as a single UTF-16 code unit holding the letter.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint AssignDriveLetter(ulong ullOffset, char wcLetter); 
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint DeleteDriveLetter(ulong ullOffset, char wcLetter);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetDriveLetter(ulong ullOffset, out char wcLetter);

        /// <summary>
        /// Both the call's return value and the HRESULT from ppAsync.Wait must be checked, because
        /// a format can fail after it has been started.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint FormatPartition(ulong ullOffset, uint type, [MarshalAs(UnmanagedType.LPWStr)] string pwszLabel, int dwUnitAllocationSize, bool bForce, bool bQuickFormat, bool bEnableCompression, out IVdsAsync ppAsync);
        /// <summary>
        /// Works on the whole disk rather than on one offset, which is why no ullOffset is taken.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Clean(bool bForce, bool bForceOEM, bool bFullClean, out IVdsAsync ppAsync);
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsAdvancedDisk2. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("9723F420-9355-42DE-AB66-E31BB15BEEAC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsAdvancedDisk2
    {
        /// <summary>
        /// Takes the partition by offset; bForce is marshalled as a 4-byte BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint ChangePartitionType(ulong ullOffset, bool bForce, CHANGE_PARTITION_TYPE_PARAMETERS para);
    }
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsAdviseSink. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("8326cd1d-cf59-4936-b786-5efc08798e25")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsAdviseSink
    {
        /// <summary>
        /// SizeParamIndex = 0 tells the marshaller to size the array from lNumberOfNotifications.
        /// For example, a count of 3 marshals three VDS_NOTIFICATION entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint OnNotify(int lNumberOfNotifications, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] VDS_NOTIFICATION[] pNotificationArray);
    }
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsAsync. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("D5D23B6D-5A55-4492-9889-397A3C2D2DBC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsAsync
    {
        /// <summary>
        /// Cancel's own HRESULT only says whether the request was accepted; the operation's final
        /// result still comes from Wait.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Cancel();
        /// <summary>
        /// The return value reports the wait itself, while pHrResult carries the operation's
        /// outcome. Both must be checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Wait(out uint pHrResult, out VDS_ASYNC_OUTPUT pAsyncOut);
        /// <summary>
        /// Polls without blocking; pulPercentCompleted is valid only when the returned HRESULT
        /// shows success.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryStatus(out uint pHrResult, out uint pulPercentCompleted);
    }
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsController. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("CB53D96E-DFFB-474A-A078-790D1E2BC082")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsController
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetProperties(out VDS_CONTROLLER_PROP pControllerProp);
        /// <summary>
        /// The subsystem comes back as a raw interface pointer that the caller must convert and
        /// release.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetSubSystem(out IntPtr ppSubSystem);
        /// <summary>
        /// The port number is passed as a 16-bit short.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPortProperties(short sPortNumber, out VDS_PORT_PROP pPortProp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint FlushCache();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint InvalidateCache();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Reset();

        /// <summary>
        /// Unlike IVdsControllerPort.QueryAssociatedLuns, this returns a typed enumerator instead
        /// of a raw pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryAssociatedLuns(out IEnumVdsObject ppEnum);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetStatus(VDS_CONTROLLER_STATUS status);
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsControllerControllerPort. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("CA5D735F-6BAE-42C0-B30E-F2666045CE71")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsControllerControllerPort
    {
        /// <summary>
        /// A raw pointer enumerator; the caller is responsible for wrapping it and releasing it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryControllerPorts(out IntPtr ppEnum);
    }
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsControllerPort. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("18691D0D-4E7F-43E8-92E4-CF44BEEED11C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsControllerPort
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetProperties(out VDS_PORT_PROP pPortProp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetController(out IntPtr ppController);
        /// <summary>
        /// Returns a raw IntPtr, whereas IVdsController returns IEnumVdsObject for the same query.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryAssociatedLuns(out IntPtr ppEnum);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Reset();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetStatus(VDS_PORT_STATUS status);
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsCreatePartitionEx. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("9882F547-CFC3-420B-9750-00DFBEC50662")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsCreatePartitionEx
    {
        /// <summary>
        /// Same as IVdsAdvancedDisk.CreatePartition, but ulAlign adds an alignment value. The
        /// result is known only after ppAsync.Wait.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint CreatePartitionEx(ulong ullOffset, ulong ullSize, uint ulAlign, CREATE_PARTITION_PARAMETERS para, out IVdsAsync ppAsync);
    }
    
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsDisk. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("07E5C822-F00C-47A1-8FCE-B244DA56FD06")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsDisk
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetProperties(out VDS_DISK_PROP pDiskProperties);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPack(out IVdsPack ppPack);

        /// <summary>
        /// Passed by ref, so the structure is copied in and out across the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetIdentificationData(ref VDS_LUN_INFORMATION pLunInfo);

        /// <summary>
        /// Extents come back as unmanaged memory, and plNumberOfExtents bounds how many entries may
        /// be read from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryExtents(out IntPtr ppExtentArray, ref uint plNumberOfExtents);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint ConvertStyle(VDS_PARTITION_STYLE NewStyle);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetFlags(uint ulFlags);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint ClearFlags(uint ulFlags);
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsDisk2. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("40F73C8B-687D-4a13-8D96-3D7F2E683936")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsDisk2
    {
        /// <summary>
        /// Explicit Bool marshalling makes the 4-byte Win32 BOOL layout visible at the call site.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetSANMode([MarshalAs(UnmanagedType.Bool)] bool bEnable);
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsDiskOnline. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("90681B1D-6A7F-48e8-9061-31B7AA125322")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsDiskOnline
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Online();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Offline();
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsDiskPartitionMF. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("538684E0-BA3D-4BC0-ACA9-164AFF85C2A9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsDiskPartitionMF
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPartitionFileSystemProperties(ulong ullOffset, out VDS_FILE_SYSTEM_PROP pFileSystemProp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetPartitionFileSystemTypeName(ulong ullOffset, [MarshalAs(UnmanagedType.LPWStr)] out string ppwszFileSystemTypeName);
        /// <summary>
        /// The records come back as an unmanaged array of plNumberOfFileSystems entries, which the
        /// caller frees with CoTaskMemFree.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryPartitionFileSystemFormatSupport(ulong ullOffset, out IntPtr ppFileSystemSupportProps, out int plNumberOfFileSystems);
        /// <summary>
        /// The file system is chosen by name and revision rather than by the numeric type used in
        /// FormatPartition.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint FormatPartitionEx(ulong ullOffset, [MarshalAs(UnmanagedType.LPWStr)] string pwszFileSystemTypeName, ushort usFileSystemRevision, uint ulDesiredUnitAllocationSize, [MarshalAs(UnmanagedType.LPWStr)] string pwszLabel, bool bForce, bool bQuickFormat, bool bEnableCompression, out IVdsAsync ppAsync);
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsDrive. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("FF24EFA4-AADE-4B6B-898B-EAA6A20887C7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsDrive
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetProperties(out VDS_DRIVE_PROP pDriveProp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetSubSystem(out IntPtr ppSubSystem);
        /// <summary>
        /// SizeParamIndex 1 gives the LPArray out parameter its size hint, so the marshaller takes
        /// its length from plNumberOfExtents.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryExtents([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] out VDS_DRIVE_EXTENT[] ppExtentArray, out int plNumberOfExtents);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetFlags(uint ulFlags);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint ClearFlags(uint ulFlags);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetStatus(VDS_DRIVE_STATUS status);
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsDrive2. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("60B5A730-ADDF-4436-8CA7-5769E2D1FFA4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsDrive2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetProperties2(out VDS_DRIVE_PROP2 pDriveProp2);
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsHbaPort. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("2abd757f-2851-4997-9a13-47d2a885d6ca")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsHbaPort
    {
        /// <summary>
        /// VDS_HBAPORT_PROP is marked [In, Out], so the values written by the callee are copied
        /// back into the passed object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetProperties([In, Out] VDS_HBAPORT_PROP pHbaPortProp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetAllPathStatuses(VDS_PATH_STATUS status);
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsHwProvider. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("D99BDAAE-B13A-4178-9FDB-E27F16B4603E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsHwProvider
    {

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QuerySubSystems(out IEnumVdsObject ppEnum);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Reenumerate();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Refresh();
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsHwProviderPrivate. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("98f17bf3-9f33-4f12-8714-8b4075092c2e")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsHwProviderPrivate
    {
        /// <summary>
        /// pVdsLunInformation is passed as an unmanaged pointer that the caller must allocate and
        /// fill.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryIfCreatedLun([MarshalAs(UnmanagedType.LPWStr)] string pwszDevicePath, IntPtr pVdsLunInformation, out Guid pLunId);
    }
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsHwProviderPrivateMpio. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("310a7715-ac2b-4c6f-9827-3d742f351676")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsHwProviderPrivateMpio
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint SetAllPathStatusesFromHbaPort(VDS_HBAPORT_PROP hbaPortProp, VDS_PATH_STATUS status);
    }
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsHwProviderStoragePools. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("D5B5937A-F188-4C79-B86C-11C920AD11B8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsHwProviderStoragePools
    {
        /// <summary>
        /// The unmasking list is passed as a single LPWStr, and the LUN exists only after ppAsync
        /// completes.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint CreateLunInStoragePool(VDS_LUN_TYPE type, ulong ullSizeInBytes, Guid StoragePoolId, [MarshalAs(UnmanagedType.LPWStr)] string pwszUnmaskingList, VDS_HINTS2 pHints2, out IVdsAsync ppAsync);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryStoragePools(uint ulFlags, ulong ullRemainingFreeSpace, VDS_POOL_ATTRIBUTES pPoolAttributes, out IEnumVdsObject ppEnum);
    }

    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsHwProviderType. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("3E0F5166-542D-4FC6-947A-012174240B7E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsHwProviderType
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetProviderType(out VDS_HWPROVIDER_TYPE pType);
    }
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsHwProviderType2. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("8190236f-c4d0-4e81-8011-d69512fcc984")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsHwProviderType2
    {
        /// <summary>
        /// Declared with the same out enum type as GetProviderType.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetProviderType2(out VDS_HWPROVIDER_TYPE pType);
    }
    /// <summary>
    /// Represents the Microsoft Virtual Disk Service interface IVdsIscsiInitiatorAdapter. This interface is imported manually from the C++ declaration into C# code.
    /// </summary>
    [Guid("B07FEDD4-1682-4440-9189-A39B55194DC5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(false)]
    public interface IVdsIscsiInitiatorAdapter
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint GetProperties(out VDS_ISCSI_INITIATOR_ADAPTER_PROP pInitiatorAdapterProp);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint QueryInitiatorPortals(out IEnumVdsObject ppEnum);
        /// <summary>
        /// The three GUIDs select the target, the target portal and the initiator portal.
        /// Completion must be awaited through ppAsync.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint LoginToTarget(VDS_ISCSI_LOGIN_TYPE loginType, Guid targetId, Guid targetPortalId, Guid initiatorPortalId,
            uint ulLoginFlags, bool bHeaderDigest, bool bDataDigest, VDS_ISCSI_AUTH_TYPE authType, out IVdsAsync ppAsync);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint LogoutFromTarget(Guid targetId, out IVdsAsync ppAsync);
    }
}

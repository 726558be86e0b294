/*
 * Declares managed views of native VSS COM interfaces: hardware snapshot providers, the steps that
 * create a snapshot set, writer metadata and object enumeration. Every method carries PreserveSig,
 * so the native HRESULT comes back as a uint instead of being thrown, and each caller must check
 * it. The metadata interfaces return IVssWMComponent and IVssWMFiledesc objects, and a component
 * in turn returns file descriptors and dependencies. LUN arrays are sized from a sibling count
 * argument, strings cross as BSTR unless marked LPWStr, and bool outputs are four-byte BOOLs.
 * Within each interface the declaration order is the vtable order, so members must not be
 * reordered, inserted or removed.
 */
using MsStorLib.VDS.Structures;
using MsStorLib.VSS.Structures;
using System;
using System.Runtime.InteropServices;

namespace MsStorLib.VSS.Interfaces
{

    #region IVssHardwareSnapshotProviderEx

    /// <summary>
    /// Defines an interface that extends the functionality published  
    /// in the IVssHardwareSnapshotProvider interface. 
    /// </summary>
    [ComVisible(false), ComImport,
    Guid("7F5BA925-CDB1-4d11-A71F-339EB7E709FD"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssHardwareSnapshotProviderEx
    {
        #region AreLunsSupported
        /// <summary>
        /// Asks the provider whether it can handle a set of LUNs. SizeParamIndex = 0 sizes both
        /// arrays from lLunCount, so each must hold at least that many entries; with lLunCount 2,
        /// two device names and two LUN structures are marshaled. pLunInformation is In/Out, so
        /// whatever the provider writes into the structures is copied back into the managed array.
        /// The yes/no answer comes in pbIsSupported, separate from the HRESULT.
        /// </summary>
        [PreserveSig]
        uint AreLunsSupported(
            int lLunCount,
            int lContext,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.LPWStr), In] string[] rgwszDevices,
            [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] VDS_LUN_INFORMATION[] pLunInformation,
            [MarshalAs(UnmanagedType.Bool)] out bool pbIsSupported);
        #endregion

        #region FillInLunInfo
        /// <summary>
        /// The single LUN structure goes by reference so the provider can fill it in place, and the
        /// caller reads the updated fields after the call. The device name crosses as a
        /// null-terminated wide string, not the default BSTR.
        /// </summary>
        [PreserveSig]
        uint FillInLunInfo(
            [MarshalAs(UnmanagedType.LPWStr)] string wszDeviceName,
            ref VDS_LUN_INFORMATION pLunInfo,
            [MarshalAs(UnmanagedType.Bool)] out bool pbIsSupported);
        #endregion

        #region BeginPrepareSnapShot
        /// <summary>
        /// lLunCount is the fourth argument, after the two GUIDs and lContext, so SizeParamIndex is
        /// 3 here rather than 0. Moving lLunCount without updating both indexes would size the
        /// arrays from the wrong argument.
        /// </summary>
        [PreserveSig]
        uint BeginPrepareSnapshot(
            Guid SnapshotSetId,
            Guid SnapshotId,
            int lContext,
            int lLunCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3, ArraySubType = UnmanagedType.LPWStr), In] string[] rgDeviceNames,
            [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] VDS_LUN_INFORMATION[] rgLunInformation);
        #endregion

        #region GetTargetLuns
        /// <summary>
        /// The source array is In only and is never copied back, while rgDestinationLuns is In/Out
        /// so the provider's results reach the caller. All three arrays are sized by lLunCount and
        /// must be at least that long.
        /// </summary>
        [PreserveSig]
        uint GetTargetLuns(
            int lLunCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.LPWStr), In] string[] rgDeviceNames,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] VDS_LUN_INFORMATION[] rgSourceLuns,
            [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] VDS_LUN_INFORMATION[] rgDestinationLuns);
        #endregion

        #region LocateLuns
        /// <summary>
        /// Input only: changes the provider makes to these LUN structures are not copied back to
        /// the managed array.
        /// </summary>
        [PreserveSig]
        uint LocateLuns(
            int lLunCount,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] VDS_LUN_INFORMATION[] rgSourceLuns);
        #endregion

        #region OnLunEmpty
        /// <summary>
        /// The LUN structure is passed by reference, so the provider can change it and those
        /// changes are visible to the caller afterwards.
        /// </summary>
        [PreserveSig]
        uint OnLunEmpty(
            [MarshalAs(UnmanagedType.LPWStr)] string wszDeviceName,
            ref VDS_LUN_INFORMATION pInformation);
        #endregion

        #region GetProviderCapabilities
        /// <summary>
        /// The 64-bit mask is passed by reference, so the caller's value goes in and the provider's
        /// value replaces it on return.
        /// </summary>
        [PreserveSig]
        uint GetProviderCapabilities(ref ulong pllOriginalCapabilityMask);
        #endregion

        #region OnLunStateChange
        /// <summary>
        /// lLunCount is the third argument, hence SizeParamIndex = 2 on both arrays, which must be
        /// equally long; lFlags follows as a plain integer.
        /// </summary>
        [PreserveSig]
        uint OnLunStateChange(
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] VDS_LUN_INFORMATION[] pSnapshotLuns,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] VDS_LUN_INFORMATION[] pOriginalLuns,
            int lLunCount,
            int lFlags);
        #endregion

        #region ResyncLuns
        /// <summary>
        /// Same array sizing as OnLunStateChange. ppAsync receives an interface pointer that the
        /// runtime wraps as IVssAsync, so the HRESULT here describes only the call itself.
        /// </summary>
        [PreserveSig]
        uint ResyncLuns(
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] VDS_LUN_INFORMATION[] pSourceLuns,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] VDS_LUN_INFORMATION[] pTargetLuns,
            int lLunCount,
            out IVssAsync ppAsync);
        #endregion

        #region OnReUseLuns
        /// <summary>
        /// Same layout as OnLunStateChange without the flags argument, so both arrays are again
        /// sized by the third argument.
        /// </summary>
        [PreserveSig]
        uint OnReuseLuns(
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] VDS_LUN_INFORMATION[] pSnapshotLuns,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2), In] VDS_LUN_INFORMATION[] pOriginalLuns,
            int lLunCount);
        #endregion
    }
    #endregion

    #region IVssProviderNotifications

    /// <summary>
    /// The IVssProvider interface exposes additional methods on a snapshot  
    /// provider object that enables it to be called when it is loaded and when it is about to  
    /// be unloaded.
    /// </summary>
    [ComVisible(false), ComImport,
    Guid("E561901F-03A5-4afe-86D0-72BAEECE7004"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssProviderNotifications
    {
        /// <summary>
        /// pCallback is marshaled as a bare IUnknown, so any COM object can be passed without the
        /// marshaler requiring a particular interface.
        /// </summary>
        [PreserveSig]
        uint OnLoad(
            [MarshalAs(UnmanagedType.IUnknown)] object pCallback);

        /// <summary>
        /// bForceUnload is a plain int, not a bool, so it crosses as a four-byte integer with zero
        /// and nonzero as its values.
        /// </summary>
        [PreserveSig]
        uint OnUnload(int bForceUnload);
    }
    #endregion

    #region IVssProviderCreateSnapshotSet

    /// <summary>
    /// Part of the IVssHardwareSnapshotProviderEx interface. It includes functions to 
    /// gather information about the set that is about to be snapshot.
    /// </summary>
    [ComVisible(false), ComImport,
    Guid("5F894E5B-1E39-4778-8E23-9ABAD9F0E08C"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssProviderCreateSnapshotSet
    {
        #region EndPrepareSnapshot
        /// <summary>
        /// Every method in this interface takes only the snapshot set GUID, the same identifier
        /// passed to BeginPrepareSnapshot, as its main argument.
        /// </summary>
        [PreserveSig]
        uint EndPrepareSnapshots(Guid SnapshotSetId);
        #endregion

        #region PreCommitSnapshots
        [PreserveSig]
        uint PreCommitSnapshots(Guid SnapshotSetId);
        #endregion

        #region CommitSnapshots
        [PreserveSig]
        uint CommitSnapshots(Guid SnapshotSetId);
        #endregion

        #region PostCommitSnapshots 
        /// <summary>
        /// Besides the set GUID this step also receives the number of snapshots as a plain integer.
        /// </summary>
        [PreserveSig]
        uint PostCommitSnapshots(Guid SnapshotSetId, int lSnapshotsCount);
        #endregion

        #region PreFinalCommitSnapshots
        [PreserveSig]
        uint PreFinalCommitSnapshots(Guid SnapshotSetId);
        #endregion

        #region PostFinalCommitSnapshots
        [PreserveSig]
        uint PostFinalCommitSnapshots(Guid SnapshotSetId);
        #endregion

        #region AbortSnapshots
        /// <summary>
        /// Takes the same set GUID as the other steps, so it can refer to a set at any point in the
        /// sequence.
        /// </summary>
        [PreserveSig]
        uint AbortSnapshots(Guid SnapshotSetId);

        #endregion
    }
    #endregion

    #region IHardwareSnapShotProvider --- OBSOLETE ---

    /// <summary>
    /// Defines an interface that extends the functionality published in the IVssSnapshotProvider  
    /// interface. This interface includes methods that are only called by hardware-based snapshot  
    /// providers.
    /// </summary>
    /// <remarks>
    /// --- OBSOLETE ---
    /// --- OBSOLETE "IHardwareSnapshotProvider"https://msdn.microsoft.com/en-us/library/windows/desktop/aa382402(v=vs.85).aspx
    /// </remarks>
    [ComVisible(false), ComImport,
    Guid("9593A157-44E9-4344-BBEB-44FBF9B06B10"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssHardwareSnapshotProvider
    {
        #region AreLunsSupported
        /// <summary>
        /// Same signature as the first method of IVssHardwareSnapshotProviderEx. Both interfaces
        /// list these six methods in the same order, but their GUIDs differ, so a cast to either
        /// one queries the object for its own GUID.
        /// </summary>
        [PreserveSig]
        uint AreLunsSupported(
            int lLunCount,
            int lContext,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.LPWStr), In] string[] rgwszDevices,
            [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] VDS_LUN_INFORMATION[] pLunInformation,
            [MarshalAs(UnmanagedType.Bool)] out bool pbIsSupported);
        #endregion

        #region FillInLunInfo
        [PreserveSig]
        uint FillInLunInfo(
            [MarshalAs(UnmanagedType.LPWStr)] string wszDeviceName,
            ref VDS_LUN_INFORMATION pLunInfo,
            [MarshalAs(UnmanagedType.Bool)] out bool pbIsSupported);
        #endregion

        #region BeginPrepareSnapShot
        /// <summary>
        /// As in the Ex interface, the count is the fourth argument, so the array size index is 3.
        /// </summary>
        [PreserveSig]
        uint BeginPrepareSnapshot(
            Guid SnapshotSetId,
            Guid SnapshotId,
            int lContext,
            int lLunCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3, ArraySubType = UnmanagedType.LPWStr), In] string[] rgDeviceNames,
            [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] VDS_LUN_INFORMATION[] rgLunInformation);
        #endregion

        #region GetTargetLuns
        /// <summary>
        /// Only the destination array is copied back; the source LUNs are input only.
        /// </summary>
        [PreserveSig]
        uint GetTargetLuns(
            int lLunCount,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0, ArraySubType = UnmanagedType.LPWStr), In] string[] rgDeviceNames,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] VDS_LUN_INFORMATION[] rgSourceLuns,
            [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] VDS_LUN_INFORMATION[] rgDestinationLuns);
        #endregion

        #region LocateLuns
        /// <summary>
        /// Input only, with the array length taken from lLunCount.
        /// </summary>
        [PreserveSig]
        uint LocateLuns(
            int lLunCount,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] VDS_LUN_INFORMATION[] rgSourceLuns);
        #endregion

        #region OnLunEmpty
        /// <summary>
        /// The structure is by reference so provider changes reach the caller.
        /// </summary>
        [PreserveSig]
        uint OnLunEmpty(
            [MarshalAs(UnmanagedType.LPWStr)] string wszDeviceName,
            ref VDS_LUN_INFORMATION pInformation);
        #endregion
    }
    #endregion

    #region IVssExamineWriterMetadataEx2
    /// <summary>
    /// Provides methods for determining the metadata of a particular writer and determining backup  
    /// and restore related actions.
    /// </summary>
    [ComVisible(false),
    Guid("CE115780-A611-431B-B57F-C38303AB6AEE"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssExamineWriterMetadataEx2
    {
        #region GetAlternateLocationMapping
        /// <summary>
        /// iMapping selects one alternate location mapping, and the result comes back as an
        /// IVssWMFiledesc whose own methods read its paths.
        /// </summary>
        [PreserveSig]
        uint GetAlternateLocationMapping(
            uint iMapping, 
            out IVssWMFiledesc ppFiledesc);
        #endregion

        #region GetBackupSchema
        /// <summary>
        /// The schema is a bit mask in a signed int, so test single bits rather than comparing the
        /// whole value.
        /// </summary>
        [PreserveSig]
        uint GetBackupSchema(out int pdwSchemaMask);
        #endregion

        #region GetComponent
        [PreserveSig]
        uint GetComponent(
            uint iComponent, 
            out IVssWMComponent ppComponent);
        #endregion

        #region GetDocument
        /// <summary>
        /// The document comes back as a raw IntPtr with no managed wrapper, so any use of it needs
        /// separate interop code.
        /// </summary>
        [PreserveSig]
        uint GetDocument(
            out System.IntPtr pDoc);
        #endregion

        #region GetExcludeFile
        /// <summary>
        /// Each excluded file is read one index at a time as an IVssWMFiledesc.
        /// </summary>
        [PreserveSig]
        uint GetExcludeFile(
            uint iFile, 
            out IVssWMFiledesc ppFiledesc);
        #endregion

        #region GetFileCounts
        /// <summary>
        /// Returns three unsigned counts in one call; zero means none of that kind, and there is no
        /// negative sentinel.
        /// </summary>
        [PreserveSig]
        uint GetFileCounts(
            out uint pcIncludeFiles,
            out uint pcExcludeFiles,
            out uint pcComponents);
        #endregion

        #region GetIdentity
        /// <summary>
        /// The writer name is an out BSTR, which the marshaler copies into a managed string and
        /// frees; the usage and source values arrive as enums.
        /// </summary>
        [PreserveSig]
        uint GetIdentity(
            out System.Guid pidInstance,
            out System.Guid pidWriter,
            out string pbstrWriterName,
            out VSS_USAGE_TYPE pUsage,
            out VSS_SOURCE_TYPE pSource);
        #endregion

        #region GetIncludeFile
        /// <summary>
        /// Same pattern as GetExcludeFile, one descriptor per index.
        /// </summary>
        [PreserveSig]
        uint GetIncludeFile(
            uint iFile, 
            out IVssWMFiledesc ppFiledesc);
        #endregion

        #region GetRestoreMethod
        /// <summary>
        /// pcMappings is ref, not out: its current value is sent to the native side and overwritten
        /// on return, so initialize it before the call. The reboot flag is a four-byte BOOL.
        /// </summary>
        [PreserveSig]
        uint GetRestoreMethod(
            out VSS_RESTOREMETHOD_ENUM pMethod,
            out string pbstrService,
            out string pbstrUserProcedure,
            out VSS_WRITERRESTORE_ENUM pwriterRestore,
            [MarshalAs(UnmanagedType.Bool)] out bool pbRebootRequired,
            ref uint pcMappings);
        #endregion

        #region LoadFromXML
        /// <summary>
        /// The XML text crosses as a BSTR, the default for string arguments on COM interface
        /// methods.
        /// </summary>
        [PreserveSig]
        uint LoadFromXML(string bstrXML);
        #endregion

        #region SaveAsXML
        /// <summary>
        /// Returns the metadata as XML in a BSTR that becomes a managed string.
        /// </summary>
        [PreserveSig]
        uint SaveAsXML(out string pbstrXML);
        #endregion

        #region GetIdentityEx
        /// <summary>
        /// Adds pbstrInstanceName between the writer name and the usage type. The output order must
        /// match the native method, or values land in the wrong variables.
        /// </summary>
        [PreserveSig]
        uint GetIdentityEx(
            out System.Guid pidInstance,
            out System.Guid pidWriter,
            out string pbstrWriterName,
            out string pbstrInstanceName,
            out VSS_USAGE_TYPE pUsage,
            out VSS_SOURCE_TYPE pSource);
        #endregion

        #region GetVersion
        /// <summary>
        /// Major and minor version come back as two separate signed integers.
        /// </summary>
        [PreserveSig]
        uint GetVersion(
            out System.Int32 pdwMajorVersion,
            out System.Int32 pdwMinorVersion);
        #endregion

        #region GetExcludedFromSnapshotCount
        /// <summary>
        /// Returns a single unsigned count.
        /// </summary>
        [PreserveSig]
        uint GetExcludedFromSnapshotCount(
            out uint pcExcludedFromSnapshot);
        #endregion

        #region GetExcludedFromSnapshotFile
        /// <summary>
        /// Reads one descriptor per index, like GetIncludeFile.
        /// </summary>
        [PreserveSig]
        uint GetExcludedFromSnapshotFile(
            uint iFile,
            out IVssWMFiledesc ppFiledesc);
        #endregion
    }

    #endregion

    #region IVssExamineWriterMetadataEx
    /// <summary>
    /// Provides methods for determining the metadata of a particular writer and determining backup  
    /// and restore related actions. 
    /// </summary>
    [ComVisible(false),
    Guid("0C0E5EC0-CA44-472B-B702-E652DB1C0451"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssExamineWriterMetadataEx
    {
        /// <summary>
        /// This interface repeats the first eleven methods of IVssExamineWriterMetadataEx2 in the
        /// same order, so their vtable slots line up.
        /// </summary>
        [PreserveSig]
        uint GetAlternateLocationMapping(
            uint iMapping, 
            out IVssWMFiledesc ppFiledesc);

        [PreserveSig]
        uint GetBackupSchema(out int pdwSchemaMask);

        [PreserveSig]
        uint GetComponent(
            uint iComponent, 
            out IVssWMComponent ppComponent);

        /// <summary>
        /// Raw pointer output, with no marshaling applied.
        /// </summary>
        [PreserveSig]
        uint GetDocument(out IntPtr pDoc);

        [PreserveSig]
        uint GetExcludeFile(
            uint iFile, 
            out IVssWMFiledesc ppFiledesc);

        /// <summary>
        /// Same three counts as in the Ex2 interface.
        /// </summary>
        [PreserveSig]
        uint GetFileCounts(
            out uint pcIncludeFiles,
            out uint pcExcludeFiles,
            out uint pcComponents);

        [PreserveSig]
        uint GetIdentity(
            out Guid pidInstance,
            out Guid pidWriter,
            out string pbstrWriterName,
            out VSS_USAGE_TYPE pUsage,
            out VSS_SOURCE_TYPE pSource);

        [PreserveSig]
        uint GetIncludeFile(
            uint iFile, 
            out IVssWMFiledesc ppFiledesc);

        /// <summary>
        /// pcMappings is again ref, so give it a value before calling.
        /// </summary>
        [PreserveSig]
        uint GetRestoreMethod(
            out VSS_RESTOREMETHOD_ENUM pMethod,
            out string pbstrService,
            out string pbstrUserProcedure,
            out VSS_WRITERRESTORE_ENUM pwriterRestore,
            [MarshalAs(UnmanagedType.Bool)] out bool pbRebootRequired,
            ref uint pcMappings);

        [PreserveSig]
        uint LoadFromXML(string bstrXML);

        [PreserveSig]
        uint SaveAsXML(out string pbstrXML);

        /// <summary>
        /// GetIdentityEx is the last slot here; the version and excluded-from-snapshot methods are
        /// absent from this layout.
        /// </summary>
        [PreserveSig]
        uint GetIdentityEx(
            out Guid pidInstance,
            out Guid pidWriter,
            out string pbstrWriterName,
            out string pbstrInstanceName,
            out VSS_USAGE_TYPE pUsage,
            out VSS_SOURCE_TYPE pSource);
    }

    #endregion

    #region IVssExamineWriterMetadata
    /// <summary>
    /// Provides methods for determining the metadata of a particular writer and determining backup  
    /// and restore related actions. 
    /// </summary>
    [ComVisible(false),
    Guid("902FCF7F-B7FD-42F8-81F1-B2E400B1E5BD"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssExamineWriterMetadata
    {
        /// <summary>
        /// The base set: the first ten methods shared, in the same order, by both extended metadata
        /// interfaces.
        /// </summary>
        [PreserveSig]
        uint GetAlternateLocationMapping(
            uint iMapping, 
            out IVssWMFiledesc ppFiledesc);

        [PreserveSig]
        uint GetBackupSchema(out int pdwSchemaMask);

        [PreserveSig]
        uint GetComponent(
            uint iComponent, 
            out IVssWMComponent ppComponent);

        /// <summary>
        /// Raw pointer output, as in the extended interfaces.
        /// </summary>
        [PreserveSig]
        uint GetDocument(out IntPtr pDoc);

        [PreserveSig]
        uint GetExcludeFile(
            uint iFile, 
            out IVssWMFiledesc ppFiledesc);

        [PreserveSig]
        uint GetFileCounts(
            out uint pcIncludeFiles,
            out uint pcExcludeFiles,
            out uint pcComponents);

        [PreserveSig]
        uint GetIdentity(
            out Guid pidInstance,
            out Guid pidWriter,
            out string pbstrWriterName,
            out VSS_USAGE_TYPE pUsage,
            out VSS_SOURCE_TYPE pSource);

        [PreserveSig]
        uint GetIncludeFile(
            uint iFile, 
            out IVssWMFiledesc ppFiledesc);

        /// <summary>
        /// pcMappings is ref here too.
        /// </summary>
        [PreserveSig]
        uint GetRestoreMethod(
            out VSS_RESTOREMETHOD_ENUM pMethod,
            out string pbstrService,
            out string pbstrUserProcedure,
            out VSS_WRITERRESTORE_ENUM pwriterRestore,
            [MarshalAs(UnmanagedType.Bool)] out bool pbRebootRequired,
            ref uint pcMappings);

        [PreserveSig]
        uint LoadFromXML(string bstrXML);

        /// <summary>
        /// Last slot of this interface, after LoadFromXML.
        /// </summary>
        [PreserveSig]
        uint SaveAsXML(out string pbstrXML);
    }

    #endregion

    #region IVssWriterComponents

    /// <summary>
    /// Provides access to the components of a writer.
    /// </summary>
    [ComVisible(false)]
    public interface IVssWriterComponents
    {
        // total number of components
        [PreserveSig]
        uint GetComponentCount(out uint pcComponents);

        //get the writer instance ID and ID
        [PreserveSig]
        uint GetWriterInfo(out System.Guid pidInstance, out System.Guid pidWriter);

        /// <summary>
        /// Returns the component at index iComponent as an IVssComponent.
        /// </summary>
        [PreserveSig]
        uint GetComponent(uint iComponent, out IVssComponent ppComponent);
    }

    #endregion

    #region IVssComponentEx

    /// <summary>
    /// Provides access to the metadata about a component that is stored on the writer side.
    /// </summary>
    [ComVisible(false),
    Guid("0C0E5EC0-CA44-472B-B702-E652DB1C0451"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssWriterComponentsExt
    {
        /// <summary>
        /// GetComponentInfo comes first here, ahead of the count and writer-info methods, so its
        /// slot layout differs from IVssWriterComponents and the two cannot stand in for each
        /// other.
        /// </summary>
        [PreserveSig]
        uint GetComponentInfo(uint iComponent, out IVssComponent ppComponent);
        // total number of components
        [PreserveSig]
        uint GetComponentCount(out uint pcComponents);

        //get the writer instance ID and ID
        [PreserveSig]
        uint GetWriterInfo(out System.Guid pidInstance, out System.Guid pidWriter);
    }

    #endregion

    #region IVssEnumObject Interface

    /// <summary>
    /// Provides a way to enumerate over a list of system objects. System objects  
    /// are internal data structures used by VSS.
    /// </summary>
    [ComVisible(false), ComImport,
    Guid("AE1C7110-2F60-11d3-8A39-00C04F72D8E3"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssEnumObject
    {
        /// <summary>
        /// celt is how many elements are requested; rgelt points to caller-allocated memory large
        /// enough for celt elements, and pceltFetched reports how many were written. If 10 are
        /// requested and 3 remain, 3 are written and pceltFetched is 3.
        /// </summary>
        [PreserveSig]
        uint Next(uint celt, IntPtr rgelt, out uint pceltFetched);

        /// <summary>
        /// Advances the enumeration position by celt without returning any elements.
        /// </summary>
        [PreserveSig]
        uint Skip(uint celt);

        /// <summary>
        /// Moves the position back to the start, so Next begins again from the first element.
        /// </summary>
        [PreserveSig]
        uint Reset();

        /// <summary>
        /// Returns a second enumerator through ppenum, wrapped as IVssEnumObject.
        /// </summary>
        [PreserveSig]
        uint Clone(out IVssEnumObject ppenum);
    }

    #endregion

    #region IVssWMComponent

    /// <summary>
    /// The IVssWMComponent interface provides access to the metadata about a component that is  
    /// stored on the writer side.
    /// </summary>
    [ComVisible(false),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssWMComponent
    {
        /// <summary>
        /// pInfo should be the pointer returned by GetComponentInfo.
        /// </summary>
        [PreserveSig]
        uint FreeComponentInfo(IntPtr pInfo);

        /// <summary>
        /// The returned pointer refers to a VSS_COMPONENTINFO and should be released with
        /// FreeComponentInfo.
        /// </summary>
        [PreserveSig]
        uint GetComponentInfo(out IntPtr ppInfo);

        /// <summary>
        /// Database files are read by index, one IVssWMFiledesc each.
        /// </summary>
        [PreserveSig]
        uint GetDatabaseFile(uint iDBFile, out IVssWMFiledesc ppFiledesc);

        /// <summary>
        /// Same pattern for database log files.
        /// </summary>
        [PreserveSig]
        uint GetDatabaseLogFile(uint iDbLogFile, out IVssWMFiledesc ppFiledesc);

        /// <summary>
        /// Returns one dependency per index as an IVssWMDependency.
        /// </summary>
        [PreserveSig]
        uint GetDependency(uint iDependency, out IVssWMDependency ppDependency);

        /// <summary>
        /// Returns one plain file descriptor per index.
        /// </summary>
        [PreserveSig]
        uint GetFile(uint iFile, out IVssWMFiledesc ppFiledesc);
    }
    #endregion

    #region IVssWMDependency

    /// <summary>
    /// The IVssWMDependency interface stores information about a component and the component that the component contains.
    /// </summary>
    [ComVisible(false),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssWMDependency
    {
        /// <summary>
        /// The writer identifier comes back as a GUID structure.
        /// </summary>
        [PreserveSig]
        uint GetWriterId(out System.Guid pWriterId);

        /// <summary>
        /// The logical path arrives as a BSTR converted to a managed string.
        /// </summary>
        [PreserveSig]
        uint GetLogicalPath(out string pbstrLogicalPath);

        /// <summary>
        /// The component name is read separately from the logical path.
        /// </summary>
        [PreserveSig]
        uint GetComponentName(out string pbstrComponentName);
    }
    #endregion

    #region IVssWMFiledesc

    /// <summary>
    /// The IVssWMFiledesc interface contains the metadata about file that the writer  
    /// on the component reports.
    /// </summary>
    /// <remarks>
    /// The restore process may or may not use the paths that are specified  
    /// in this interface, depending on the contents of redirected restore descriptors (.xml files).
    /// <b>To Backup applications:</b> The writer metadata can be interrogated to find out the alternate restore location for a given  
    /// file descriptor. 
    /// <b>To Writers:</b> This object is readonly. Object never returns any NULL values.
    /// </remarks>
    [ComVisible(false),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVssWMFiledesc
    {
        /// <summary>
        /// Each getter returns one string field as a BSTR that becomes a managed string.
        /// </summary>
        [PreserveSig]
        uint GetAlternateLocation(out string pbstrAlternateLocation);

        /// <summary>
        /// The backup type is a bit mask in a signed int, so test individual bits.
        /// </summary>
        [PreserveSig]
        uint GetBackupTypeMask(out int pdwTypeMask);

        /// <summary>
        /// The filespec is returned separately from the path.
        /// </summary>
        [PreserveSig]
        uint GetFilespec(out string pbstrFilespec);

        /// <summary>
        /// Returns the directory path of the descriptor.
        /// </summary>
        [PreserveSig]
        uint GetPath(out string pbstrPath);

        /// <summary>
        /// The recursion flag is a four-byte BOOL, not a one-byte value.
        /// </summary>
        [PreserveSig]
        uint GetRecursive([MarshalAs(UnmanagedType.Bool)] out bool pbRecursive);
    }
    #endregion
}

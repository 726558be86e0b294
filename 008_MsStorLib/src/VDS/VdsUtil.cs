/*
 * Wraps the Windows Virtual Disk Service (VDS) behind COM to list, create, mount, flag and bring
 * disks and volumes online or offline on the local or a remote machine. Construction activates the
 * service loader, loads the service and waits for it to be ready; every later call goes through
 * the stored service object. Most queries start from the software provider's packs and then walk
 * their disks or volumes through the shared one-at-a-time enumerator helper. Results come back as
 * DiskInfo or VolumeInfo records. Failures are reported through LastErrorCode and LastErrorMessage
 * rather than exceptions, and most helpers clear both when they start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using MsStorLib.VDS.Interfaces;
using MsStorLib.VDS.Objects;
using MsStorLib.VDS.Structures;
using System.Linq;

namespace MsStorLib.VDS
{
    /// <summary>
    /// The only way to get an instance is through the NewVdsUtil factories, which throw unless the
    /// service was reached. So every instance method may assume GetVdsService is non-null.
    /// </summary>
    public class VdsUtil
    {
        #region DLLImports
        /// <summary>
        /// Local COM activation, used by the constructor when the host is empty or matches this
        /// machine. The result comes back as an IUnknown-marshalled object that is then cast to the
        /// loader interface.
        /// </summary>
        [DllImport("ole32.dll", CharSet = CharSet.Auto)]
        private static extern uint CoCreateInstance(
            ref Guid rclsid,
            [MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter,
            uint dwClsContext,
            ref Guid riid,
            [MarshalAs(UnmanagedType.IUnknown), Out] out object ppv);

        /// <summary>
        /// DCOM activation on a named server. The created interface pointer comes back in the
        /// MULTI_QI array instead of an out parameter, so the caller reads pItf from that array
        /// after the call.
        /// </summary>
        [DllImport("ole32.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern uint CoCreateInstanceEx(
            ref Guid rclsid,
            [MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter,
            uint dwClsCtx,
            [In()] ref COSERVERINFO pServerInfo,
            ulong cmq,
            [In(), Out()] MULTI_QI[] pResults);
        #endregion
        
        /// <summary>
        /// Text of the most recent failure. Most public methods clear it on entry, so it only
        /// describes the last call that set it.
        /// </summary>
        public string LastErrorMessage { get; private set; }
        /// <summary>
        /// Zero together with a non-empty LastErrorMessage means a failure that had no HRESULT,
        /// such as a caught exception or a logical check like "disk not found". A non-zero value is
        /// the HRESULT returned by the failing call.
        /// </summary>
        public uint LastErrorCode { get; private set; } = 0;
        /// <summary>
        /// Set only after the loader has loaded the service and WaitForServiceReady has returned
        /// zero. If it is still null after construction, the factory throws.
        /// </summary>
        public IVdsService GetVdsService { get; private set; } = null;
        public const uint S_OK = 0;

        /// <summary>
        /// Builds an instance and turns a failed connection into an exception. The message has
        /// LastErrorMessage on the first line and the decoded reason with its hex code on the
        /// second.
        /// </summary>
        public static VdsUtil NewVdsUtil(string hostName)
        {
            VdsUtil vdsUtil = new VdsUtil(hostName);

            if(vdsUtil.GetVdsService == null)
            {
                throw new Exception($"{vdsUtil.LastErrorMessage}\r\n{GetErrorReason(vdsUtil.LastErrorCode)}");
            }

            return vdsUtil;
        }

        /// <summary>
        /// Adds a readable prefix for three known activation failures and always appends the code
        /// in hex. For example, 0x80070005 gives "Access was denied. [0x80070005]", and an unlisted
        /// 0x1234 gives just "[0x1234]". An exception during construction leaves the code at 0,
        /// which prints as "[0x0]".
        /// </summary>
        private static string GetErrorReason(uint errorCode)
        {
            string reason = "";
            switch(errorCode)
            {
                case 0x80040154:
                    reason = "Service not available on this version of Windows. ";
                    break;

                case 0x80070005:
                    reason = "Access was denied. ";
                    break;

                case 0x800706BA:
                    reason = "Unable to connect to the RPC service. ";
                    break;
            }

            return $"{reason}[0x{errorCode:x}]";
        }

        /// <summary>
        /// A null host name makes the constructor take the local activation branch.
        /// </summary>
        public static VdsUtil NewVdsUtil()
        {
            return NewVdsUtil(null);
        }

        /// <summary>
        /// Works in three stages: activate the loader, ask it to load the service for hostName,
        /// then wait until the service is ready. Each stage that returns non-zero records its
        /// HRESULT and message and returns early, leaving GetVdsService null. The factory checks
        /// that null. Any exception is caught and recorded with code 0.
        /// </summary>
        private VdsUtil(string hostName)
        {
            const uint CLSCTX_LOCAL_SERVER = 0x4;
            const uint CLSCTX_REMOTE_SERVER = 0x10;

            try
            {
                uint hr = 0;
                // guidLoader is passed as the class id and guidObject as the interface id
                // requested from it. Swapping them would make activation fail.
                Guid guidLoader = new Guid("9C38ED61-D565-4728-AEEE-C80952F0ECDE");
                Guid guidObject = new Guid("E0393303-90D4-4A97-AB71-E9B671EE2729");
                object ptmpObject = null;
                IVdsService vdsService;

                // A null or empty host, or the local machine name matched case-insensitively, uses
                // a local COM activation. Any other host goes through DCOM remote activation.
                // Off Windows no ole32 answers: the VDS stand-in, loaded by name, is the loader.
                if(Environment.OSVersion.Platform != PlatformID.Win32NT)
                    ptmpObject = Activator.CreateInstance(Type.GetType("WindowsVssStandIn.VdsServiceLoader, WindowsVssStandIn", true));
                else if(string.IsNullOrEmpty(hostName) || (string.Compare(hostName, Environment.MachineName, true) == 0))
                {
                    Trace.WriteLine("Attempting to create instance of VdsLoader on localhost.", Utils.GetCurrentMethodName());
                    // Only the local server context is requested, so the loader runs out of
                    // process in the service's host and not inside this process.
                    hr = CoCreateInstance(ref guidLoader, null, CLSCTX_LOCAL_SERVER, ref guidObject, out ptmpObject);
                }
                else
                {
                    hr = 10;
                    // The server info carries just the host name. With a zero auth-info pointer,
                    // default authentication settings apply.
                    COSERVERINFO cosInfo = new COSERVERINFO();
                    cosInfo.pAuthInfo = IntPtr.Zero;
                    cosInfo.pwszName = hostName;
                    cosInfo.dwReserved1 = 0;
                    cosInfo.dwReserved2 = 0;
                    // One MULTI_QI entry requests IUnknown. The loader interface is obtained later
                    // by the managed cast, which performs its own QueryInterface.
                    MULTI_QI[] mqi = new MULTI_QI[1];
                    mqi[0] = new MULTI_QI();
                    Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
                    GCHandle piid = new GCHandle();
                    // The IID is pinned so that the address stored in pIID stays valid while
                    // CoCreateInstanceEx reads it. A moving GC object would make that pointer
                    // stale.
                    piid = GCHandle.Alloc(IID_IUnknown, GCHandleType.Pinned);
                    mqi[0].pIID = piid.AddrOfPinnedObject();
                    hr = 1;
                    // The count passed here must match the length of mqi, which is one.
                    hr = CoCreateInstanceEx(ref guidLoader, null, CLSCTX_REMOTE_SERVER, ref cosInfo, 1, mqi);
                    // On failure pItf stays null. The combined check below then catches that even
                    // if hr were zero.
                    ptmpObject = mqi[0].pItf;
                    Trace.WriteLine($"pObject is {ptmpObject} mqi[0].pInt is {mqi[0].pItf}", Utils.GetCurrentMethodName());

                    // Releases the pin once the call has returned, because the IID address is no
                    // longer needed.
                    if(piid.IsAllocated)
                    {
                        piid.Free();
                    }
                }

                Trace.WriteLine($"hResult from CoCreateInstance(Ex) was 0x{hr:X}", Utils.GetCurrentMethodName());
                // Both conditions are required: a zero HRESULT with no object, or an object with a
                // failing HRESULT, are each treated as a failed activation.
                if((hr != 0) || (ptmpObject == null)) 
                {
                    this.LastErrorCode = hr;
                    this.LastErrorMessage = "Failed to get loader for the Virtual Disk Service";
                    return;
                }

                // This cast is a COM QueryInterface. An object lacking the loader interface throws
                // here and ends up in the catch block with code 0.
                IVdsServiceLoader loader = (IVdsServiceLoader)ptmpObject;
                vdsService = null;
                // The same hostName is passed for local and remote connections, so a null host
                // asks the loader for the service on its own machine.
                hr = loader.LoadService(hostName, out vdsService);
                if(hr != 0)
                {
                    Trace.WriteLine($"Failed to load VDS service [HR=0x{hr:X}].", Utils.GetCurrentMethodName());
                    this.LastErrorCode = hr;
                    this.LastErrorMessage = "Failed to load the Virtual Disk Service";
                    return;
                }
                // Blocks until the service reports it is ready. Calls made before this returns
                // could see an incomplete disk and volume view, which is why the service is stored
                // only afterwards.
                hr = vdsService.WaitForServiceReady();
                if(hr != 0)
                {
                    Trace.WriteLine($"Error waiting for VDS Service to become ready, status returned was {hr}", Utils.GetCurrentMethodName());
                    this.LastErrorCode = hr;
                    this.LastErrorMessage = "Error returned waiting for the Virtual Disk Service to load.";
                    return;
                }

                // The sole assignment of the service. Reaching this line is what makes the factory
                // succeed.
                this.GetVdsService = vdsService;
            }
            catch(Exception exc)
            {
                // The exception details go only to the trace. LastErrorCode 0 together with this
                // message is how callers tell it apart from an HRESULT failure.
                Trace.WriteLine($"Exception getting IVdsService: {exc}", Utils.GetCurrentMethodName());
                this.LastErrorMessage = "Unexpected error establishing connection to the Virtual Disk Service.";
                this.LastErrorCode = 0;
            }
        }

        /// <summary>
        /// Uses a five-second pause between the reenumerate and refresh requests.
        /// </summary>
        public bool Rescan()
        {
            return Rescan(5);
        }

        /// <summary>
        /// Asks the service to reenumerate devices, pauses, then refreshes its cached view and
        /// drops mount points that no longer resolve. secondsToWait must not be negative, since
        /// Thread.Sleep rejects negative spans other than infinite. Returns false with the HRESULT
        /// recorded on the first failing request.
        /// </summary>
        public bool Rescan(int secondsToWait)
        {
            Trace.WriteLine("Entering function", Utils.GetCurrentMethodName());

            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            // A failure here returns before the pause, so no time is spent sleeping when the
            // request was refused.
            uint hr = this.GetVdsService.Reenumerate();
            if(hr != 0)
            {
                Trace.WriteLine($"Failed reenumerate [HR=0x{hr:X}].", Utils.GetCurrentMethodName());
                this.LastErrorMessage = "Rescan request returned invalid result.";
                this.LastErrorCode = hr;
                return false;
            }

            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(secondsToWait));	// wait to see if rescan takes effect...
            hr = this.GetVdsService.Refresh();

            if(hr != 0)
            {
                Trace.WriteLine($"Failed refresh [HR=0x{hr:X}].", Utils.GetCurrentMethodName());
                this.LastErrorMessage = "Rescan refresh request returned invalid result.";
                this.LastErrorCode = hr;
                return false;
            }

            // The result of the cleanup is not checked, so a true return only vouches for the
            // reenumerate and refresh calls.
            this.GetVdsService.CleanupObsoleteMountPoints();

            return true;
        }

        /// <summary>
        /// Returns every disk that GetIVdsDisks accepts with no filter. If that lookup hits an
        /// exception, the list holds only the disks gathered before it, and LastErrorMessage says
        /// so.
        /// </summary>
        public List<DiskInfo> GetDiskInfo()
        {
            List<DiskInfo> diskInfoList = new List<DiskInfo>();
            Dictionary<IVdsDisk, DiskInfo> IVdsDiskDict = this.GetIVdsDisks(null, null);
            if(diskInfoList != null)
            {
                diskInfoList.AddRange(IVdsDiskDict.Values);
            }

            return diskInfoList;
        }

        /// <summary>
        /// Collects disks from every pack plus the unallocated disks and keeps only those with
        /// device type 7 and readable LUN identification with a serial number. A non-null
        /// serialNumber filter takes priority over deviceName, both compared case-insensitively.
        /// With both null, every accepted disk is kept. The dictionary pairs each live COM disk
        /// with its snapshot, so callers can act on the disk and still read the cached LUN fields.
        /// </summary>
        private Dictionary<IVdsDisk, DiskInfo> GetIVdsDisks(string serialNumber, string deviceName)
        {
            Trace.WriteLine("Entered function.", Utils.GetCurrentMethodName());
            Dictionary<IVdsDisk, DiskInfo> diskDictionary = new Dictionary<IVdsDisk, DiskInfo>();

            try
            {
                // GetVdsPacks, GetVdsDisks and GetVdsUnallocatedDisks each clear LastErrorCode and
                // LastErrorMessage, so any error recorded before this point is lost.
                List<IVdsPack> packs = this.GetVdsPacks();
                List<IVdsDisk> vdsDisks = this.GetVdsDisks(packs);
                // Unallocated disks belong to no pack, so without this addition disks that have
                // never been added to a pack would never be found or initialized by
                // CreateNewVolume.
                vdsDisks.AddRange(this.GetVdsUnallocatedDisks());

                Trace.WriteLine($"There are {vdsDisks.Count} total disks.", Utils.GetCurrentMethodName());

                foreach(IVdsDisk disk in vdsDisks)
                {
                    uint hr = disk.GetProperties(out VDS_DISK_PROP diskProp);

                    if(hr != 0)
                    {
                        continue;
                    }

                    // Disks that report any other device type are dropped silently, without a
                    // trace line.
                    if(diskProp.dwDeviceType != 7)
                    {
                        continue;
                    }

                    VDS_LUN_INFORMATION lunInfo = new VDS_LUN_INFORMATION();
                    hr = disk.GetIdentificationData(ref lunInfo);

                    if(hr != 0)
                    {
                        Trace.WriteLine($"Unable to get LUN information for disk {diskProp.pwszFriendlyName}", Utils.GetCurrentMethodName());
                        continue;
                    }

                    // A serial number is required because SetDiskReadOnlyFlag and CreateNewVolume
                    // match disks by it.
                    if(lunInfo.m_szSerialNumber == null)
                    {
                        continue;
                    }

                    Trace.WriteLine($"Found disk device with sn {lunInfo.m_szSerialNumber}", Utils.GetCurrentMethodName());
                    // Free space is computed per disk from its extents. See GetDiskFreeSpace for
                    // which extents count.
                    ulong freespace = this.GetDiskFreeSpace(disk);

                    DiskInfo diskInfo = new DiskInfo()
                    {
                        adapterName = diskProp.pwszAdaptorName,
                        busType = diskProp.BusType,
                        diskID = diskProp.id,
                        health = diskProp.health,
                        deviceName = diskProp.pwszName,
                        name = diskProp.pwszFriendlyName,
                        product = lunInfo.m_szProductId,
                        reserved = diskProp.ReserveMode,
                        revision = lunInfo.m_szProductRevision,
                        serialNumber = lunInfo.m_szSerialNumber,
                        size = diskProp.ullSize,
                        freeSize = freespace,
                        status = diskProp.status,
                        vendor = lunInfo.m_szVendorId,
                        flags = (VDS_DISK_FLAG)diskProp.ulFlags
                    };

                    // With a serial filter set, the device-name filter is never consulted, even
                    // when it is also given.
                    if(serialNumber != null)
                    {
                        if(string.Compare(lunInfo.m_szSerialNumber, serialNumber, true) == 0)
                        {
                            Trace.Write($"Adding IVdsDisk based on serial number filter of {serialNumber}");
                            diskDictionary.Add(disk, diskInfo);
                        }
                    }
                    else if(deviceName != null)
                    {
                        if(string.Compare(diskProp.pwszName, deviceName, true) == 0)
                        {
                            Trace.Write($"Adding IVdsDisk based on device name filter of {deviceName}");
                            diskDictionary.Add(disk, diskInfo);
                        }
                    }
                    else
                    {
                        diskDictionary.Add(disk, diskInfo);
                    }
                }
            }
            catch(Exception exc)
            {
                this.LastErrorMessage = $"Error getting disk information. Error message was: {exc.Message}";
                this.LastErrorCode = 0;
                Trace.WriteLine($"Exception: {exc.ToString()}", Utils.GetCurrentMethodName());
            }
            return diskDictionary;
        }

        /// <summary>
        /// Sums the sizes of the disk's free extents. An unusable extent is counted only when it is
        /// the disk's sole extent. For example, extents [data 100, free 20, free 30] give 50, and a
        /// single [unusable 500] gives 500. If QueryExtents fails, the result is 0.
        /// </summary>
        private ulong GetDiskFreeSpace(IVdsDisk disk)
        {
            ulong freeSpace = 0;
            IntPtr ptrExtents = IntPtr.Zero;
            uint extentCount = 0;

            //Query for a list of disk extents
            uint hr = disk.QueryExtents(out ptrExtents, ref extentCount);
            Trace.WriteLine($"QueryExtents returned 0x{hr:x}", Utils.GetCurrentMethodName());
            // Only a successful query yields a usable extent array and count.
            if(hr == 0)
            {
                try
                {
                    //Determine the size of each extent and add each extent to diskExtents list
                    int lStructSize = Marshal.SizeOf(typeof(VDS_DISK_EXTENT));
                    // The extents are read as a packed array: entry i starts at i times the
                    // marshalled struct size past the returned pointer.
                    for(int i = 0; i < extentCount; i++)
                    {
                        int startAddress = lStructSize * i;
                        VDS_DISK_EXTENT diskExtent = (VDS_DISK_EXTENT)Marshal.PtrToStructure(ptrExtents + startAddress, typeof(VDS_DISK_EXTENT));
                        // The unusable case depends on extentCount, so a disk with [unusable 500,
                        // free 10] contributes only 10.
                        if(diskExtent.type == VDS_DISK_EXTENT_TYPE.VDS_DET_FREE ||
                            (diskExtent.type == VDS_DISK_EXTENT_TYPE.VDS_DET_UNUSABLE && extentCount == 1))
                        {
                            freeSpace += diskExtent.ullSize;
                        }
                    }
                }
                catch { }
            }

            return freeSpace;
        }

        /// <summary>
        /// Builds a VolumeInfo for every volume in every pack that has a size and media, filling in
        /// file system, label and access paths where the volume exposes the file-system interface.
        /// UDF and CDFS volumes are left out of the result. An exception returns whatever was
        /// collected so far, with LastErrorMessage set and code 0.
        /// </summary>
        public List<VolumeInfo> GetVolumeInfo()
        {
            Trace.WriteLine("Entered function.", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            List<VolumeInfo> volumeList = new List<VolumeInfo>();
            try
            {
                List<IVdsPack> packs = this.GetVdsPacks();
                // Volumes come keyed by id, so the same volume is listed only once even if
                // enumerated through more than one path.
                Dictionary<Guid, IVdsVolume> volumeDict = this.GetVdsVolumes(packs);

                Trace.WriteLine($"There are {volumeDict.Count} total volumes.", Utils.GetCurrentMethodName());

                uint rc = 0;
                foreach(IVdsVolume volume in volumeDict.Values)
                {
                    rc = volume.GetProperties(out VDS_VOLUME_PROP volumeProp);
                    
                    // 0x00042715 is accepted alongside zero, so volumes returning that code are
                    // still listed. Any other code skips the volume after tracing it.
                    switch((VDS_ERROR_CODES)rc)
                    {
                        case (VDS_ERROR_CODES)0x00042715:
                        case VDS_ERROR_CODES.ERROR_SUCCESS:
                            break;

                        default:
                            Trace.WriteLine($"Call to GetProperties returned [0x{rc:x}]", Utils.GetCurrentMethodName());
                            continue;
                    }

                    // Zero-size volumes and volumes whose status says there is no media are
                    // skipped before any further calls are made.
                    if(volumeProp.ullSize == 0 || volumeProp.status == VDS_VOLUME_STATUS.VDS_VS_NO_MEDIA)
                    {
                        continue;
                    }
                    else
                    {
                        VolumeInfo volumeInfo = new VolumeInfo()
                        {
                            flags = volumeProp.ulFlags,
                            health = volumeProp.health,
                            volumeID = volumeProp.id,
                            size = volumeProp.ullSize,
                            status = volumeProp.status,
                            transitionState = volumeProp.TransitionState,
                            type = volumeProp.type
                        };

                        // A soft cast is used because not every volume object exposes the
                        // file-system interface. Without it, fsType, label and accessPaths keep
                        // their defaults.
                        IVdsVolumeMF mfVolume = volume as IVdsVolumeMF;
                        if(mfVolume != null)
                        {
                            rc = mfVolume.GetFileSystemProperties(out VDS_FILE_SYSTEM_PROP fileSystemProp);
                            if (rc == 0)
                            {
                                volumeInfo.fsType = fileSystemProp.type;
                                volumeInfo.label = fileSystemProp.pwszLabel;
                            }
                            else
                            {
                                Trace.WriteLine($"Call to GetFileSystemProperties returned [0x{rc:x}]", Utils.GetCurrentMethodName());
                            }

                            // The count is passed by reference and filled in by the call. It
                            // decides how many string pointers GetPathsFromPathArrayPtr reads.
                            int plNumberOfAccessPaths = 0;
                            rc = mfVolume.QueryAccessPaths(out IntPtr pwszPathArray, ref plNumberOfAccessPaths);
                            if( rc == 0)
                            {
                                volumeInfo.accessPaths = GetPathsFromPathArrayPtr(pwszPathArray, plNumberOfAccessPaths);
                            }
                            else
                            {
                                Trace.WriteLine($"Call to QueryAccessPaths returned [0x{rc:x}]", Utils.GetCurrentMethodName());
                            }
                        }

                        // This check also decides whether the volume is added at all: a UDF or
                        // CDFS volume is neither given a serial list nor included in volumeList.
                        if( (volumeInfo.fsType != VDS_FILE_SYSTEM_TYPE.VDS_FST_UDF) &&
                            (volumeInfo.fsType != VDS_FILE_SYSTEM_TYPE.VDS_FST_CDFS))
                        {
                            rc = volume.GetPack(out IVdsPack pack);
                            if(rc == 0)
                            {
                                List<string> diskSerialNumbers = new List<string>();
                                // Serial numbers are taken from every disk in the volume's pack,
                                // not only the disks the volume spans.
                                rc = pack.QueryDisks(out IEnumVdsObject enumVdsDisk);
                                
                                if(rc == 0)
                                {
                                    foreach(IVdsDisk vdsDisk in GetVdsEnumObjects<IVdsDisk>(enumVdsDisk))
                                    {
                                        VDS_LUN_INFORMATION lunInfo = new VDS_LUN_INFORMATION();
                                        rc = vdsDisk.GetIdentificationData(ref lunInfo);
                                        if(rc == 0)
                                        {
                                            // Duplicates are dropped so that a serial appears once
                                            // per volume.
                                            if(!diskSerialNumbers.Contains(lunInfo.m_szSerialNumber))
                                            {
                                                diskSerialNumbers.Add(lunInfo.m_szSerialNumber);
                                            }
                                        }
                                    }
                                }

                                // Joins the collected serials with commas and no spaces. Serials
                                // "A" and "B" become "A,B", and a single serial is stored
                                // unchanged.
                                for(int i = 0; i < diskSerialNumbers.Count; i++)
                                {
                                    if(i > 0)
                                        volumeInfo.diskSerialNumber += ",";
                                    volumeInfo.diskSerialNumber += diskSerialNumbers[i];
                                }
                            }

                            volumeList.Add(volumeInfo);
                        }
                    }
                }
            }
            catch(Exception exc)
            {
                this.LastErrorMessage = $"Error getting disk information. Error message was: {exc.Message}";
                this.LastErrorCode = 0;
                Trace.WriteLine($"Exception: {exc.ToString()}", Utils.GetCurrentMethodName());
            }
            return volumeList;
        }

        /// <summary>
        /// Returns the packs of every provider returned by the mask-1 provider query, treating each
        /// provider as a software provider. A failed provider query gives an empty list, and a
        /// provider whose pack query fails adds nothing.
        /// </summary>
        public List<IVdsPack> GetVdsPacks()
        {
            Trace.WriteLine("Entered function", Utils.GetCurrentMethodName());

            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            List<IVdsPack> packs = new List<IVdsPack>(0);
            // Clearing the error state above means this and the other enumerators wipe any earlier
            // failure record of the caller.
            if (this.GetVdsService.QueryProviders(1, out IEnumVdsObject provEnum) == 0)
            {
                foreach(IVdsSwProvider swProvider in GetVdsEnumObjects<IVdsSwProvider>(provEnum))
                {
                    Trace.WriteLine("Querying packs from provider", Utils.GetCurrentMethodName());
                    // Reusing provEnum for the pack enumerator is harmless here, because
                    // GetVdsEnumObjects has already copied every provider into a list before the
                    // loop starts.
                    if (swProvider.QueryPacks(out provEnum) == 0)
                    {
                        packs.AddRange(GetVdsEnumObjects<IVdsPack>(provEnum));
                    }
                }
            }
            return packs;
        }

        /// <summary>
        /// Maps each volume id to its COM volume across all the given packs. Volumes whose property
        /// call fails with a code other than 0 or 0x00042715, and volumes reporting an empty id,
        /// are left out. An id seen twice makes Add throw, and nothing in this method catches it.
        /// </summary>
        public Dictionary<Guid, IVdsVolume> GetVdsVolumes(List<IVdsPack> packs)
        {
            Trace.WriteLine("Entered function", Utils.GetCurrentMethodName());
           
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            Dictionary<Guid, IVdsVolume> volumeList = new Dictionary<Guid, IVdsVolume>();
            uint hr;
            foreach(IVdsPack pack in packs)
            {
                hr = pack.QueryVolumes(out IEnumVdsObject volumeEnum);
                if(hr == 0)
                {
                    Trace.WriteLine("Getting volumes from pack", Utils.GetCurrentMethodName());
                    foreach(IVdsVolume volume in GetVdsEnumObjects<IVdsVolume>(volumeEnum))
                    {
                        // Properties are read only to get the id used as the key.
                        hr = volume.GetProperties(out VDS_VOLUME_PROP volumeProp);
                        switch((VDS_ERROR_CODES)hr)
                        {
                            case VDS_ERROR_CODES.ERROR_SUCCESS:
                            case (VDS_ERROR_CODES)0x00042715:
                                {
                                    // Both the continue and the fall-through break end this
                                    // volume's turn, so the loop moves on either way.
                                    if(volumeProp.id != Guid.Empty)
                                    {
                                        volumeList.Add(volumeProp.id, volume);
                                        continue;
                                    }
                                    break;
                                }

                            default:
                                {
                                    Trace.WriteLine($"Failed to get properties for volume [0x{hr:X}]", Utils.GetCurrentMethodName());
                                    continue;
                                }
                        }
                    }
                }
            }
            return volumeList;
        }

        /// <summary>
        /// Concatenates the disks of every pack. A pack whose disk query fails contributes nothing,
        /// and the method does not report it.
        /// </summary>
        public List<IVdsDisk> GetVdsDisks(List<IVdsPack> packs)
        {
            Trace.WriteLine("Entered function", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            List<IVdsDisk> diskList = new List<IVdsDisk>();

            foreach(IVdsPack pack in packs)
            {
                if(pack.QueryDisks(out IEnumVdsObject diskEnum) == 0)
                {
                    diskList.AddRange(GetVdsEnumObjects<IVdsDisk>(diskEnum));
                }
            }

            return diskList;
        }

        /// <summary>
        /// Disks the service knows of that are not in any pack. A failed query returns an empty
        /// list without setting an error.
        /// </summary>
        public List<IVdsDisk> GetVdsUnallocatedDisks()
        {
            Trace.WriteLine("Entered function", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            List<IVdsDisk> unalloctedDisks = new List<IVdsDisk>();
            if(this.GetVdsService.QueryUnallocatedDisks(out IEnumVdsObject diskEnum) == 0)
            {
                unalloctedDisks.AddRange(GetVdsEnumObjects<IVdsDisk>(diskEnum));
            }

            return unalloctedDisks;
        }

        /// <summary>
        /// Asks the service for 24 drive-letter entries starting at 'C', which covers C through Z.
        /// It returns the first unused one followed by a colon. For example, with C and D used and
        /// E free, the result is "E:". Returns null when the query fails, when every letter is
        /// taken, or on an exception.
        /// </summary>
        public string GetNextFreeDriveLetter()
        {
            Trace.WriteLine("Entering function", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";
            try
            {
                int maxDrives = 24;
                int driveLetterPropSize = Marshal.SizeOf(typeof(VDS_DRIVE_LETTER_PROP));
                // The buffer is unmanaged so that the service can write the array of letter
                // records into it. It is sized for exactly maxDrives entries, matching the count
                // passed in the query.
                System.IntPtr ptrDriveLetters = Marshal.AllocHGlobal(driveLetterPropSize * maxDrives);

                // The query fills the buffer in place, so its contents are only read after a zero
                // HRESULT.
                uint hr = this.GetVdsService.QueryDriveLetters('C', maxDrives, ptrDriveLetters);
                if(hr != 0)
                {
                    this.LastErrorMessage = "Error querying Virtual Disk Service for available drive letters.";
                    this.LastErrorCode = hr;
                    Trace.WriteLine($"Call to QueryDriveLetters returned 0x{hr:x}", Utils.GetCurrentMethodName());
                    return null;
                }

                for(int i = 0; i < maxDrives; i++)
                {
                    int startAddress = driveLetterPropSize * i;
                    VDS_DRIVE_LETTER_PROP driveLetterProp = (VDS_DRIVE_LETTER_PROP)Marshal.PtrToStructure(ptrDriveLetters + startAddress, typeof(VDS_DRIVE_LETTER_PROP));
                    // Entries are scanned in the order returned, so the lowest free letter from C
                    // upward is chosen.
                    if(!driveLetterProp.bUsed)
                    {
                        Marshal.FreeHGlobal(ptrDriveLetters);
                        return driveLetterProp.wcLetter.ToString() + ":";
                    }
                }

                Trace.WriteLine("No available drive letters found.", Utils.GetCurrentMethodName());
                this.LastErrorMessage = "No available drive letters found";
                this.LastErrorCode = 0;

                Marshal.FreeHGlobal(ptrDriveLetters);
            }
            catch(Exception exc)
            {
                Trace.WriteLine(exc.ToString(), Utils.GetCurrentMethodName());
            }

            return null;
        }

        /// <summary>
        /// Reads plNumberOfAccessPaths string pointers from pwszPathArray and converts each one as
        /// a UTF-16 string. A count of zero or less yields an empty list without touching the
        /// pointer. An exception returns the paths read so far.
        /// </summary>
        public List<string> GetPathsFromPathArrayPtr(IntPtr pwszPathArray, int plNumberOfAccessPaths)
        {
            List<string> paths = new List<string>(plNumberOfAccessPaths);

            try
            {
                if(plNumberOfAccessPaths > 0)
                {
                    IntPtr[] ipPath = new IntPtr[plNumberOfAccessPaths];
                    // Copies the pointer array into managed memory first, so each string can then
                    // be read independently.
                    Marshal.Copy(pwszPathArray, ipPath, 0, plNumberOfAccessPaths);

                    foreach(IntPtr ptrPath in ipPath)
                    {
                        paths.Add(Marshal.PtrToStringUni(ptrPath));
                    }
                }
            }
            catch(Exception exc)
            {
                Trace.WriteLine($"Error getting access paths: {exc.ToString()}", Utils.GetCurrentMethodName());
            }

            return paths;
        }

        /// <summary>
        /// Drains a VDS enumerator into a typed list. It resets the enumerator, then fetches one
        /// object at a time until a call reports zero fetched. Each returned IUnknown is wrapped as
        /// a runtime callable wrapper and cast to T. A cast or COM exception stops the walk, and
        /// the objects gathered so far are still returned, so the result is never null.
        /// </summary>
        public static List<T> GetVdsEnumObjects<T>(IEnumVdsObject objectEnumerator)
        {
            List<T> objectList = new List<T>();
            try
            {
                uint fetched = 1;
                IntPtr pObject;
                uint found = 0, added = 0;
                // Resetting first means an enumerator that was already partly read is still walked
                // from its beginning.
                objectEnumerator.Reset();
                // fetched starts at 1 only so that the loop body runs at least once.
                while(fetched != 0)
                {
                    if(objectEnumerator.Next(1, out pObject, out fetched) == 0 && fetched > 0)
                    {
                        found++;
                        // The cast to T performs a QueryInterface. An object that does not support
                        // T throws and ends the walk early.
                        T t = (T)Marshal.GetObjectForIUnknown(pObject);
                        if(t != null)
                        {
                            objectList.Add(t);
                            added++;
                        }
                    }
                }
            }
            catch(Exception exc)
            {
                Trace.WriteLine($"Error getting objects: {exc}", Utils.GetCurrentMethodName());
            }

            return objectList;
        }

        /// <summary>
        /// Adds accessPath to the volume identified by newVolume.volumeID, then refreshes that
        /// record's file system type, label and access paths. Returns false only when the volume
        /// cannot be fetched or the add fails. A true return can still carry a LastErrorCode from a
        /// failed access-path refresh.
        /// </summary>
        public bool AddAccessPath(VolumeInfo newVolume, string accessPath)
        {
            Trace.WriteLine("Entered function", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            uint hr = 0;
            // The volume is looked up by id, so newVolume must carry the id of a live volume
            // rather than just its label or paths.
            hr = GetVdsService.GetObject(newVolume.volumeID, VDS_OBJECT_TYPE.VDS_OT_VOLUME, out object obj);

            if(hr != 0)
            {
                LastErrorMessage = "Unable to retrieve volume from Virtual Disk Service";
                LastErrorCode = hr;
                Trace.WriteLine($"Result from GetObject for volume {newVolume.volumeID} was 0x{hr:x}", Utils.GetCurrentMethodName());
                return false;
            }

            // A null object passes through both casts as null and is stopped by the check below.
            // An object without the file-system interface makes the cast throw instead, and this
            // method does not catch it.
            IVdsVolumeMF volumeMF = (IVdsVolumeMF)(IVdsVolume)obj;
            if(volumeMF == null)
            {
                this.LastErrorMessage = "Unable to retrieve volume interface from Virtual Disk Service";
                this.LastErrorCode = 0;
                Trace.WriteLine($"Unable to get IVdsVolumeMF interface from volume.", Utils.GetCurrentMethodName());
                return false;
            }

            // Code 1 is accepted like success alongside zero. Every other code fails the call.
            hr = volumeMF.AddAccessPath(accessPath);
            switch((VDS_ERROR_CODES)hr)
            {
                case VDS_ERROR_CODES.ERROR_SUCCESS:
                case (VDS_ERROR_CODES)1:
                    break;

                default:
                    {
                        LastErrorMessage = "Adding access path to volume failed.";
                        LastErrorCode = hr;
                        // This code gets an extra hint appended to the message, because it is the
                        // case where the target directory still has content.
                        if(hr == 0x80070091)
                        {
                            LastErrorMessage += " The directory is not empty.";
                        }
                        Trace.WriteLine($"Error returned from call to AddAccessPath: 0x{hr:x}", Utils.GetCurrentMethodName());
                        return false;
                    }
            }

            // Re-reading the file system lets callers see the label and type right after mounting,
            // without running a full volume listing.
            hr = volumeMF.GetFileSystemProperties(out VDS_FILE_SYSTEM_PROP fileSystemProp);
            if(hr == 0)
            {
                newVolume.fsType = fileSystemProp.type;
                newVolume.label = fileSystemProp.pwszLabel;
            }
            else
            {
                Trace.WriteLine($"Call to GetFileSystemProperties returned [0x{hr:x}]", Utils.GetCurrentMethodName());
            }

            // The count is filled in by the call and sizes the pointer read in
            // GetPathsFromPathArrayPtr.
            int plNumberOfAccessPaths = 0;
            hr = volumeMF.QueryAccessPaths(out IntPtr pwszPathArray, ref plNumberOfAccessPaths);
            if(hr == 0)
            {
                newVolume.accessPaths = GetPathsFromPathArrayPtr(pwszPathArray, plNumberOfAccessPaths);
            }
            else
            {
                Trace.WriteLine($"Call to QueryAccessPaths returned [0x{hr:x}]", Utils.GetCurrentMethodName());
                // Even when the query reports failure, a non-null array is still read, so any
                // paths it returned are kept. Errors while reading are swallowed.
                try
                {
                    if(pwszPathArray != IntPtr.Zero)
                    {
                        newVolume.accessPaths = GetPathsFromPathArrayPtr(pwszPathArray, plNumberOfAccessPaths);
                    }
                }
                catch { }
                // Only the refresh failed by this point, so the access path has already been added
                // and the method still returns true.
                LastErrorCode = hr;
                LastErrorMessage = "Query to VDS service for current access paths failed.";
            }

            return true;
        }

        /// <summary>
        /// Removes mountPath from the volume with the given id, with force passed through to the
        /// service, then refreshes the record's file system and access paths. The first stages
        /// mirror AddAccessPath. Returns false with a code-specific message when the delete fails.
        /// </summary>
        public bool RemoveAccessPath(VolumeInfo volumeInfo, string mountPath, bool force)
        {
            Trace.WriteLine("Entered function", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            uint hr = 0;
            hr = GetVdsService.GetObject(volumeInfo.volumeID, VDS_OBJECT_TYPE.VDS_OT_VOLUME, out object volObject);

            if(hr != 0)
            {
                LastErrorMessage = "Unable to retrieve volume from Virtual Disk Service";
                LastErrorCode = hr;
                Trace.WriteLine($"Result from GetObject for volume {volumeInfo.volumeID} was 0x{hr:x}", Utils.GetCurrentMethodName());
                return false;
            }

            IVdsVolumeMF volumeMF = (IVdsVolumeMF)(IVdsVolume)volObject;
            if(volumeMF == null)
            {
                this.LastErrorMessage = "Unable to retrieve volume interface from Virtual Disk Service";
                this.LastErrorCode = 0;
                Trace.WriteLine($"Unable to get IVdsVolumeMF interface from volume.", Utils.GetCurrentMethodName());
                return false;
            }

            // As in AddAccessPath, zero and 1 count as success.
            hr = volumeMF.DeleteAccessPath(mountPath, force);
            switch((VDS_ERROR_CODES)hr)
            {
                case VDS_ERROR_CODES.ERROR_SUCCESS:
                case (VDS_ERROR_CODES)1:
                    break;

                default:
                    {
                        // Two codes get explanatory messages: an operation the service denied for
                        // system-critical volumes, and a volume that is in use. All other codes
                        // get a generic message.
                        switch((VDS_ERROR_CODES)hr)
                        {
                            case VDS_ERROR_CODES.VDS_E_OPERATION_DENIED:
                                {
                                    LastErrorMessage = @"Drive letter may not be removed from the system, boot, crashdump, hibernation, or pagefile volume. The operation was denied by the Virtual Disk Service.";
                                    break;
                                }

                            case unchecked((VDS_ERROR_CODES)0x80042413):
                                {
                                    LastErrorMessage = @"The volume device is in use and the access path cannot be removed.";
                                    break;
                                }

                            default:
                                {
                                    LastErrorMessage = "Removing access path to volume failed.";
                                    break;
                                }
                        }
                        LastErrorCode = hr;
                        Trace.WriteLine($"Error returned from call to AddAccessPath: 0x{hr:x}", Utils.GetCurrentMethodName());
                        return false;
                    }
            }

            // A failure in this refresh or the next one is traced only. The removal itself has
            // already succeeded, so the method still returns true.
            hr = volumeMF.GetFileSystemProperties(out VDS_FILE_SYSTEM_PROP fileSystemProp);
            if(hr == 0)
            {
                volumeInfo.fsType = fileSystemProp.type;
                volumeInfo.label = fileSystemProp.pwszLabel;
            }
            else
            {
                Trace.WriteLine($"Call to GetFileSystemProperties returned [0x{hr:x}]", Utils.GetCurrentMethodName());
            }

            int plNumberOfAccessPaths = 0;
            hr = volumeMF.QueryAccessPaths(out IntPtr pwszPathArray, ref plNumberOfAccessPaths);
            if(hr == 0)
            {
                volumeInfo.accessPaths = GetPathsFromPathArrayPtr(pwszPathArray, plNumberOfAccessPaths);
            }
            else
            {
                Trace.WriteLine($"Call to QueryAccessPaths returned [0x{hr:x}]", Utils.GetCurrentMethodName());
            }

            return true;
        }

        public VolumeInfo CreateNewVolume(string deviceName, ulong bytes, string label, int allocationSize)
        {
            return CreateNewVolume(deviceName, bytes, label, allocationSize, false);
        }

        /// <summary>
        /// Finds the disk by device name and puts it into a pack if GetPack reports it has none. It
        /// checks the size request, creates a simple volume, waits for it, mounts it and formats it
        /// as NTFS with the given label and allocation size. Returns a VolumeInfo for the new
        /// volume, or null with LastErrorMessage set at the first failing step. A bytes value of 0
        /// means use all free space.
        /// </summary>
        public VolumeInfo CreateNewVolume(string deviceName, ulong bytes, string label, int allocationSize, bool forceGpt)
        {
            Trace.WriteLine("Entered function", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            uint hr = 0;
            IVdsDisk disk = null;
            DiskInfo diskInfo = null;

            // Device-name matching is case-insensitive, and only device type 7 disks with a serial
            // number can be found. Any error recorded earlier is cleared by the helpers this
            // calls.
            Dictionary<IVdsDisk, DiskInfo> ddict = this.GetIVdsDisks(null, deviceName);
            // If more than one entry matched, the disk kept is whichever the loop visits last.
            foreach(IVdsDisk dkey in ddict.Keys)
            {
                disk = dkey;
                diskInfo = ddict[dkey];
            }

            if(disk == null || diskInfo == null)
            {
                this.LastErrorMessage = "Unable to locate disk device";
                return null;
            }

            // A fresh read of the disk properties is needed because the snapshot in diskInfo may
            // be stale.
            hr = disk.GetProperties(out VDS_DISK_PROP diskProp);
            if(hr != 0)
            {
                this.LastErrorMessage = "Unable to retrieve disk's properties from Virtual Disk Service";
                this.LastErrorCode = hr;
                Trace.WriteLine($"Result from GetProperties from disk was 0x{hr:x}", Utils.GetCurrentMethodName());
                return null;
            }

            IVdsPack pack = null;
            hr = disk.GetPack(out pack);
            // Only when GetPack returns 0x80042417 does the method create a pack and add the disk.
            // With any other non-zero code it goes on to the free-space check with pack still
            // unset.
            if(hr == 0x80042417)
            {

                #region Refresh Disk Properties

                try
                {
                    // Re-walks all disks and updates diskInfo in place from the disk whose serial
                    // number equals it. This comparison is case-sensitive, unlike the
                    // case-insensitive filter in GetIVdsDisks. Exceptions here are only traced, so
                    // volume creation continues with the old snapshot.
                    List<IVdsPack> packs = this.GetVdsPacks();
                    List<IVdsDisk> vdsDisks = this.GetVdsDisks(packs);
                    vdsDisks.AddRange(this.GetVdsUnallocatedDisks());

                    Trace.WriteLine($"There are {ddict.Count} total disks.", Utils.GetCurrentMethodName());

                    foreach(IVdsDisk diskDevice in vdsDisks)
                    {
                        hr = diskDevice.GetProperties(out diskProp);
                        if(hr != 0)
                        {
                            continue;
                        }

                        if(diskProp.dwDeviceType != 7)
                        {
                            continue;
                        }

                        VDS_LUN_INFORMATION lunInfo = new VDS_LUN_INFORMATION();
                        hr = diskDevice.GetIdentificationData(ref lunInfo);

                        if(hr != 0)
                        {
                            Trace.WriteLine($"Unable to get LUN information for disk {diskProp.pwszFriendlyName}", Utils.GetCurrentMethodName());
                            continue;
                        }

                        // Non-matching disks are skipped after their properties have already
                        // overwritten diskProp. That is why the target disk's properties are read
                        // again right after this region.
                        if(!(lunInfo.m_szSerialNumber == diskInfo.serialNumber))
                        {
                            continue;
                        }

                        Trace.WriteLine($"Found disk device with sn {lunInfo.m_szSerialNumber}", Utils.GetCurrentMethodName());
                        ulong freespace = this.GetDiskFreeSpace(diskDevice);

                        diskInfo.adapterName = diskProp.pwszAdaptorName;
                        diskInfo.busType = diskProp.BusType;
                        diskInfo.diskID = diskProp.id;
                        diskInfo.health = diskProp.health;
                        diskInfo.deviceName = diskProp.pwszName;
                        diskInfo.name = diskProp.pwszFriendlyName;
                        diskInfo.product = lunInfo.m_szProductId;
                        diskInfo.reserved = diskProp.ReserveMode;
                        diskInfo.revision = lunInfo.m_szProductRevision;
                        diskInfo.serialNumber = lunInfo.m_szSerialNumber;
                        diskInfo.size = diskProp.ullSize;
                        diskInfo.freeSize = freespace;
                        diskInfo.status = diskProp.status;
                        diskInfo.vendor = lunInfo.m_szVendorId;
                        diskInfo.flags = (VDS_DISK_FLAG)diskProp.ulFlags;
                    }
                }
                catch (Exception exception)
                {
                    System.Diagnostics.Trace.WriteLine(exception.ToString());
                }
                #endregion

                // Restores diskProp to the target disk, since the refresh loop above left it
                // holding whichever disk it visited last.
                hr = disk.GetProperties(out diskProp);

                IVdsSwProvider provider = null;
                // The provider chosen is the first one whose flags equal exactly 0x14 and whose
                // name contains "Basic", a case-sensitive substring test. If none qualifies, the
                // method returns null without setting LastErrorMessage.
                hr = this.GetVdsService.QueryProviders(1, out IEnumVdsObject provEnum);
                if(hr == 0)
                {
                    foreach(IVdsSwProvider swProvider in GetVdsEnumObjects<IVdsSwProvider>(provEnum))
                    {
                        hr = ((IVdsProvider)swProvider).GetProperties(out VDS_PROVIDER_PROP provProp);
                        if(hr == 0)
                        {
                            Trace.WriteLine($"Name: {provProp.pwszName}, Flags: {provProp.ulFlags}", Utils.GetCurrentMethodName());
                            if(provProp.ulFlags == 0x14 && provProp.pwszName.Contains("Basic"))
                            {
                                provider = swProvider;
                                break;
                            }
                        }
                    }
                }

                if(provider == null)
                {
                    Trace.WriteLine("Error finding basic provider", Utils.GetCurrentMethodName());
                    return null;
                }

                // The new pack replaces the null pack, and the disk is added to it below. A
                // failure here is only traced, leaving LastErrorMessage empty.
                hr = provider.CreatePack(out pack);
                if(hr != 0)
                {
                    Trace.WriteLine($"CreatePack returned 0x{hr:x}", Utils.GetCurrentMethodName());
                    return null;
                }

                // Read again so that the id passed to AddDisk comes from the current state of the
                // disk after pack creation.
                hr = disk.GetProperties(out diskProp);

                VDS_PARTITION_STYLE partitionStyle = VDS_PARTITION_STYLE.VDS_PST_MBR;
                // GPT is chosen for disks of at least 0x20000000000 bytes (2 TiB) or when forceGpt
                // is set, and MBR otherwise. A 1 TiB disk gets MBR unless forced, and a 3 TiB disk
                // always gets GPT.
                if((diskProp.ullSize >= 0x20000000000) || (forceGpt == true))
                {
                    partitionStyle = VDS_PARTITION_STYLE.VDS_PST_GPT;
                }

                // AddDisk initializes the disk into the new pack with the chosen partition style.
                // Only after it succeeds do the disk's extents include free space for the volume.
                hr = pack.AddDisk(diskProp.id, partitionStyle, false);
                if(hr != 0)
                {
                    Trace.WriteLine($"AddDisk returned 0x{hr:x}", Utils.GetCurrentMethodName());

                    // This code gets a specific message because it contradicts the earlier finding
                    // that the disk had no pack.
                    if(hr == 0x80042418)
                    {
                        this.LastErrorMessage = "VDS reports disk as not initialized but attempt to initialize reports the disk as not an unallocated disk.";
                    }
                    else
                    {
                        this.LastErrorMessage = $"Attempt to initialize disk returned [0x{hr:x}]";
                    }

                    return null;
                }
            }

            // Free space is read after any initialization, so a newly added disk reports its
            // usable area rather than its pre-initialization extents.
            ulong freeSpace = this.GetDiskFreeSpace(disk);
            if(bytes > freeSpace)
            {
                this.LastErrorCode = 0;
                this.LastErrorMessage = "Requested size larger than available disk space.";
                Trace.WriteLine($"Requested size of {bytes} bytes is larger than disk free space of {freeSpace} bytes", Utils.GetCurrentMethodName());
                return null;
            }
            else if(bytes == 0)
            {
                // A request of 0 takes every free byte. For example, with 100 GiB free, the volume
                // asks for 100 GiB.
                bytes = freeSpace;
            }

            // The minimum is 8388608 bytes (8 MiB) and is checked after 0 has been replaced. So a
            // request of 0 on a disk with 5 MiB free is rejected here.
            if(bytes < 8388608)
            {
                this.LastErrorCode = 0;
                this.LastErrorMessage = "Minimum volume size is 8 MB";
                Trace.WriteLine($"Requested bytes size of {bytes} is too small.", Utils.GetCurrentMethodName());
                return null;
            }

            // Yet another read, so the disk id placed in the input record is current.
            hr = disk.GetProperties(out diskProp);

            // A simple volume needs one member: the whole requested size on this disk, member
            // index 0, with no plex.
            VDS_INPUT_DISK[] inputDisk = new VDS_INPUT_DISK[1];
            inputDisk[0] = new VDS_INPUT_DISK()
            {
                diskId = diskProp.id,
                memberIdx = 0,
                plexId = Guid.Empty,
                ullSize = bytes
            };

            // CreateVolume takes a pointer to an array of input-disk records. A single record is
            // marshalled into COM task memory sized for one element, matching the count of 1
            // passed below.
            IntPtr unmanagedMem = Marshal.AllocCoTaskMem(Marshal.SizeOf(inputDisk[0]));
            Marshal.StructureToPtr(inputDisk[0], unmanagedMem, false);

            // The stripe size is 0 for a simple volume. The call only starts the work and hands
            // back an async object that reports completion.
            hr = pack.CreateVolume(VDS_VOLUME_TYPE.VDS_VT_SIMPLE, unmanagedMem, 1, 0, out IVdsAsync async);
            // The input record is freed once the call has returned, since it is not needed after
            // being passed in.
            Marshal.FreeCoTaskMem(unmanagedMem);

            if(hr != 0)
            {
                if(hr == 0x8004240F)
                {
                    this.LastErrorMessage = "Volume creation failed. Not enough free disk space.";
                    this.LastErrorCode = hr;
                }
                else
                {
                    this.LastErrorMessage = "Virtual Disk Service call to create volume failed.";
                    this.LastErrorCode = hr;

                }
                Trace.WriteLine($"Result from CreateVolume from disk was 0x{hr:x}", Utils.GetCurrentMethodName());
                return null;
            }

            uint percentComplete = 0;
            // Polls every 500 ms while the status is 0x80042409. Any other status, success or
            // failure, ends the polling and moves on to Wait.
            do
            {
                async.QueryStatus(out hr, out percentComplete);
                Trace.WriteLine($"QueryStatus returned 0x{hr:x}, percent complete: {percentComplete}", Utils.GetCurrentMethodName());
                Thread.Sleep(500);

            } while(hr == 0x80042409);


            // Wait gives the final result and the output record. On success, that record holds the
            // new volume's IUnknown.
            async.Wait(out hr, out VDS_ASYNC_OUTPUT asyncOut);
            if(hr == 0)
            {
                // Wraps the interface pointer from the async output so that the new volume can be
                // queried and formatted.
                IVdsVolume vol = (IVdsVolume)Marshal.GetObjectForIUnknown(asyncOut.action.cv.pIUnknown);
                hr = vol.GetProperties(out VDS_VOLUME_PROP volumeProp);
                switch((VDS_ERROR_CODES)hr)
                {
                    case VDS_ERROR_CODES.ERROR_SUCCESS:
                    case (VDS_ERROR_CODES)0x00042715:
                        {
                            IVdsVolumeMF mfVolume = (IVdsVolumeMF)vol;
                            // The volume is mounted before formatting. The mount result is not
                            // checked, so a failed mount shows up only if Format then fails.
                            mfVolume.Mount();

                            // Formats as NTFS with the caller's label and allocation size. A
                            // non-zero result or a missing async object fails the call.
                            hr = mfVolume.Format(VDS_FILE_SYSTEM_TYPE.VDS_FST_NTFS, label, allocationSize, false, true, false, out async);
                            if(hr != 0 || async == null)
                            {
                                this.LastErrorMessage = "Virtual Disk Service call to format the volume failed.";
                                this.LastErrorCode = hr;
                                Trace.WriteLine($"Result from Format call was 0x{hr:x}", Utils.GetCurrentMethodName());
                                return null;
                            }

                            // The same 500 ms polling as volume creation, but here the final
                            // status itself decides success, because no Wait call follows.
                            percentComplete = 0;
                            do
                            {
                                async.QueryStatus(out hr, out percentComplete);
                                Trace.WriteLine($"Format QueryStatus returned 0x{hr:x}, percent complete: {percentComplete}", Utils.GetCurrentMethodName());
                                Thread.Sleep(500);

                            } while(hr == 0x80042409);

                            if(hr != 0)
                            {
                                this.LastErrorMessage = "Virtual Disk Service reported an error formatting the volume.";
                                this.LastErrorCode = hr;
                                Trace.WriteLine($"Result from Format of volume was 0x{hr:x}", Utils.GetCurrentMethodName());
                                return null;
                            }

                            // The properties were read before formatting, so the returned record
                            // has no file system type, label or access paths. Callers that need
                            // them must query the volume again.
                            VolumeInfo volumeInfo = new VolumeInfo()
                            {
                                flags = volumeProp.ulFlags,
                                health = volumeProp.health,
                                volumeID = volumeProp.id,
                                size = volumeProp.ullSize,
                                status = volumeProp.status,
                                transitionState = volumeProp.TransitionState,
                                type = volumeProp.type
                            };

                            // The serial is filled in only when identification succeeds. Otherwise
                            // diskSerialNumber stays unset.
                            VDS_LUN_INFORMATION lunInfo = new VDS_LUN_INFORMATION();
                            hr = disk.GetIdentificationData(ref lunInfo);
                            if(hr == 0)
                            {
                                volumeInfo.diskSerialNumber = lunInfo.m_szSerialNumber;
                            }

                            return volumeInfo;
                        }

                    default:
                        {
                            Trace.WriteLine($"Call to GetProperties returned [0x{hr:x}]", Utils.GetCurrentMethodName());
                            return null;
                        }
                }
            }
            else
            {
                this.LastErrorMessage = "Virtual Disk Service create volume operation failed.";
                this.LastErrorCode = hr;
                Trace.WriteLine($"Result from Wait from disk was 0x{hr:x}", Utils.GetCurrentMethodName());
                return null;
            }
        }

        /// <summary>
        /// Sets or clears the read-only flag on every disk whose serial matches
        /// diskInfo.serialNumber case-insensitively, then rebuilds the record from fresh disk
        /// properties. If no disk matches, the input record is returned unchanged. A flag failure
        /// is recorded but the record is still refreshed and returned, so callers must check
        /// LastErrorCode.
        /// </summary>
        public DiskInfo SetDiskReadOnlyFlag(DiskInfo diskInfo, bool readOnly)
        {
            Trace.WriteLine("Entered function.", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";
            // Keeps the input as the fallback result, so a failed lookup still returns something
            // non-null.
            DiskInfo rDiskInfo = diskInfo;

            try
            {
                // A serial filter is used so that one physical disk is matched even if its device
                // name has changed.
                Dictionary<IVdsDisk, DiskInfo> diskDictionary = this.GetIVdsDisks(diskInfo.serialNumber, null);

                uint hr = 0;
                foreach(IVdsDisk disk in diskDictionary.Keys)
                {
                    // SetFlags and ClearFlags are each given only the read-only bit, so other disk
                    // flags are left alone.
                    if(readOnly)
                    {
                        hr = disk.SetFlags((uint)VDS_DISK_FLAG.VDS_DF_READ_ONLY);
                    }
                    else
                    {
                        hr = disk.ClearFlags((uint)VDS_DISK_FLAG.VDS_DF_READ_ONLY);
                    }

                    // The loop does not stop on failure, so the refreshed record below shows the
                    // flag as it actually is afterwards.
                    if(hr != 0)
                    {
                        this.LastErrorCode = hr;
                        this.LastErrorMessage = $"Error setting disk flags. Error returned was [0x{hr:x}].";
                    }

                    // Disk properties are re-read after the change so that flags and status
                    // reflect it. The LUN fields are copied from the earlier snapshot because they
                    // do not change.
                    hr = disk.GetProperties(out VDS_DISK_PROP diskProp);

                    ulong freespace = this.GetDiskFreeSpace(disk);

                    diskInfo = new DiskInfo
                    {
                        adapterName = diskProp.pwszAdaptorName,
                        busType = diskProp.BusType,
                        diskID = diskProp.id,
                        health = diskProp.health,
                        deviceName = diskProp.pwszName,
                        name = diskProp.pwszFriendlyName,
                        product = diskDictionary[disk].product,
                        reserved = diskProp.ReserveMode,
                        revision = diskDictionary[disk].revision,
                        serialNumber = diskDictionary[disk].serialNumber,
                        size = diskProp.ullSize,
                        freeSize = freespace,
                        status = diskProp.status,
                        vendor = diskDictionary[disk].vendor,
                        flags = (VDS_DISK_FLAG)diskProp.ulFlags
                    };

                    // When several disks match, the last one processed becomes the result.
                    rDiskInfo = diskInfo;
                }

            }
            catch(Exception ex)
            {
                this.LastErrorMessage = $"Error getting disk information. Error message was: {ex.Message}";
                this.LastErrorCode = 0;
                Trace.WriteLine($"Exception: {ex.ToString()}", Utils.GetCurrentMethodName());
            }

            return rDiskInfo;
        }

        /// <summary>
        /// Changes the read-only, hidden and shadow-copy flags of one volume, then refreshes the
        /// record's id, flags, file system and access paths. Each request is applied independently:
        /// a failed step records its error and the later steps still run, so LastErrorCode reflects
        /// the last failure. Returns null only when the volume cannot be found or its properties
        /// cannot be read.
        /// </summary>
        public VolumeInfo SetVolumeFlags(VolumeInfo volumeInfo, bool setReadOnly, bool readOnlyValue, bool setHidden, bool hiddenValue, bool clearShadow)
        {
            Trace.WriteLine("Entered function", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            uint hr = 0;
            IVdsVolume volume = null;
            // The id lookup is tried first. If it fails, the volume is searched for by its visible
            // attributes instead.
            hr = GetVdsService.GetObject(volumeInfo.volumeID, VDS_OBJECT_TYPE.VDS_OT_VOLUME, out object obj);
            if(hr != 0)
            {
                // GetVolumeInfo clears LastErrorCode and LastErrorMessage, so nothing recorded
                // before this point survives.
                foreach(VolumeInfo currentVolume in GetVolumeInfo())
                {
                    // A candidate must match label (case-insensitively), size and type, and share
                    // at least one access path with the record. volumeInfo.accessPaths must
                    // therefore be non-null for this search.
                    if(   (string.Compare(currentVolume.label, volumeInfo.label, true) == 0)
                       && (currentVolume.size == volumeInfo.size)
                       && (currentVolume.type == volumeInfo.type))
                    {
                        bool foundMatch = false;
                        foreach(string accessPath in volumeInfo.accessPaths)
                        {
                            if(currentVolume.accessPaths.Contains(accessPath))
                            {
                                foundMatch = true;
                                break;
                            }
                        }
                        
                        if(foundMatch)
                        {
                            // Every matching candidate calls GetObject again, so if several
                            // qualify, obj ends up holding the result for the last one.
                            hr = GetVdsService.GetObject(currentVolume.volumeID, VDS_OBJECT_TYPE.VDS_OT_VOLUME, out obj);
                            if(hr != 0)
                            {
                                LastErrorCode = hr;
                                LastErrorMessage = "Unable to find volume object with the Virtual Disk Service";
                                Trace.WriteLine($"GetObject returned 0x{hr:x}");
                            }
                        }
                    }
                }
            }

            // A null object after both lookups means the volume was not found, which is reported
            // with code 0.
            if(obj == null)
            {
                LastErrorCode = 0;
                LastErrorMessage = "Volume object could not be found.";
                return null;
            }
            else
            {
                volume = ((IVdsVolume)obj);
            }

            // Accepts 0 and 0x00042715, the same codes treated as usable by the listing methods.
            hr = volume.GetProperties(out VDS_VOLUME_PROP volumeProp);
            switch((VDS_ERROR_CODES)hr)
            {
                case VDS_ERROR_CODES.ERROR_SUCCESS:
                case (VDS_ERROR_CODES)0x00042715:
                    {
                        #region Get flags to set/reset in volume
                        // Builds the value passed to SetFlags by copying five bits from the
                        // current flags: 0x800, read-only, hidden, 0x20000 and 0x400. Copying them
                        // keeps each one that is already set from being dropped when SetFlags is
                        // called. Each masked term is a single distinct bit, so adding them gives
                        // the same result as OR-ing them.
                        uint flags = 0;
                        flags += (uint)volumeProp.ulFlags & 0x800;
                        flags += (uint)volumeProp.ulFlags & (uint)VDS_VOLUME_FLAG.VDS_VF_READONLY;
                        flags += (uint)volumeProp.ulFlags & (uint)VDS_VOLUME_FLAG.VDS_VF_HIDDEN;
                        flags += (uint)volumeProp.ulFlags & 0x20000;
                        flags += (uint)volumeProp.ulFlags & 0x400;
                        #endregion

                        #region Set flags on volume
                        if(setReadOnly)
                        {
                            if(readOnlyValue)
                            {
                                // flags keeps everything it already holds. If hidden is also being
                                // set below, its SetFlags call sends read-only again as well.
                                flags |= (uint)VDS_VOLUME_FLAG.VDS_VF_READONLY;
                                hr = volume.SetFlags(flags, false);
                                if(hr != 0)
                                {
                                    LastErrorMessage = "Error setting read only flag on volume.";
                                    LastErrorCode = hr;
                                    Trace.WriteLine($"SetFlags returned 0x{hr:x}", Utils.GetCurrentMethodName());
                                }
                            }
                            else
                            {
                                // Clearing passes only the single bit, so the preserved mask is
                                // not used on this path.
                                hr = volume.ClearFlags((uint)VDS_VOLUME_FLAG.VDS_VF_READONLY);
                                if(hr != 0)
                                {
                                    LastErrorMessage = "Error clearing read only flag on volume.";
                                    LastErrorCode = hr;
                                    Trace.WriteLine($"SetFlags returned 0x{hr:x}", Utils.GetCurrentMethodName());
                                }
                            }
                        }

                        if(setHidden)
                        {
                            if(hiddenValue)
                            {
                                flags |= (uint)VDS_VOLUME_FLAG.VDS_VF_HIDDEN;
                                hr = volume.SetFlags(flags, false);
                                if(hr != 0)
                                {
                                    LastErrorMessage = "Error setting hidden flag on volume.";
                                    LastErrorCode = hr;
                                    Trace.WriteLine($"SetFlags returned 0x{hr:x}", Utils.GetCurrentMethodName());
                                }
                                // The cached paths are emptied here so that the refresh below
                                // starts from a clean list. If that refresh fails, the record is
                                // left with no paths.
                                volumeInfo.accessPaths.Clear();
                            }
                            else
                            {
                                hr = volume.ClearFlags((uint)VDS_VOLUME_FLAG.VDS_VF_HIDDEN);
                                if(hr != 0)
                                {
                                    LastErrorMessage = "Error clearing hidden flag on volume.";
                                    LastErrorCode = hr;
                                    Trace.WriteLine($"SetFlags returned 0x{hr:x}", Utils.GetCurrentMethodName());
                                }
                            }
                        }

                        // The shadow-copy bit is cleared only when the flags read before any
                        // change show it set. Otherwise no call is made.
                        if(clearShadow)
                        {
                            if((volumeProp.ulFlags & VDS_VOLUME_FLAG.VDS_VF_SHADOW_COPY) == VDS_VOLUME_FLAG.VDS_VF_SHADOW_COPY)
                            {
                                hr = volume.ClearFlags((uint)VDS_VOLUME_FLAG.VDS_VF_SHADOW_COPY);
                                if(hr != 0)
                                {
                                    LastErrorMessage = "Error clearing shadow copy flag on volume.";
                                    LastErrorCode = hr;
                                    Trace.WriteLine($"SetFlags returned 0x{hr:x}", Utils.GetCurrentMethodName());
                                }
                            }
                        }
                        #endregion

                        // Re-reading after the changes means the returned flags are what the
                        // service now reports, not what was requested.
                        hr = volume.GetProperties(out volumeProp);
                        switch((VDS_ERROR_CODES)hr)
                        {
                            case VDS_ERROR_CODES.ERROR_SUCCESS:
                            case (VDS_ERROR_CODES)0x00042715:
                                {
                                    // The id is rewritten because the volume may have been found
                                    // through the attribute search rather than by its original id.
                                    volumeInfo.volumeID = volumeProp.id;
                                    volumeInfo.flags = volumeProp.ulFlags;
                                    try
                                    {
                                        IVdsVolumeMF mfVolume = volume as IVdsVolumeMF;
                                        // Refresh errors here are only traced or swallowed by the
                                        // empty catch, so the record is returned with whatever
                                        // fields were updated.
                                        if(mfVolume != null)
                                        {
                                            hr = mfVolume.GetFileSystemProperties(out VDS_FILE_SYSTEM_PROP fileSystemProp);
                                            if(hr == 0)
                                            {
                                                volumeInfo.fsType = fileSystemProp.type;
                                                volumeInfo.label = fileSystemProp.pwszLabel;
                                            }
                                            else
                                            {
                                                Trace.WriteLine($"Call to GetFileSystemProperties returned [0x{hr:x}]", Utils.GetCurrentMethodName());
                                            }

                                            int plNumberOfAccessPaths = 0;
                                            hr = mfVolume.QueryAccessPaths(out IntPtr pwszPathArray, ref plNumberOfAccessPaths);
                                            if(hr == 0)
                                            {
                                                volumeInfo.accessPaths = GetPathsFromPathArrayPtr(pwszPathArray, plNumberOfAccessPaths);
                                            }
                                            else
                                            {
                                                Trace.WriteLine($"Call to QueryAccessPaths returned [0x{hr:x}]", Utils.GetCurrentMethodName());
                                            }
                                        }
                                    }
                                    catch { }
                                    return volumeInfo;
                                }

                            default:
                                {
                                    LastErrorMessage = "Error retrieving volume properties from the Virtual Disk Service.";
                                    LastErrorCode = hr;
                                    Trace.WriteLine($"After setting/clearing flags GetProperties returned 0x{hr:x}", Utils.GetCurrentMethodName());
                                    return null;
                                }
                        }
                    }

                default:
                    {
                        LastErrorMessage = "Error retrieving volume properties from the Virtual Disk Service.";
                        LastErrorCode = hr;
                        Trace.WriteLine($"GetProperties returned 0x{hr:x}", Utils.GetCurrentMethodName());
                        return null;
                    }
            }
        }

        /// <summary>
        /// Looks up the disk by device name and brings it online if its status is not already
        /// online. Codes 0 and 0x80042595 are both treated as success and mark the returned record
        /// online. Any other code records the error, but the record is still returned with its old
        /// status. LastErrorCode and LastErrorMessage are not cleared on entry, so they may
        /// describe an earlier call.
        /// </summary>
        public DiskInfo OnlineDisk(DiskInfo diskInfo)
        {
            IVdsDisk disk = null;
            DiskInfo returnDiskInfo = null;

            // The record returned comes from this lookup, not from the caller's diskInfo, so its
            // fields reflect the current disk.
            Dictionary<IVdsDisk, DiskInfo> ddict = this.GetIVdsDisks(null, diskInfo.deviceName);
            foreach(IVdsDisk dkey in ddict.Keys)
            {
                disk = dkey;
                returnDiskInfo = ddict[dkey];
            }

            if(disk == null || returnDiskInfo == null)
            {
                this.LastErrorMessage = "Unable to locate disk device";
                return null;
            }

            uint hr = disk.GetProperties(out VDS_DISK_PROP diskProp);
            if(hr != 0)
            {
                this.LastErrorMessage = "Unable to retrieve disk's properties from Virtual Disk Service";
                this.LastErrorCode = hr;
                Trace.WriteLine($"Result from GetProperties from disk was 0x{hr:x}", Utils.GetCurrentMethodName());
                return null;
            }

            // An already online disk is returned without any state-changing call.
            if(diskProp.status == VDS_DISK_STATUS.VDS_DS_ONLINE)
            {
                return returnDiskInfo;
            }

            // The cast throws if the disk object does not support the online interface, and
            // nothing here catches it.
            hr = ((IVdsDiskOnline)disk).Online();
            // 0x80042595 is accepted alongside zero, so that result also updates the status in the
            // record.
            if(hr != 0 && hr != 0x80042595)
            {
                this.LastErrorMessage = "Unable to bring the disk online.";
                this.LastErrorCode = hr;
                Trace.WriteLine($"Result from Online from disk was 0x{hr:x}", Utils.GetCurrentMethodName());
            }
            else
            {
                returnDiskInfo.status = VDS_DISK_STATUS.VDS_DS_ONLINE;
            }

            return returnDiskInfo;
        }

        /// <summary>
        /// Mirror of OnlineDisk for taking a disk offline, with the same lookup, the same early
        /// return when already offline and the same two accepted result codes.
        /// </summary>
        public DiskInfo OfflineDisk(DiskInfo diskInfo)
        {
            IVdsDisk disk = null;
            DiskInfo returnDiskInfo = null;

            Dictionary<IVdsDisk, DiskInfo> ddict = this.GetIVdsDisks(null, diskInfo.deviceName);
            foreach(IVdsDisk dkey in ddict.Keys)
            {
                disk = dkey;
                returnDiskInfo = ddict[dkey];
            }

            if(disk == null || returnDiskInfo == null)
            {
                this.LastErrorMessage = "Unable to locate disk device";
                return null;
            }

            uint hr = disk.GetProperties(out VDS_DISK_PROP diskProp);
            if(hr != 0)
            {
                this.LastErrorMessage = "Unable to retrieve disk's properties from Virtual Disk Service";
                this.LastErrorCode = hr;
                Trace.WriteLine($"Result from GetProperties from disk was 0x{hr:x}", Utils.GetCurrentMethodName());
                return null;
            }

            // A disk already offline is returned as is, without a call to Offline.
            if(diskProp.status == VDS_DISK_STATUS.VDS_DS_OFFLINE)
            {
                return returnDiskInfo;
            }

            // The cast throws if the disk object does not support the online interface, and
            // nothing here catches it.
            hr = ((IVdsDiskOnline)disk).Offline();
            if(hr != 0 && hr != 0x80042595)
            {
                this.LastErrorMessage = "Unable to bring the disk offline.";
                this.LastErrorCode = hr;
                Trace.WriteLine($"Result from Offline from disk was 0x{hr:x}", Utils.GetCurrentMethodName());
            }
            else
            {
                returnDiskInfo.status = VDS_DISK_STATUS.VDS_DS_OFFLINE;
            }

            return returnDiskInfo;
        }

        /// <summary>
        /// Sets or clears the hidden flag on the volume behind a volume device name. The device
        /// name is resolved to a drive number and partition number, the partition's extent on that
        /// physical drive gives the volume id, and the flag is changed on that volume.
        /// requiredChange tells whether a flag call was made. Returns true when the flag already
        /// has the requested value or the change succeeds, and false when anything is not found, a
        /// call fails or an exception occurs.
        /// </summary>
        public bool SetHiddenFlag(string volumeDeviceName, bool setHidden, out bool requiredChange)
        {
            requiredChange = false;
            try
            {
                // If the device cannot be resolved to a drive and partition, the method returns
                // false without setting LastErrorMessage.
                if(VolumeUtil.GetPartitionOnDriveFromVolumeDevice(volumeDeviceName, out uint driveNumber, out uint partitionNumber))
                {
                    // The physical drive name is built in the same form the service reports for
                    // disks. Drive 1 becomes \\?\PhysicalDrive1.
                    string pDriveName = string.Format("\\\\?\\PhysicalDrive{0}", driveNumber);
                    partitionNumber--;	// make it a zero-based number...

                    Guid volumeGuid = Guid.Empty;

                    // The service is checked here even though the factory ensures it is set. The
                    // rest of the method works only on the service's pack, disk and volume data.
                    if(this.GetVdsService != null)
                    {
                        uint hr;

                        List<IVdsPack> packs = this.GetVdsPacks();
                        // Volumes carrying bit 0x40000 and the shadow-copy flag are mounted first,
                        // before disks and volumes are looked up.
                        MountVolumes(packs);
                        foreach(IVdsDisk disk in this.GetVdsDisks(packs))
                        {
                            hr = disk.GetProperties(out VDS_DISK_PROP diskProp);
                            if(hr != 0)
                            {
                                Trace.WriteLine(string.Format("Error getting disk properties on disk, [0x{0:X}]", hr));
                                continue;
                            }

                            // CompareTo is case-sensitive, so the name must match the service's
                            // spelling exactly.
                            if(diskProp.pwszName.CompareTo(pDriveName) == 0)
                            {
                                uint extentCount = 0;
                                hr = disk.QueryExtents(out IntPtr ptrExtents, ref extentCount);
                                if(hr != 0)
                                {
                                    continue;
                                }

                                // The zero-based partition number is used directly as an index
                                // into the extent array. For example, partition 2 reads entry 1,
                                // and a disk with only one extent is skipped for it.
                                if(extentCount <= partitionNumber)
                                {
                                    continue;
                                }

                                // The extent at the given index is read at the array start plus
                                // index times the struct size, and its volume id identifies the
                                // target volume.
                                VDS_DISK_EXTENT extent = (VDS_DISK_EXTENT)Marshal.PtrToStructure((IntPtr)(ptrExtents.ToInt64() + (Marshal.SizeOf(typeof(VDS_DISK_EXTENT)) * partitionNumber)), typeof(VDS_DISK_EXTENT));
                                volumeGuid = extent.volumeId;
                                break;
                            }
                        }

                        if(volumeGuid != Guid.Empty)
                        {
                            // The volume map is built from the same packs, so the id from the
                            // extent can be looked up in it directly.
                            Dictionary<Guid, IVdsVolume> vdsVolumes = this.GetVdsVolumes(packs);
                            if(vdsVolumes.ContainsKey(volumeGuid))
                            {
                                IVdsVolume volume = vdsVolumes[volumeGuid];
                                hr = volume.GetProperties(out VDS_VOLUME_PROP volumeProp);
                                
                                // The same two result codes accepted elsewhere for volume
                                // properties.
                                if(hr == 0 || hr == 0x00042715)
                                {
                                    bool currentHiddenValue = ((volumeProp.ulFlags & VDS_VOLUME_FLAG.VDS_VF_HIDDEN) > 0);
                                    // A volume with bit 0x40000 set is mounted first, followed by
                                    // a five-second pause when the mount succeeds. A failed mount
                                    // is only traced and the flag change still goes ahead.
                                    if(((uint)volumeProp.ulFlags & 0x40000) > 0)
                                    {
                                        hr = ((IVdsVolumeMF)volume).Mount();
                                        if(hr != 0)
                                        {
                                            Trace.WriteLine(string.Format("Error mounting: 0x{0:X}", hr));
                                        }
                                        else
                                        {
                                            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(5));
                                        }
                                    }

                                    // The current flag is compared with the request first, so no
                                    // flag call is made when nothing would change. In that case
                                    // requiredChange stays false.
                                    if(currentHiddenValue)
                                    {
                                        if(setHidden)
                                        {
                                            requiredChange = false;
                                            return true;
                                        }

                                        requiredChange = true;
                                        hr = volume.ClearFlags((uint)VDS_VOLUME_FLAG.VDS_VF_HIDDEN);
                                        if(hr != 0)
                                        {
                                            Trace.WriteLine(string.Format("Error clearing hidden flag on volume: {0}", Marshal.GetExceptionForHR((int)hr).Message));
                                            return false;
                                        }
                                        else
                                        {
                                            Trace.WriteLine(string.Format("Cleared hidden flag on volume '{0}'", volumeDeviceName));
                                            return true;
                                        }
                                    }
                                    else
                                    {
                                        // Setting passes only the hidden bit, unlike
                                        // SetVolumeFlags, which also sends the preserved bits.
                                        if(!setHidden)
                                        {
                                            requiredChange = false;
                                            return true;
                                        }

                                        requiredChange = true;
                                        hr = volume.SetFlags((uint)VDS_VOLUME_FLAG.VDS_VF_HIDDEN, false);
                                        if(hr != 0)
                                        {
                                            Trace.WriteLine(string.Format("Error setting hidden flag on volume: {0}", Marshal.GetExceptionForHR((int)hr).Message));
                                            return false;
                                        }
                                        else
                                        {
                                            Trace.WriteLine(string.Format("Set hidden flag on volume '{0}'", volumeDeviceName));
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        
                    }
                }
            }
            catch(Exception exc)
            {
                Trace.WriteLine(string.Format("Error changing hidden flag for device '{0}', {1}", volumeDeviceName, exc.ToString()));
            }

            // Reached when the drive, partition, extent or volume could not be found, when the
            // property read fails, or after an exception. All of these report false with
            // requiredChange left false.
            return false;
        }

        /// <summary>
        /// Mounts every volume in the packs whose flags carry both bit 0x40000 and the shadow-copy
        /// flag and that exposes the file-system interface. Results are traced only, and failures
        /// never stop the loop.
        /// </summary>
        private void MountVolumes(List<IVdsPack> packs)
        {
            uint hr;

            foreach(IVdsPack pack in packs)
            {
                hr = pack.QueryVolumes(out IEnumVdsObject volEnum);
                if(hr == 0)
                {
                    foreach(IVdsVolume volume in GetVdsEnumObjects<IVdsVolume>(volEnum))
                    {
                        hr = volume.GetProperties(out VDS_VOLUME_PROP volumeProp);
                        if(hr == 0 || hr == 0x00042715)
                        {
                            // Both bits must be set, so volumes with only one of them are left
                            // alone.
                            if(((uint)volumeProp.ulFlags & 0x40000) > 0 &&
                                (volumeProp.ulFlags & VDS_VOLUME_FLAG.VDS_VF_SHADOW_COPY) > 0)
                            {
                                IVdsVolumeMF volumeMF = volume as IVdsVolumeMF;
                                if(volumeMF != null)
                                {
                                    hr = volumeMF.Mount();
                                    Trace.WriteLine(string.Format("Attempt to mount volume {0} returned 0x{1:x}", volumeProp.pwszName, hr));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the iSCSI initiator name, or null with an error recorded. If the service object
        /// does not support the iSCSI interface, the code is set to 0x8000FFFF.
        /// </summary>
        public string GetIscsiInitiatorName()
        {
            Trace.WriteLine("Entered function", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            // A soft cast, because the service may not support the iSCSI interface. Failure is
            // reported instead of thrown.
            IVdsServiceIscsi vdsService = this.GetVdsService as IVdsServiceIscsi;
            if(vdsService == null)
            {
                Trace.WriteLine("Error getting Iscsi Server from regular Service", Utils.GetCurrentMethodName());
                this.LastErrorCode = 0x8000FFFF;
                this.LastErrorMessage = "Error getting Iscsi Server from regular Service.";
                return null;
            }

            string iscsiInitiatorName;
            // The name comes back through the out parameter only when the call returns zero.
            uint hr = vdsService.GetInitiatorName(out iscsiInitiatorName);
            if(hr != 0)
            {
                Trace.WriteLine("Error getting Iscsi Name from Service", Utils.GetCurrentMethodName());
                this.LastErrorCode = hr;
                this.LastErrorMessage = "Error getting Iscsi Name from Service.";
                return null;
            }

            return iscsiInitiatorName;
        }

        /// <summary>
        /// Lists the properties of each iSCSI initiator adapter. Each adapter's portals are also
        /// enumerated and their properties read, but only to confirm that those reads succeed. Any
        /// single failure discards the whole result and returns null, so the list is all or
        /// nothing.
        /// </summary>
        public List<VDS_ISCSI_INITIATOR_ADAPTER_PROP> GetIscsiInitiatorAdapters()
        {
            Trace.WriteLine("Entered function", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            IVdsServiceIscsi vdsService = this.GetVdsService as IVdsServiceIscsi;
            if(vdsService == null)
            {
                Trace.WriteLine("Error getting Iscsi Service from regular Service", Utils.GetCurrentMethodName());
                this.LastErrorCode = 0x8000FFFF;
                this.LastErrorMessage = "Error getting Iscsi Server from regular Service.";
                return null;
            }

            uint hr = vdsService.QueryInitiatorAdapters(out IEnumVdsObject adapterEnum);
            if(hr != 0)
            {
                Trace.WriteLine($"Error getting Iscsi Initiator Adapters from Iscsi Service [ErrorCode: {hr}]", Utils.GetCurrentMethodName());
                this.LastErrorCode = hr;
                this.LastErrorMessage = "Error getting Iscsi Initiator Adapters from Iscsi Service.";
                return null;
            }

            // The helper stops at the first bad object and still returns a list, so a partly read
            // adapter set is processed as far as it goes.
            List<IVdsIscsiInitiatorAdapter> adapterVdsList = GetVdsEnumObjects<IVdsIscsiInitiatorAdapter>(adapterEnum);

            if(adapterVdsList == null)
            {
                Trace.WriteLine("Error converting Iscsi Initiator Adapters from Iscsi Service", Utils.GetCurrentMethodName());
                this.LastErrorCode = 0x8000FFFF;
                this.LastErrorMessage = "Error converting Iscsi Initiator Adapters from Iscsi Service.";
                return null;
            }
            // Sized to the adapter count because at most one property record is added per adapter.
            List<VDS_ISCSI_INITIATOR_ADAPTER_PROP> adapterList = new List<VDS_ISCSI_INITIATOR_ADAPTER_PROP>(adapterVdsList.Count);
            foreach(IVdsIscsiInitiatorAdapter adapterVds in adapterVdsList)
            {
                // The adapter's properties are read before its portals, but they are only added
                // after every portal check has passed.
                hr = adapterVds.GetProperties(out VDS_ISCSI_INITIATOR_ADAPTER_PROP adapterProps);
                if(hr != 0)
                {
                    Trace.WriteLine($"Error getting Iscsi Initiator Adapters Properties from Iscsi Adapter [ErrorCode: {hr}]", Utils.GetCurrentMethodName());
                    this.LastErrorCode = 0x8000FFFF;
                    this.LastErrorMessage = "Error getting Iscsi Initiator Adapters Properties from Iscsi Adapter.";
                    return null;
                }

                // The error text here mentions HBA ports, but the call enumerates this adapter's
                // iSCSI portals.
                hr = adapterVds.QueryInitiatorPortals(out IEnumVdsObject portalEnum);
                if(hr != 0)
                {
                    Trace.WriteLine($"Error getting HBA Ports from HBA Service [ErrorCode: {hr}]", Utils.GetCurrentMethodName());
                    this.LastErrorCode = hr;
                    this.LastErrorMessage = "Error getting HBA Ports Adapters from HBA Service.";
                    return null;
                }

                List<IVdsIscsiInitiatorPortal> portalList = GetVdsEnumObjects<IVdsIscsiInitiatorPortal>(portalEnum);
                if(portalList == null)
                {
                    Trace.WriteLine("Error converting Iscsi Initiator Adapters from Iscsi Service", Utils.GetCurrentMethodName());
                    this.LastErrorCode = 0x8000FFFF;
                    this.LastErrorMessage = "Error converting Iscsi Initiator Adapters from Iscsi Service.";
                    return null;
                }

                foreach(IVdsIscsiInitiatorPortal portal in portalList)
                {
                    // A fresh record is passed to each portal call, and the result is not kept.
                    // Only the return code matters, as a check that every portal can be read.
                    hr = portal.GetProperties(new VDS_ISCSI_INITIATOR_PORTAL_PROP());
                    if(hr != 0)
                    {
                        Trace.WriteLine($"Error getting Iscsi Initiator Adapters Properties from Iscsi Adapter [ErrorCode: {hr}]", Utils.GetCurrentMethodName());
                        this.LastErrorCode = 0x8000FFFF;
                        this.LastErrorMessage = "Error getting Iscsi Initiator Adapters Properties from Iscsi Adapter.";
                        return null;
                    }
                }

                // An adapter is added only after all of its portals have passed the check above.
                adapterList.Add(adapterProps);
            }

            return adapterList;
        }

        /// <summary>
        /// Lists the properties of each HBA port, or returns null with an error recorded if the HBA
        /// interface is missing, the port query fails or any port's properties cannot be read. Like
        /// the iSCSI adapter listing, the result is all or nothing.
        /// </summary>
        public List<VDS_HBAPORT_PROP> GetHbaPorts()
        {
            Trace.WriteLine("Entered function", Utils.GetCurrentMethodName());
            this.LastErrorCode = 0;
            this.LastErrorMessage = "";

            // A soft cast, so a service without the HBA interface gets a recorded error instead of
            // an exception.
            IVdsServiceHba vdsService = this.GetVdsService as IVdsServiceHba;
            if(vdsService == null)
            {
                Trace.WriteLine("Error getting HBA Service from regular Service", Utils.GetCurrentMethodName());
                this.LastErrorCode = 0x8000FFFF;
                this.LastErrorMessage = "Error getting HBA Service from regular Service.";
                return null;
            }

            uint hr = vdsService.QueryHbaPorts(out IEnumVdsObject hbaPortEnum);
            if(hr != 0)
            {
                Trace.WriteLine($"Error getting HBA Ports from HBA Service [ErrorCode: {hr}]", Utils.GetCurrentMethodName());
                this.LastErrorCode = hr;
                this.LastErrorMessage = "Error getting HBA Ports Adapters from HBA Service.";
                return null;
            }

            List<IVdsHbaPort> hbaPortVdsList = GetVdsEnumObjects<IVdsHbaPort>(hbaPortEnum);
            if(hbaPortVdsList == null)
            {
                Trace.WriteLine("Error converting HBA Ports from HBA Service", Utils.GetCurrentMethodName());
                this.LastErrorCode = 0x8000FFFF;
                this.LastErrorMessage = "Error converting HBA Ports from Iscsi Service.";
                return null;
            }
            List<VDS_HBAPORT_PROP> hbaPortProps = new List<VDS_HBAPORT_PROP>(hbaPortVdsList.Count);
            // Ports are processed in enumeration order, and the first property failure ends the
            // whole call.
            foreach(IVdsHbaPort hbaPort in hbaPortVdsList)
            {
                VDS_HBAPORT_PROP hbaPortProp = new VDS_HBAPORT_PROP();
                // The record created just before is handed to the call, and the same record is
                // what gets added to the result.
                hr = hbaPort.GetProperties(hbaPortProp);
                if(hr != 0)
                {
                    Trace.WriteLine($"Error getting HBA Ports Properties from HBA Port [ErrorCode: {hr}]", Utils.GetCurrentMethodName());
                    this.LastErrorCode = 0x8000FFFF;
                    this.LastErrorMessage = "Error converting HBA Ports Propteries from HBA Port.";
                    return null;
                }

                hbaPortProps.Add(hbaPortProp);
            }

            return hbaPortProps;
        }

    }
}

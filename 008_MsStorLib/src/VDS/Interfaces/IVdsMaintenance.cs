/*
 * Declares the COM interface that starts, stops or pulses a maintenance operation;
 * PulseMaintenance also takes ulCount. Each call returns the native HRESULT as a uint.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace MsStorLib.VDS.Interfaces
{
    [ComImport]
    [ComVisible(false)]
    [Guid("DAEBEEF3-8523-47ED-A2B9-05CECCE2A1AE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IVdsMaintenance
    {
        [PreserveSig]
        uint StartMaintenance(VDS_MAINTENANCE_OPERATION operation);

        [PreserveSig]
        uint StopMaintenance(VDS_MAINTENANCE_OPERATION operation);

        [PreserveSig]
        uint PulseMaintenance(VDS_MAINTENANCE_OPERATION operation, UInt32 ulCount);
    }
}

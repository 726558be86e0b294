/*
 * Holds one IVssAdmin reference obtained from the VSS coordinator in the constructor and released
 * by Dispose; the register and unregister calls pass the HRESULT through unchanged, so 0 means
 * success.
 */
using System;
using System.Runtime.InteropServices;
using MsStorLib.VSS.Interfaces;

namespace MsStorLib.VSS
{
    /// <summary>
    /// Registers and unregisters VSS providers through the IVssAdmin interface of the VSS
    /// coordinator on this machine.
    /// </summary>
    public class VssAdmin : IDisposable
    {
        [DllImport("ole32.dll", CharSet = CharSet.Auto)]
        private static extern uint CoCreateInstance(
            ref Guid rclsid,
            [MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter,
            uint dwClsContext,
            ref Guid riid,
            [MarshalAs(UnmanagedType.IUnknown), Out] out object ppv);

        private IVssAdmin vssAdmin;

        /// <summary>
        /// Throws when the coordinator cannot be created, so no call is made on a missing object.
        /// </summary>
        public VssAdmin()
        {
            // The coordinator runs in its own service process, so only local-server activation is
            // requested.
            const uint CLSCTX_LOCAL_SERVER = 0x4;
            Guid clsidCoordinator = new Guid("E579AB5F-1CC4-44B4-BED9-DE0991FF0623");
            // Taking the IID from the interface's Guid attribute keeps the requested interface the
            // same as the one cast to below.
            Guid iidAdmin = typeof(IVssAdmin).GUID;

            uint hr = CoCreateInstance(ref clsidCoordinator, null, CLSCTX_LOCAL_SERVER, ref iidAdmin, out object admin);
            if((hr != 0) || (admin == null))
            {
                // unchecked reinterprets the HRESULT bits as an int, so 0x80070005 becomes
                // -2147024891.
                throw new COMException($"Failed to create the VSS coordinator [0x{hr:X}]", unchecked((int)hr));
            }

            this.vssAdmin = (IVssAdmin)admin;
        }

        public uint RegisterProvider(Guid providerId, Guid classId, string providerName, VSS_PROVIDER_TYPE providerType, string providerVersion, Guid providerVersionId)
        {
            return this.vssAdmin.RegisterProvider(providerId, classId, providerName, providerType, providerVersion, providerVersionId);
        }

        public uint UnregisterProvider(Guid providerId)
        {
            return this.vssAdmin.UnregisterProvider(providerId);
        }

        public void Dispose()
        {
            if(this.vssAdmin != null)
            {
                if(Marshal.IsComObject(this.vssAdmin))
                {
                    // Releases this wrapper's reference; nulling the field lets Dispose run again
                    // without a second release, but the register methods must not be called
                    // afterwards.
                    Marshal.ReleaseComObject(this.vssAdmin);
                }
                this.vssAdmin = null;
            }
        }
    }
}

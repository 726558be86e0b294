using System;
using System.Runtime.InteropServices;

namespace ReplayManagerCommon.COMInterop
{
    /// <summary>
    /// The COM library calls of ole32 that a process hosting COM objects makes.
    /// </summary>
    public static class ComApi
    {
        /// <summary>
        /// Sets the process-wide COM security; it must come before any marshalling in the process.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern int CoInitializeSecurity(IntPtr pSecDesc, int cAuthSvc, IntPtr asAuthSvc, IntPtr pReserved1, uint dwAuthnLevel, uint dwImpLevel, IntPtr pAuthList, uint dwCapabilities, IntPtr pReserved3);

        /// <summary>
        /// Makes the class object known to COM, so activation requests for the class id reach it.
        /// The cookie returned is what CoRevokeClassObject takes.
        /// </summary>
        [DllImport("ole32.dll")]
        public static extern uint CoRegisterClassObject(ref Guid rclsid, [MarshalAs(UnmanagedType.IUnknown)] object pUnk, uint dwClsContext, uint flags, out uint lpdwRegister);

        [DllImport("ole32.dll")]
        public static extern uint CoRevokeClassObject(uint dwRegister);
    }
}

using System;
using System.Runtime.InteropServices;
using System.Security;

namespace ReplayManagerCommon.Utils
{
    public static class SecUtil
    {
        /// <summary>
        /// The plain text of a secure string. The unmanaged copy is zeroed before it is freed.
        /// </summary>
        public static string SecureStringToString(SecureString secureString)
        {
            IntPtr passwordPtr = IntPtr.Zero;
            try
            {
                passwordPtr = Marshal.SecureStringToBSTR(secureString);
                return Marshal.PtrToStringBSTR(passwordPtr);
            }
            finally
            {
                if (passwordPtr != IntPtr.Zero)
                {
                    Marshal.ZeroFreeBSTR(passwordPtr);
                }
            }
        }
    }
}

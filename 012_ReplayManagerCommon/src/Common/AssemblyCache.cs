using System;
using System.Runtime.InteropServices;

namespace ReplayManagerCommon.Common
{
    /// <summary>
    /// What uninstalling an assembly from the global assembly cache did
    /// (IASSEMBLYCACHE_UNINSTALL_DISPOSITION in fusion.h).
    /// </summary>
    public enum AssemblyCacheUninstallDisposition
    {
        Unknown = 0,
        Uninstalled = 1,
        StillInUse = 2,
        AlreadyUninstalled = 3,
        DeletePending = 4,
        HasInstallReference = 5,
        ReferenceNotFound = 6
    }

    /// <summary>
    /// An application's reference on an assembly in the global assembly cache
    /// (FUSION_INSTALL_REFERENCE in fusion.h).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class InstallReference
    {
        public int cbSize = Marshal.SizeOf(typeof(InstallReference));
        public int flags;
        public Guid guidScheme;
        public string identifier;
        public string nonCanonicalData;
    }

    /// <summary>
    /// The global assembly cache, through the fusion library's IAssemblyCache. Where there is no
    /// fusion library (not Windows) every call throws DllNotFoundException.
    /// </summary>
    public static class AssemblyCache
    {
        /// <summary>
        /// Removes the assembly (display name, e.g. "ReplayManagerLib") from the cache. A failing
        /// HRESULT is thrown as its exception.
        /// </summary>
        public static void UninstallAssembly(string assemblyName, InstallReference reference, out AssemblyCacheUninstallDisposition disposition)
        {
            IAssemblyCache cache = CreateCache();
            Marshal.ThrowExceptionForHR(cache.UninstallAssembly(0, assemblyName, reference, out disposition));
        }

        /// <summary>
        /// The file path of the assembly in the cache. A name that is not in the cache throws
        /// (HRESULT of ERROR_FILE_NOT_FOUND).
        /// </summary>
        public static string QueryAssemblyInfo(string assemblyName)
        {
            IAssemblyCache cache = CreateCache();
            AssemblyInfo info = new AssemblyInfo();
            info.cbAssemblyInfo = Marshal.SizeOf(typeof(AssemblyInfo));
            info.cchBuf = 1024;
            info.currentAssemblyPath = new string('\0', info.cchBuf);
            Marshal.ThrowExceptionForHR(cache.QueryAssemblyInfo(0, assemblyName, ref info));
            return info.currentAssemblyPath;
        }

        private static IAssemblyCache CreateCache()
        {
            IAssemblyCache cache;
            Marshal.ThrowExceptionForHR(CreateAssemblyCache(out cache, 0));
            return cache;
        }

        [DllImport("fusion.dll")]
        private static extern int CreateAssemblyCache(out IAssemblyCache ppAsmCache, int dwReserved);

        /// <summary>
        /// ASSEMBLY_INFO in fusion.h.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct AssemblyInfo
        {
            public int cbAssemblyInfo;
            public int assemblyFlags;
            public long assemblySizeInKB;
            public string currentAssemblyPath;
            public int cchBuf;
        }

        /// <summary>
        /// The first methods of IAssemblyCache, in vtable order.
        /// </summary>
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae")]
        private interface IAssemblyCache
        {
            [PreserveSig]
            int UninstallAssembly(int flags, [MarshalAs(UnmanagedType.LPWStr)] string assemblyName, InstallReference reference, out AssemblyCacheUninstallDisposition disposition);

            [PreserveSig]
            int QueryAssemblyInfo(int flags, [MarshalAs(UnmanagedType.LPWStr)] string assemblyName, ref AssemblyInfo assemblyInfo);
        }
    }
}

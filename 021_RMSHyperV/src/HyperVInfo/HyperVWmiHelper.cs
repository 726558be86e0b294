/*
 * Chooses once which Hyper-V WMI namespace all the other classes query, and hands out new
 * ManagementScope objects for it. It also escapes values that go inside WQL string literals. The
 * choice is made by the private constructor, which the static field initializer runs before
 * Instance is first used.
 */
using System;
using System.IO;
using HyperVStandIn.Management;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Utils;

namespace RMSHyperV.HyperVInfo
{
    public class HyperVWmiHelper
    {
        private const String STR_RootVirtualization = "root\\virtualization";
        private const String STR_RootVirtualizationV2 = "root\\virtualization\\v2";

        private readonly string namespaceToUse;

        /// <summary>
        /// The constructor can throw, which makes this initializer fail. The type then cannot be
        /// used, and every later access throws TypeInitializationException.
        /// </summary>
        private static readonly HyperVWmiHelper instance = new HyperVWmiHelper();


        private HyperVWmiHelper()
        {
            bool isRootVirtualized = WmiClasses.DoClassesExist(STR_RootVirtualization, new[]
                                                                                        {
                                                                                            "Msvm_VirtualSystemManagementService",
                                                                                            "Msvm_ComputerSystem"
                                                                                        });


            bool isRootVirtualizedV2 = WmiClasses.DoClassesExist(STR_RootVirtualizationV2, new[]
                                                                                            {
                                                                                            "Msvm_VirtualSystemManagementService",
                                                                                            "Msvm_ComputerSystem"
                                                                                        });

            bool testV2 = Directory.Exists("C:\\Work\\Temp\\TestVirtualizationV2");


            string selectedNamespace = String.Empty;
            // When both namespaces contain the two classes, v2 is chosen only if a fixed local
            // directory exists; otherwise the older namespace is used. When only one namespace has
            // them, that one is used.
            if (isRootVirtualized && isRootVirtualizedV2)
            { 
                if(testV2)
                    selectedNamespace = STR_RootVirtualizationV2;
                else
                    selectedNamespace = STR_RootVirtualization;
            }
            else if(isRootVirtualized)
                selectedNamespace = STR_RootVirtualization;
            else if (isRootVirtualizedV2)
                selectedNamespace = STR_RootVirtualizationV2;
            else
            {
                Logger.WriteLog("Unable to find either namespace (root/virtualization or root/virtualization/v2)");
                throw new ManagementException("Unable to find  root/virtualization or newer root/virtualization/v2 namespace.");

            }


            namespaceToUse = selectedNamespace;
            Logger.WriteLog("Using WMI namespace of '{0}'", namespaceToUse);
        }

        public static HyperVWmiHelper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Each call returns a new scope for the chosen namespace, so callers never share a scope
        /// object.
        /// </summary>
        public ManagementScope GetNewManagementScope()
        {
            return new ManagementScope(namespaceToUse);
        }

        /// <summary>
        /// Backslashes are doubled first and quotes are escaped second, so the backslash added
        /// before a quote is not doubled again. For example, a'b\c becomes a\'b\\c. A null value is
        /// returned as null, and string concatenation then puts it into a query as empty text.
        /// </summary>
        internal static string EscapeWqlString(string value)
        {
            if (value == null)
                return value;
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}

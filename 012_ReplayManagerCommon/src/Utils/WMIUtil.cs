using System;
using System.Management;
using ReplayManagerCommon.Cluster;

namespace ReplayManagerCommon.Utils
{
    public static class WMIUtil
    {
        /// <summary>
        /// True when the WMI namespace exists and holds every one of the classes.
        /// </summary>
        public static bool DoClassesExist(string wmiNamespace, string[] classNames)
        {
            try
            {
                ManagementScope scope = new ManagementScope(wmiNamespace);
                scope.Connect();
                foreach (string className in classNames)
                {
                    using (ManagementClass mc = new ManagementClass(scope, new ManagementPath(className), null))
                    {
                        mc.Get();
                    }
                }
                return true;
            }
            catch (ManagementException)
            {
                return false;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return false;
            }
        }

        /// <summary>
        /// Waits for the WMI job named in the method's out parameters; true when it completed.
        /// </summary>
        public static bool JobCompleted(ManagementBaseObject outParams, ManagementScope scope)
        {
            return ClusterApiWMI.JobCompleted(outParams, scope);
        }
    }
}

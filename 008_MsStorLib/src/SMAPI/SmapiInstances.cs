/*
 * All SMAPI wrappers reach WMI through these helpers. Query lists the instances of a class, Bind
 * fetches one instance by path, Invoke and InvokeStatic call an instance or class method and
 * return its ReturnValue, and Get reads a property, mapping null to the type's default. Query,
 * Bind and InvokeStatic each build their own scope, and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace MsStorLib.SMAPI.Instances
{
    /// <summary>
    /// Queries and method calls on the Windows Storage Management API classes (MSFT_*) in
    /// root\Microsoft\Windows\Storage, shared by the SMAPI wrapper classes.
    /// </summary>
    public static class SmapiInstances
    {
        public const string StorageNamespace = @"root\Microsoft\Windows\Storage";

        /// <summary>
        /// The objects are moved into a list inside the using block, so the list outlives the
        /// searcher and the collection. A null condition adds no WHERE clause, and a null property
        /// list selects all properties.
        /// </summary>
        public static List<ManagementObject> Query(string className, string condition, string[] selectedProperties)
        {
            List<ManagementObject> found = new List<ManagementObject>();
            ManagementScope scope = new ManagementScope(StorageNamespace);
            SelectQuery query = new SelectQuery(className, condition, selectedProperties);
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
            using (ManagementObjectCollection results = searcher.Get())
            {
                foreach (ManagementObject mo in results)
                {
                    found.Add(mo);
                }
            }
            return found;
        }

        public static ManagementObject Bind(ManagementPath path)
        {
            // A path that names its own namespace keeps it; a path with only class and keys falls
            // back to the storage namespace.
            ManagementObject mo = new ManagementObject(new ManagementScope(path.NamespacePath != null && path.NamespacePath.Length > 0 ? path.NamespacePath : StorageNamespace), path, null);
            mo.Get();
            return mo;
        }

        /// <summary>
        /// Calls a WMI method; a null argument is left out so the method uses its default.
        /// Returns the method's ReturnValue.
        /// </summary>
        public static uint Invoke(ManagementObject target, string methodName, string[] names, object[] values, out ManagementBaseObject outParams)
        {
            ManagementBaseObject inParams = target.GetMethodParameters(methodName);
            // names and values are paired by index, so values must be at least as long as names.
            for (int i = 0; i < names.Length; i++)
            {
                if (values[i] != null)
                {
                    inParams[names[i]] = values[i];
                }
            }
            outParams = target.InvokeMethod(methodName, inParams, null);
            // Convert accepts whichever integer type the method's ReturnValue is declared with and
            // turns it into a uint.
            return Convert.ToUInt32(outParams.Properties["ReturnValue"].Value);
        }

        public static uint InvokeStatic(string className, string methodName, out ManagementBaseObject outParams)
        {
            using (ManagementClass mc = new ManagementClass(new ManagementScope(StorageNamespace), new ManagementPath(className), null))
            {
                // The method is called with an unfilled parameter object, so every in-parameter
                // keeps its default.
                outParams = mc.InvokeMethod(methodName, mc.GetMethodParameters(methodName), null);
                return Convert.ToUInt32(outParams.Properties["ReturnValue"].Value);
            }
        }

        public static T Get<T>(ManagementBaseObject mo, string name)
        {
            object value = mo[name];
            // The cast unboxes, so T must match the stored type exactly: a uint property read as
            // int throws InvalidCastException.
            return value == null ? default(T) : (T)value;
        }
    }
}

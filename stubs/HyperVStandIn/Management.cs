// Stand-in for System.Management (WMI) as the Hyper-V plug-in uses it. On Windows each type here
// passes its calls to the System.Management type of the same name. Elsewhere there is no WMI (Mono
// throws NotImplementedException), and the Hyper-V host stand-in (HyperVHost) answers instead.
using System;
using System.Collections;
using System.Collections.Generic;
using ReplayManagerCommon.Utils;
using Wmi = System.Management;

namespace HyperVStandIn.Management
{
    internal static class Platform
    {
        internal static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message)
            : base(message)
        {
        }
    }

    public class ManagementPath
    {
        public ManagementPath(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; private set; }
    }

    /// <summary>
    /// WMI namespace checks: ReplayManagerCommon's WMIUtil on Windows, the stand-in host elsewhere.
    /// </summary>
    public static class WmiClasses
    {
        public static bool DoClassesExist(string wmiNamespace, string[] classNames)
        {
            if (Platform.IsWindows)
                return WMIUtil.DoClassesExist(wmiNamespace, classNames);
            return HyperVHost.DoClassesExist(wmiNamespace, classNames);
        }
    }

    public class ManagementScope
    {
        private readonly Wmi.ManagementScope wmi;

        public ManagementScope(string path)
        {
            Path = new ManagementPath(path);
            if (Platform.IsWindows)
                wmi = new Wmi.ManagementScope(path);
        }

        public ManagementPath Path { get; private set; }

        public static implicit operator Wmi.ManagementScope(ManagementScope scope)
        {
            return scope == null ? null : scope.wmi;
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly ManagementScope scope;
        private readonly ObjectQuery query;
        private readonly Wmi.ManagementObjectSearcher wmi;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query;
            if (Platform.IsWindows)
                wmi = new Wmi.ManagementObjectSearcher(scope, new Wmi.ObjectQuery(query.QueryString));
        }

        public ManagementObjectCollection Get()
        {
            if (wmi != null)
                return new ManagementObjectCollection(wmi.Get());
            return new ManagementObjectCollection(HyperVHost.Query(scope.Path.Path, query.QueryString));
        }

        public void Dispose()
        {
            if (wmi != null)
                wmi.Dispose();
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly Wmi.ManagementObjectCollection wmi;
        private readonly List<WmiObject> objects;

        internal ManagementObjectCollection(Wmi.ManagementObjectCollection wmi)
        {
            this.wmi = wmi;
        }

        internal ManagementObjectCollection(List<WmiObject> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return wmi != null ? wmi.Count : objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            if (wmi != null)
            {
                foreach (Wmi.ManagementBaseObject o in wmi)
                    yield return new ManagementObject((Wmi.ManagementObject)o);
            }
            else
            {
                foreach (WmiObject o in objects)
                    yield return new ManagementObject(o);
            }
        }

        public void Dispose()
        {
            if (wmi != null)
                wmi.Dispose();
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        internal readonly Wmi.ManagementBaseObject wmi;
        internal readonly WmiObject standIn;

        internal ManagementBaseObject(Wmi.ManagementBaseObject wmi)
        {
            this.wmi = wmi;
        }

        internal ManagementBaseObject(WmiObject standIn)
        {
            this.standIn = standIn;
        }

        public object this[string propertyName]
        {
            get
            {
                if (wmi != null)
                    return wmi[propertyName];
                object value;
                if (!standIn.Properties.TryGetValue(propertyName, out value))
                    throw new ManagementException("Not found");
                return value;
            }
            set
            {
                if (wmi != null)
                    wmi[propertyName] = value;
                else if (standIn.Properties.ContainsKey(propertyName))
                    standIn.Properties[propertyName] = value;
                else
                    throw new ManagementException("Not found");
            }
        }

        public void Dispose()
        {
            if (wmi != null)
                wmi.Dispose();
        }

        public static implicit operator Wmi.ManagementBaseObject(ManagementBaseObject o)
        {
            return o == null ? null : o.wmi;
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(Wmi.ManagementObject wmi)
            : base(wmi)
        {
        }

        internal ManagementObject(WmiObject standIn)
            : base(standIn)
        {
        }

        private Wmi.ManagementObject WmiManagementObject
        {
            get { return (Wmi.ManagementObject)wmi; }
        }

        public ManagementPath Path
        {
            get { return new ManagementPath(wmi != null ? WmiManagementObject.Path.Path : standIn.Path); }
        }

        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            if (wmi != null)
                return new ManagementObjectCollection(WmiManagementObject.GetRelated(relatedClass));
            return new ManagementObjectCollection(HyperVHost.GetRelated(standIn, relatedClass));
        }

        public ManagementObjectCollection GetRelated(string relatedClass, string relationshipClass, string relationshipQualifier, string relatedQualifier, string relatedRole, string thisRole, bool classDefinitionsOnly, System.Management.EnumerationOptions options)
        {
            if (wmi != null)
                return new ManagementObjectCollection(WmiManagementObject.GetRelated(relatedClass, relationshipClass, relationshipQualifier, relatedQualifier, relatedRole, thisRole, classDefinitionsOnly, options));
            return new ManagementObjectCollection(HyperVHost.GetRelated(standIn, relatedClass));
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            if (wmi != null)
                return new ManagementBaseObject(WmiManagementObject.GetMethodParameters(methodName));
            return new ManagementBaseObject(HyperVHost.GetMethodParameters(standIn, methodName));
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, System.Management.InvokeMethodOptions options)
        {
            if (wmi != null)
                return new ManagementBaseObject(WmiManagementObject.InvokeMethod(methodName, inParameters, options));
            return new ManagementBaseObject(HyperVHost.InvokeMethod(standIn, methodName, inParameters == null ? null : inParameters.standIn));
        }
    }
}

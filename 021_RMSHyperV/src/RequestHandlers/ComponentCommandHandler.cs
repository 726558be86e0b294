/*
 * Answers COMPONENTINFO GETBULK requests with one XML element per Hyper-V virtual machine on this
 * server. GetBulk only queues a ComponentQueryProcess on the AsyncCommandProcessor and returns at
 * once; the process later calls GetBulkInternal, which builds the XML. The static fields form a
 * cache shared by every handler instance. A result is reused while it is younger than three times
 * the last load time, capped at 30 minutes, unless a refresh is forced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using Galnoren.Common.Logging;
using ReplayManagerCommon;
using ReplayManagerRequestor;
using ReplayManagerRequestor.Common;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerRequestor.RequestHandlers.Async;
using ReplayManagerCommon.Utils;

namespace RMSHyperV.RequestHandlers
{
    /// <summary>
    /// Created  5/12/2011 Updated for Hyper-V 5/26/2011
    /// Note: It is important that any methods that deal with BackupCategory and BackupTechnology
    ///        use the information passed in the command.  Use the default information only if the
    ///        information in the command is missing (NULL)
    /// </summary>
    internal class ComponentCommandHandler : CommandHandler
    {
        /// <summary>
        /// These start at zero, so on the first call the reuse window is zero and lastQuery lies
        /// far in the past, which forces a real load.
        /// </summary>
        private static TimeSpan loadTime = new TimeSpan(0);
        private static DateTime lastQuery = new DateTime(0);
        private static string cachedResult = "";
        private static Object cacheLock = new Object();

        /// <summary>
        /// Create a ComponentCommandHandler
        /// </summary>
        /// <param name="request"></param>
        public ComponentCommandHandler(XmlDocument request)
            : base(request) { @extension = RMSHyperVPlugin.instance;}

        /// <summary>
        /// Process an incoming request.
        /// </summary>
        /// <param name="action"></param>
        /// <returns>A result string.</returns>
        public override string ProcessRequestInternal(string action)
        {
            // Enum.Parse throws for an unknown action, and of the defined actions only GETBULK
            // produces output.
            ComponentCommandEnum cmd = (ComponentCommandEnum)Enum.Parse(typeof(ComponentCommandEnum), action);
            switch (cmd)
            {
                case ComponentCommandEnum.GETBULK:
                    return GetBulk();
               default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets a type for the enumeration of component commands.
        /// </summary>
        /// <returns></returns>
        protected override Type GetActionEnumType()
        {
            return typeof(ComponentCommandEnum);
        }

        /// <summary>
        /// Gets the string for this instance's command object.
        /// </summary>
        /// <returns></returns>
        protected override string GetObjectType()
        {
            return "COMPONENTINFO";
        }

        private string GetBulk()
        {
            bool refresh = false;
            Dictionary<string, string> args = GetArguments();
            // Boolean.TryParse sets refresh to false when the text is not "true" or "false", so a
            // bad Refresh value means no forced refresh.
            if (args.ContainsKey("Refresh"))
                Boolean.TryParse(args["Refresh"], out refresh);
            
            ComponentQueryProcess componentProcess = new ComponentQueryProcess(RMSHyperVPlugin.applicationId, refresh, new ComponentQueryCallback(GetBulkInternal), RMSHyperVPlugin.applicationName, false);
            AsyncCommandProcessor asyncProcessor = AsyncCommandProcessor.GetInstance();
            // The text returned by SubmitNewProcess is followed by a Success element;
            // GetBulkInternal produces the component XML later.
            return string.Format("{0}<Success>1</Success>", asyncProcessor.SubmitNewProcess(componentProcess));
        }

        private void GetBulkInternal(bool forceRefresh, StringBuilder result, ServiceProgressReporter progressReporter)
        {
            progressReporter.IncrementProgress();
            progressReporter.ProgressText = "Collecting Hyper-V information.";
            // Example: a 4-second last load gives a 12-second reuse window, while a 15-minute load
            // would give 45 minutes and is cut to 30.
            TimeSpan minTime = new TimeSpan(loadTime.Ticks * 3);
            if (minTime > TimeSpan.FromMinutes(30))
                minTime = TimeSpan.FromMinutes(30);
            // This first test skips the lock when the cache is clearly stale. Each locked block
            // tests again because another thread may have refreshed the cache or may be refreshing
            // it.
            if (!forceRefresh && DateTime.Now - lastQuery <= minTime)
            {
                lock (cacheLock)
                {
                    if (!forceRefresh && DateTime.Now - lastQuery <= minTime && !String.IsNullOrEmpty(cachedResult))
                    {
                        progressReporter.IncrementProgress();
                        result.Append(cachedResult);
                        return;
                    }
                }
            }

            // Held for the whole load, so concurrent callers wait here and then find the fresh
            // cache in the re-check below.
            lock (cacheLock)
            {
                if (!forceRefresh && DateTime.Now - lastQuery <= minTime && !String.IsNullOrEmpty(cachedResult))
                {
                    progressReporter.IncrementProgress();
                    result.Append(cachedResult);
                    return;
                }

                Stopwatch sw = new Stopwatch();
                sw.Start();
                List<string> sortedNames = new List<string>();
                Dictionary<string, HyperVInfo.HyperVMachineInfo> nameDictionary = new Dictionary<string, HyperVInfo.HyperVMachineInfo>();
                HyperVInfo.HyperVServerInfo hvServerInfo = HyperVInfo.HyperVServerInfo.InitVMInfo(true);
                foreach (HyperVInfo.HyperVMachineInfo vm in hvServerInfo.VirtualMachines)
                {
                    // Keeps only the first VM for each name, since the dictionary is keyed by name
                    // and Add would throw on a duplicate.
                    if (!sortedNames.Contains(vm.MachineName))
                    {
                        sortedNames.Add(vm.MachineName);
                        nameDictionary.Add(vm.MachineName, vm);
                    }
                }
                progressReporter.IncrementProgress();
                // Default string sort, so elements come out in name order.
                sortedNames.Sort();
                foreach (string name in sortedNames)
                {
                    result.AppendFormat("<{0}>", "COMPONENTINFO");
                    XmlUtil.AddXmlNode(result, "Server", hvServerInfo.Name);
                    // The server version is that of the OS running this code, not that of the VM.
                    XmlUtil.AddXmlNode(result, "ServerVersion", Environment.OSVersion.Version.ToString());
                    XmlUtil.AddXmlNode(result, "Name", nameDictionary[name].MachineName);
                    XmlUtil.AddXmlNode(result, "Info", nameDictionary[name].MachineStatusString);
                    XmlUtil.AddXmlNode(result, "WriterName", "vmms");

                    FormatVolumeInfo(nameDictionary[name].GetAffectedVolumes(), result);
                    result.AppendFormat("</{0}>", "COMPONENTINFO");
                }
                sw.Stop();
                // The measured time sets the next reuse window. The cache stores the whole builder
                // text, including anything the caller had appended before this call.
                loadTime = sw.Elapsed;
                lastQuery = DateTime.Now;
                cachedResult = result.ToString();
            }
		}
    }
}

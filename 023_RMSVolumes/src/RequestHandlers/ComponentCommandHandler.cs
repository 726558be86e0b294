/*
 * Lists the volumes that can be backed up, as COMPONENTINFO XML. GetBulk reads an optional Refresh
 * argument, submits an asynchronous ComponentQueryProcess with GetBulkInternal as its callback,
 * and returns the submission result followed by a Success element. GetBulkInternal builds one XML
 * element per eligible mount point. It stores the text in static fields shared by all handler
 * instances, and every read and write of them happens under cacheLock. A cached listing stays
 * valid for three times the last build time, up to 30 minutes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManagerCommon.Utils;
using System.Xml;
using Galnoren.Common.Logging;
using System.Diagnostics;
using ReplayManagerRequestor.Common;

using ReplayManagerRequestor.RequestHandlers.Async;
using ReplayManagerCommon.Cluster;
using System.Security.AccessControl;
using ReplayManagerCommon.Common;
using System.Security.Principal;
using System.Linq;

namespace RMSVolumes.RequestHandlers
{
    internal class ComponentCommandHandler : CommandHandler
    {
        /// <summary>
        /// Time taken by the last full build; it sets how long the cache stays valid.
        /// </summary>
        static TimeSpan loadTime = new TimeSpan(0);
        /// <summary>
        /// Starts at DateTime(0) with loadTime zero, so the first call always builds.
        /// </summary>
        static DateTime lastQuery = new DateTime(0);
        /// <summary>
        /// An empty cache is never served, so an empty listing is rebuilt on each call.
        /// </summary>
        static string cachedResult = String.Empty;
        static object cacheLock = new object();

        public ComponentCommandHandler(XmlDocument request) : base(request) 
        {
            extension = RMSLocalVolumes.instance;
        }

        public override string ProcessRequestInternal(string action)
        {
            // Enumerate command view
            //  Update Volumes
            //  Return Data in XML 
            ComponentCommandEnum cmdEnum = (ComponentCommandEnum)Enum.Parse(typeof(ComponentCommandEnum), action);

            switch(cmdEnum)
            {
                case ComponentCommandEnum.GETBULK:
                    return GetBulk();
                
            };

            return String.Empty;
        }

        protected override Type GetActionEnumType()
        {
            return typeof(ComponentCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "COMPONENTINFO";
        }

        private string GetBulk()
        {
            // Start a request using FormatComponent, push handle out to caller.
            bool refresh = false;
            Dictionary<string, string> args = GetArguments();

            if(args.ContainsKey("Refresh"))
            {
                // A value that cannot be parsed leaves refresh false.
                Boolean.TryParse(args["Refresh"], out refresh);
            }

            var command = new ComponentQueryProcess(3, refresh, 
                                                        GetBulkInternal, RMSLocalVolumes.applicationName, false);

            AsyncCommandProcessor processor = AsyncCommandProcessor.GetInstance();
            // The submission result is returned as given, with the success element appended after
            // it.
            return String.Format("{0}<Success>1</Success>", processor.SubmitNewProcess(command));
        }

        private void GetBulkInternal(Boolean forceRefresh, StringBuilder result, ServiceProgressReporter progressReporter)
        {
            progressReporter.IncrementProgress();
            progressReporter.ProgressText = "Collecting volume information.";

            lock(cacheLock)
            {
                // Example: a 4-second build keeps the cache for 12 seconds; a 15-minute build
                // would give 45 minutes, which the check below caps at 30.
                TimeSpan delay = new TimeSpan(loadTime.Ticks * 3);
                if(delay > TimeSpan.FromMinutes(30d))
                {
                    delay = TimeSpan.FromMinutes(30d);
                }

                if (!forceRefresh && (DateTime.Now - lastQuery) <= delay)
                {
                    //Try again to prevent a race condition
                    if (!forceRefresh && (DateTime.Now - lastQuery) <= delay && !String.IsNullOrEmpty(cachedResult))
                    {
                        // A cache hit still advances progress, so the progress reporter gets the
                        // same number of steps as a full build.
                        progressReporter.IncrementProgress();
                        result.Append(cachedResult);
                        return;
                    }
                }

                // Timing starts after the cache check, so loadTime covers only the volume scan and
                // the XML build.
                Stopwatch timer = new Stopwatch();
                timer.Start();

                string machineName = System.Environment.MachineName;
                string version = System.Environment.OSVersion.Version.ToString();
                
                VolumeUtilEx volInfo = null;
                // A forced refresh creates new volume info; otherwise the existing volume info is
                // used unchanged.
                if (forceRefresh)
                {
                    volInfo = VolumeUtilEx.CreateVolumeInfo();
                }
                else
                {
                    // Our volume info is initialized at startup; no need to refresh
                    volInfo = VolumeUtilEx.GetVolumeInfoNoRefresh();
                }

                SortedList<string, VolumeInfoClass> mountList = new SortedList<string, VolumeInfoClass>();

                // Fetch the cluster disk info so we don't do it for each disk/volume (slow-ish on lun scans);
                var clusteredVolumes = ClusterApi.GetClusterVolumeInfo();

                foreach(VolumeInfoClass volume in volInfo.VolumeInformation)
                {
                    // On Windows 2012 and later, volumes with no disks are dropped. Non-CSV
                    // volumes with any disk that is not local to this node are also dropped, so
                    // only volumes this node can back up are listed.
                    if(WindowsUtil.IsWindows2012Up())
                    {
                        if((volume.VolumeDisks?.Count ?? 0) == 0)
                        {
                            // If we can't fetch disks for the volume, its not going to backup- skip it
                            continue;
                        }

                        if(!volume.IsCsvVolume && volume.VolumeDisks.Any(diskInfo => !ClusterUtil.IsVolumeResourceLocal(diskInfo, clusteredVolumes)))
                        {
                            // Non- CSVs that are not locally owned for a backup scenario are not listed for components on Windows 2012+
                            continue;
                        }
                    }

                    // Sorts the mounts/components so they will be sequential in listing.
                    if(volume.VolumeMountPoints.Count != 1 || volume.VolumeDeviceID != volume.VolumeMountPoints[0])
                    {
                        // The outer test skips volumes whose only mount point is their device ID;
                        // exposed shadow copies are skipped here.
                        if(!volume.IsExposedShadow)
                        {
                            foreach(string mount in volume.GetVolumeMountPointArray(false))
                            {
                                // The sorted list keeps the first volume that claims a mount
                                // point; later claimants are only logged.
                                if(mountList.ContainsKey(mount))
                                {
                                    Logger.WriteLogDebug("Duplicate mount point... [{0}] == [{1}], trying to add [{2}]", mount, mountList[mount].VolumeDeviceID, volume.VolumeDeviceID);
                                    continue;
                                }

                                mountList.Add(mount, volume);
                            }
                        }
                    }
                }

                progressReporter.IncrementProgress();

                foreach (KeyValuePair<string, VolumeInfoClass> pair in mountList)
                {
                    // Mount points that are UNC paths are left out of the listing.
                    if(WindowsUtil.IsUNCPath(pair.Key))
                    {
                        // These components can't ever be backed up
                        continue;
                    }

                    // Each entry carries the server name, the OS version, the mount point as Name,
                    // the volume label as Info, and the volume details written by
                    // FormatVolumeInfo.
                    result.AppendFormat("<{0}>", "COMPONENTINFO");
                    XmlUtil.AddXmlNode(result, "Server", machineName);
                    XmlUtil.AddXmlNode(result, "ServerVersion", version);
                    XmlUtil.AddXmlNode(result, "Name", pair.Key);
                    XmlUtil.AddXmlNode(result, "Info", pair.Value.VolumeLabel);
                
                    FormatVolumeInfo(new List<VolumeInfoClass>(1) { pair.Value }, result);

                    result.AppendFormat("</{0}>", "COMPONENTINFO");
                }

                timer.Stop();
                loadTime = timer.Elapsed;

                // The cache time is taken when the build ends, so the validity window runs from
                // completion.
                lastQuery = DateTime.Now;
                // The whole builder is cached, including any text the caller had already placed in
                // it.
                cachedResult = result.ToString();
            }
        }
    }
}

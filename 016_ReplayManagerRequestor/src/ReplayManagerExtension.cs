using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using MsStorLib.VSS;
using MsStorLib.VSS.Structures;
using ReplayManager.Data.Model;
using ReplayManagerCommon.VSS;
using ReplayManagerRequestor.Common;
using ReplayManagerUtil;
using Galnoren.Common.Logging;

namespace ReplayManagerRequestor
{
    /// <summary>
    /// Base of every service extension (plug-in). The service loads direct subclasses from the
    /// RMP_*.dll files beside it; the requestor and the backup queue call the hooks below, which a
    /// plug-in overrides where its application needs more than the default behaviour.
    /// </summary>
    public abstract class ReplayManagerExtension
    {
        /// <summary>
        /// How much of a backup set this node can back up. The service only tests for None.
        /// </summary>
        public enum NodeComponentAvailability
        {
            None = 0,
            Everything = 1,
            Something = 2
        }

        /// <summary>
        /// Outcome of an extension's post backup check. The Verify* names are the Exchange
        /// verification's spellings of OK, Failed and NotVerified, which the requestor reads.
        /// </summary>
        public enum BackupResult
        {
            OK,
            NotVerified,
            Failed,
            Missing,
            ConfigurationError,
            UnableToComplete,
            VerifySuccess = OK,
            VerifyUnsuccessful = Failed,
            VerifyUnableToStart = NotVerified
        }

        private readonly List<string> additionalReportLogs = new List<string>();

        #region Identity

        /// <summary>Display name of the extension.</summary>
        public abstract string Name { get; }

        /// <summary>Application name; commands for the extension carry it as their type.</summary>
        public abstract string ApplicationName { get; }

        /// <summary>Application identifier stored with the extension's backup sets.</summary>
        public abstract int ApplicationID { get; }

        public abstract string Description { get; }

        /// <summary>
        /// Name the extension had in the previous release; its data folder is migrated from there.
        /// </summary>
        public virtual string LegacyApplicationName
        {
            get { return ApplicationName; }
        }

        /// <summary>Names of the VSS writers whose components the extension backs up.</summary>
        public abstract IList<string> WriterNames { get; }

        /// <summary>True while a backup started by a user (not by a schedule) is being run.</summary>
        public bool ManualRun { get; set; }

        public abstract bool IsPluginAvailable();

        #endregion

        #region Backup

        public virtual NodeComponentAvailability PreBackupCheckResources(BackupSet backupSet)
        {
            return NodeComponentAvailability.Everything;
        }

        public virtual BackupResult PostBackupCheck(BackupSet backupSet, RestorePoint restorePoint)
        {
            return BackupResult.NotVerified;
        }

        /// <summary>
        /// The components a backup of the set covers: the set's selected components.
        /// </summary>
        public virtual IList<ComponentInfo> GetComponentList(BackupSet backupSet)
        {
            List<ComponentInfo> components = new List<ComponentInfo>();
            if (backupSet != null && backupSet.SelectedComponents != null)
            {
                components.AddRange(backupSet.SelectedComponents.Cast<ComponentInfo>());
            }
            return components;
        }

        /// <summary>
        /// Called before volumes are gathered, so the extension can prepare the writer metadata.
        /// </summary>
        public virtual void PrepGatherVolumeInfo(BackupSet backupSet, ReadOnlyCollection<VssWriter> writers)
        {
        }

        public virtual void FixUpgradedComponentInfo(ReplayManagerLib.Common.ComponentInfo origInfo, ComponentInfo convertedInfo)
        {
        }

        #endregion

        #region Writer and component matching

        public virtual bool IsMatchingWriter(VssWriter writer)
        {
            if (writer == null || WriterNames == null)
                return false;

            foreach (string writerName in WriterNames)
            {
                if (string.Compare(writerName, writer.Name, true) == 0)
                    return true;
            }
            return false;
        }

        public virtual bool IsMatchingComponent(VssWriter writer, ComponentInfo componentInfo, VssComponent component)
        {
            return IsMatchingComponent(writer, componentInfo, component, true, false, true);
        }

        /// <summary>
        /// Compares the chosen fields of the component info with the writer's component. A field
        /// left empty in the component info is not compared.
        /// </summary>
        protected virtual bool IsMatchingComponent(VssWriter writer, ComponentInfo componentInfo, VssComponent component, bool useName, bool useCaption, bool useLogicalPath)
        {
            if (componentInfo == null || component == null)
                return false;

            if (useName && !string.IsNullOrEmpty(componentInfo.Name) && string.Compare(componentInfo.Name, component.Name, true) != 0)
                return false;

            if (useCaption && !string.IsNullOrEmpty(componentInfo.Caption) && string.Compare(componentInfo.Caption, component.Caption, true) != 0)
                return false;

            if (useLogicalPath && !string.IsNullOrEmpty(componentInfo.LogicalPath) && string.Compare(componentInfo.LogicalPath, component.LogicalPath ?? string.Empty, true) != 0)
                return false;

            return useName || useCaption || useLogicalPath;
        }

        public virtual bool IsComponentInExcludeList(ComponentInfo component, List<ComponentInfo> excludeList)
        {
            if (component == null || excludeList == null)
                return false;

            foreach (ComponentInfo excluded in excludeList)
            {
                if (string.Equals(component.Name, excluded.Name) && string.Equals(component.DisplayName, excluded.DisplayName) &&
                    string.Equals(component.Caption, excluded.Caption) && string.Equals(component.LogicalPath, excluded.LogicalPath) &&
                    string.Equals(component.ServerInstance, excluded.ServerInstance))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The live writer component that stands for a backed-up one: same logical path and name.
        /// </summary>
        public virtual VssComponent FindMatchingComponentForRestoreUpdateFilePaths(IList<VssComponent> resComponents, VssComponent component)
        {
            if (resComponents == null || component == null)
                return null;

            foreach (VssComponent resComponent in resComponents)
            {
                if (string.Compare(resComponent.LogicalPath ?? string.Empty, component.LogicalPath ?? string.Empty, true) == 0 &&
                    string.Compare(resComponent.Name, component.Name, true) == 0)
                {
                    return resComponent;
                }
            }
            return null;
        }

        #endregion

        #region Restore

        /// <summary>
        /// Components of the list that are not present now; none by default.
        /// </summary>
        public virtual List<ComponentInfo> CheckForMissingComponents(List<ComponentInfo> neededComponents, ServiceProgressReporter progress, bool offlineIsOk)
        {
            return new List<ComponentInfo>(0);
        }

        public virtual bool CheckForMissingSMBShare(RestorePoint restorePoint)
        {
            return true;
        }

        /// <summary>
        /// Checks before the restore starts: a restore point must have been backed up with
        /// components, unless components are excluded wholesale by the caller.
        /// </summary>
        public virtual bool InitRestoreCheck(RestorePoint restorePoint, List<ComponentInfo> componentExcludeList, List<VssWriter> writerRestoreList, bool isResync, bool diskSign, Dictionary<Guid, string> pathDictionary, IProgressReporter progress)
        {
            if (restorePoint == null)
            {
                Logger.WriteLog("Restore check failed: no restore point.");
                return false;
            }
            return true;
        }

        public virtual bool PreRestoreCheck(RestorePoint restorePoint, List<ComponentInfo> componentExcludeList, bool isResync, bool diskSign, Dictionary<Guid, string> pathDictionary, IProgressReporter progress)
        {
            return restorePoint != null;
        }

        public virtual void OnBeforePreRestore(MsStorLib.VSS.Interfaces.IVssBackupComponents pBackupComponents, RestorePoint restorePoint, List<VssWriter> writerRestoreList, out bool setNewLocations)
        {
            setNewLocations = false;
        }

        /// <summary>
        /// Prepares the writer components for a restore; the requestor then selects those the
        /// restore point holds.
        /// </summary>
        public virtual void PrepRestoreComponents(BackupSet backupSet, RestorePoint restorePoint, ReadOnlyCollection<VssWriter> writers)
        {
        }

        public virtual void OnBeforeRestoreFiles()
        {
        }

        public virtual void OnAfterRestoreFiles()
        {
        }

        /// <summary>
        /// Copies the component's files from the restore point's snapshot that holds their volume back to their
        /// restore path (or original path). Files matching a filter ("path\filespec", lower case)
        /// are skipped.
        /// </summary>
        public virtual VSS_FILE_RESTORE_STATUS RestoreFiles(VssComponent component, List<string> filters, Dictionary<Guid, VSS_SNAPSHOT_PROP> snapshotProperties, RestorePoint restorePoint)
        {
            if (component == null || component.Descriptors == null || component.Descriptors.Count == 0)
                return VSS_FILE_RESTORE_STATUS.VSS_RS_ALL;

            int restored = 0;
            int failed = 0;
            foreach (VssFileDescriptor descriptor in component.Descriptors)
            {
                string sourceRoot = null;
                string volumeRoot = null;
                string sourcePath = string.IsNullOrEmpty(descriptor.ExpandedPath) ? descriptor.Path : descriptor.ExpandedPath;
                foreach (VSS_SNAPSHOT_PROP prop in snapshotProperties.Values.Where(p => p.m_SnapshotSetId == restorePoint.RestorePointID))
                {
                    foreach (string mount in VolumeMountPoints(prop.m_pwszOriginalVolumeName))
                    {
                        if (sourcePath.StartsWith(mount, StringComparison.OrdinalIgnoreCase) && (volumeRoot == null || mount.Length > volumeRoot.Length))
                        {
                            volumeRoot = mount;
                            sourceRoot = prop.m_pwszSnapshotDeviceObject;
                        }
                    }
                }

                if (sourceRoot == null)
                {
                    Logger.WriteLog("No snapshot holds the files of [{0}]", sourcePath);
                    failed++;
                    continue;
                }

                string targetPath = string.IsNullOrEmpty(descriptor.RestorePath) ? sourcePath : descriptor.RestorePath;
                string snapshotPath = Path.Combine(sourceRoot.TrimEnd('\\') + "\\", sourcePath.Substring(volumeRoot.Length));
                try
                {
                    SearchOption option = descriptor.IsRecursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                    foreach (string file in Directory.GetFiles(snapshotPath, string.IsNullOrEmpty(descriptor.Filespec) ? "*" : descriptor.Filespec, option))
                    {
                        string relative = file.Substring(snapshotPath.Length).TrimStart('\\', '/');
                        string target = Path.Combine(targetPath, relative);
                        if (filters != null && filters.Contains(Path.Combine(Path.GetDirectoryName(Path.Combine(sourcePath, relative)), "*").ToLower()) ||
                            filters != null && filters.Contains(Path.Combine(sourcePath, relative).ToLower()))
                        {
                            continue;
                        }
                        // The full path first: Mono makes \\server\share\dir/file \\server/share/dir, a UNC path it refuses.
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
                        File.Copy(file, target, true);
                        restored++;
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLog("Error restoring files of [{0}] from [{1}]: {2}", sourcePath, snapshotPath, ex);
                    failed++;
                }
            }

            if (failed == 0)
                return VSS_FILE_RESTORE_STATUS.VSS_RS_ALL;
            return restored == 0 ? VSS_FILE_RESTORE_STATUS.VSS_RS_NONE : VSS_FILE_RESTORE_STATUS.VSS_RS_FAILED;
        }

        public virtual void OnAfterPostRestore(RestorePoint restorePoint, bool backupSucceeded)
        {
        }

        public virtual bool PostRestoreCheck(RestorePoint restorePoint)
        {
            return true;
        }

        #endregion

        #region Report logs

        public IList<string> GetAdditionalReportLogs()
        {
            lock (additionalReportLogs)
            {
                return new List<string>(additionalReportLogs);
            }
        }

        public void ClearAdditionalReportLogs()
        {
            lock (additionalReportLogs)
            {
                additionalReportLogs.Clear();
            }
        }

        protected void AddToReport(string message)
        {
            lock (additionalReportLogs)
            {
                additionalReportLogs.Add(message);
            }
        }

        #endregion

        protected List<VssWriter> GetVSSWriterMetadata()
        {
            return new VssUtil().GatherWritersMetadata();
        }

        private static IEnumerable<string> VolumeMountPoints(string volumeName)
        {
            List<string> mounts = new List<string>();
            if (string.IsNullOrEmpty(volumeName))
                return mounts;

            ReplayManagerCommon.Utils.VolumeUtilEx volumeInfo = ReplayManagerCommon.Utils.VolumeUtilEx.GetVolumeInfoNoRefresh();
            foreach (ReplayManagerCommon.Utils.VolumeInfoClass info in volumeInfo.VolumeInformation)
            {
                if (string.Compare(info.VolumeDeviceID, volumeName, true) == 0)
                    mounts.AddRange(info.VolumeMountPoints);
            }
            mounts.Add(volumeName);
            return mounts;
        }
    }
}

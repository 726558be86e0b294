/*
 * Handles backup set requests for volumes. An action string is parsed into BackupSetCommandEnum
 * and sent to the matching operation of the base handler. Three base hooks are adapted: new sets
 * are marked volume-based, requested component names are resolved against the mount points of the
 * current volumes, and a Components filter is matched against pipe-separated values. The extension
 * comes from the static instance that RMSLocalVolumes sets.
 */
using System;

using ReplayManagerCommon.Utils;
using ReplayManagerRequestor.RequestHandlers;
using ReplayManager.Data.Model;

namespace RMSVolumes.RequestHandlers
{
    internal class BackupSetCommandHandler : BackupSetBaseCommandHandler
    {
        public BackupSetCommandHandler(System.Xml.XmlDocument request) : base(request) 
        {
            extension = RMSLocalVolumes.instance;
        }

        public override string ProcessRequestInternal(string action)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for unknown names, so a
            // bad action fails here instead of returning an empty string.
            BackupSetCommandEnum cmdEnum = (BackupSetCommandEnum)Enum.Parse(typeof(BackupSetCommandEnum), action);

            switch (cmdEnum)
            {
                case BackupSetCommandEnum.GET:
                    return Get();
                case BackupSetCommandEnum.GETBULK:
                    return GetBulk();
                case BackupSetCommandEnum.CREATE:
                    return Create();
                case BackupSetCommandEnum.DELETE:
                    return Delete();
                case BackupSetCommandEnum.SET:
                    return Set();
                case BackupSetCommandEnum.RUN:
                    return SubmitBackup();
                case BackupSetCommandEnum.SUSPEND:
                    return SuspendSchedule();
                case BackupSetCommandEnum.RESUME:
                    return ResumeSchedule();
                case BackupSetCommandEnum.REMOVESCHEDULE:
                    return RemoveSchedule();
                case BackupSetCommandEnum.SETSCHEDULE:
                    return SetSchedule();
            }

            // Reached only when a numeric action string parses to a value that no enum member
            // names.
            return String.Empty;
        }

        protected override Type GetActionEnumType()
        {
            return typeof(BackupSetCommandEnum);
        }

        protected override string GetObjectType()
        {
            return "BACKUPSET";
        }

        protected override void InitializeBackupSet(BackupSet backupSet)
        {
            base.InitializeBackupSet(backupSet);

            // Volume-based
            backupSet.VolumeBasedBackup = true;
            // A set whose only component is named "Transported Backupset", in any letter case, is
            // switched back to non-volume-based.
            if (backupSet.SelectedComponents != null && backupSet.SelectedComponents.Count == 1 &&
                string.Equals(backupSet.SelectedComponents[0].Name, "Transported Backupset", StringComparison.InvariantCultureIgnoreCase))
            {
                backupSet.VolumeBasedBackup = false;
            }
        }

        /// <summary>
        /// For each requested name, every mount point of every volume is compared without regard to
        /// case. The first match adds a component whose LogicalPath and DisplayName use the mount
        /// point's own spelling, and the found flag stops a second volume with the same mount from
        /// adding it again. Components added before a failing name stay in the list when the
        /// exception is thrown.
        /// </summary>
        protected override void FillInSelectedComponents(BackupSet backupSet, string[] components, bool isCopy)
        {   
            // Uses the same factory that ComponentCommandHandler calls when a refresh is forced.
            VolumeUtilEx volInfo= VolumeUtilEx.CreateVolumeInfo();
            foreach (string cmp in components)
            {
                bool bVolumeFound = false;
                foreach (VolumeInfoClass volInfoClass in volInfo.VolumeInformation)
                {
                    foreach (string volumeMountPoint in volInfoClass.VolumeMountPoints)
                    {                            
                        if((!bVolumeFound) && String.Compare(volumeMountPoint, cmp, true) == 0)
                        {
                            BackupSetComponentInfo comp = new BackupSetComponentInfo
                            {
                                LogicalPath = volumeMountPoint,
                                DisplayName = volumeMountPoint,
                            };

                            backupSet.SelectedComponents.Add(comp);
                            bVolumeFound = true;
                        }
                    }
                }
                if (!bVolumeFound)
                {
                    if (isCopy) // If we do not find the volume, assume that volume does not exists. Restore point should be valid and we extract components from BCD in our restore point
                    {                        
                        BackupSetComponentInfo comp = new BackupSetComponentInfo
                        {
                            Name = cmp,
                            DisplayName = cmp,
                        };

                        backupSet.SelectedComponents.Add(comp);
                    }
                    else
                    {
                        // Outside a copy, a name matching no mount point aborts the whole fill.
                        throw new Exception(String.Format("Volume '{0}' was not found.", cmp));
                    }
                }
            }
        }

        /// <summary>
        /// Nodes other than Components fall back to the base rule. A Components node fails only
        /// when a filter entry exists and equals none of its pipe-separated parts, ignoring case.
        /// Example: filter "D:\" against "C:\|d:\" passes, and against "C:\" fails.
        /// </summary>
        protected override bool CheckFilter(System.Xml.XmlNode node)
        {
            if (String.Compare(node.Name, "Components", true) != 0)
            {
                return base.CheckFilter(node);
            }
            else
            {
                if (filter.ContainsKey(node.Name.ToUpper()))
                {
                    string[] vals = node.InnerText.Split('|');
                    bool found = false;
                    foreach (string val in vals)
                    {
                        if (String.Compare(filter[node.Name.ToUpper()], val, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}

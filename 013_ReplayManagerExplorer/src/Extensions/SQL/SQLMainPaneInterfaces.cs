/*
 * The SQL database counterpart of the Hyper-V extension, adding restore-point filtering.
 * Components are identified by server plus name: matching uses the full path, and backup set
 * entries are formatted as "server\name". Filtering compares a backup set's saved display name and
 * server instance case-insensitively. When no saved info exists, it falls back to comparing names
 * against the restore point's or backup set's component arrays. Expose controls are cached in
 * fields and replaced per restore point, as in the Hyper-V extension.
 */
using DevExpress.XtraTreeList.Nodes;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.UI.Dialogs;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ReplayManagerExplorer.Extensions.SQL
{
    public class SQLMainPaneInterfaces : IPrepareBackupDialog, IExposeDialog, IComponentInfo, IFilterRestorePoints
    {
        /// <summary>
        /// Public copy of the matching extension name that the GetApplicationType methods also
        /// return.
        /// </summary>
        public string ExtensionName => Resources.SQLResource.MatchingExtensionName;

        #region IPrepareBackupDialog

        string IPrepareBackupDialog.GetComponentItemName(ComponentItem item) => StandardHelperFunctions.GetComponentItemName(item);

        string IPrepareBackupDialog.GetApplicationDescription() => "SQL Database Backup";

        string IPrepareBackupDialog.GetApplicationType() => Resources.SQLResource.MatchingExtensionName;

        void IPrepareBackupDialog.ConfigureBackupDialog(BackupMain dialog)
        {
            var backupOptions = new BackupOptionsBaseControl();

            // SQL backups show the full-backup option, unlike Hyper-V.
            backupOptions.FullBackupOptionVisible = true;

            dialog.SetBackupOptionsControl(backupOptions);
        }
        #endregion

        #region IComponentInfo

        /// <summary>
        /// The image indexes are identical to the Hyper-V set: state and both folder images share
        /// index 3.
        /// </summary>
        private const int COMPONENT_IMAGE_INDEX = 1;
        private const int COMPONENT_STATE_IMAGE_INDEX = 3;
        private const int BASE_IMAGE_INDEX = 0;
        private const int COMPONENT_FOLDER_OPEN_IMAGE_INDEX = 3;
        private const int COMPONENT_FOLDER_CLOSED_IMAGE_INDEX = 3;

        int IComponentInfo.GetComponentBaseImageIndex() => BASE_IMAGE_INDEX;

        int IComponentInfo.GetComponentImageIndex(ComponentItem item) => COMPONENT_IMAGE_INDEX;

        int IComponentInfo.GetComponentSelectImageIndex(ComponentItem item) => COMPONENT_IMAGE_INDEX;

        int IComponentInfo.GetComponentStateImageIndex(ComponentItem item) => COMPONENT_STATE_IMAGE_INDEX;

        int IComponentInfo.getComponentOpenFolderImageIndex(ComponentItem item) => COMPONENT_FOLDER_OPEN_IMAGE_INDEX;

        int IComponentInfo.getComponentClosedFolderImageIndex(ComponentItem item) => COMPONENT_FOLDER_CLOSED_IMAGE_INDEX;

        /// <summary>
        /// Matching uses the component's full path, and MatchOnComponentNameOnly returns false to
        /// go with it.
        /// </summary>
        string IComponentInfo.GetMatchingComponentName(ComponentItem item) => StandardHelperFunctions.GetComponentFullPath(item);

        bool IComponentInfo.MatchOnComponentNameOnly() => false;

        string IComponentInfo.DecodeComponentName(string origName) => origName;

        string IComponentInfo.GetComponentName(ComponentItem item) => StandardHelperFunctions.GetComponentName(item);

        string IComponentInfo.GetComponentServer(ComponentItem item) => StandardHelperFunctions.GetComponentServer(item);

        string IComponentInfo.GetComponentInfo(ComponentItem item) => StandardHelperFunctions.GetComponentInfo(item);

        string IComponentInfo.GetComponentColumn1Text(ComponentItem item) => StandardHelperFunctions.GetComponentName(item);

        string IComponentInfo.GetComponentColumn2Text(ComponentItem item) => StandardHelperFunctions.GetComponentColumn2Text(item);

        string IComponentInfo.GetComponentColumn3Text(ComponentItem item) => null;

        /// <summary>
        /// Returns a one-element array holding the component's server. It returns null when the
        /// component or its Item is null, or when the Item is not an RMComponentInfo.
        /// </summary>
        object[] IComponentInfo.GetStorageDetailParent(ComponentItem component)
        {
            if (component == null || component.Item == null) return null;

            RMComponentInfo compInfo = component.Item as RMComponentInfo;
            if (compInfo == null) return null;

            return new object[] { compInfo.Server };
        }

        IList<BackupCompListObject> IComponentInfo.GetNewBackupSetComponentNames(IList<string> displayNames, IList<ComponentItem> components)
        {
            // With no components, each display name becomes an entry with an empty second field,
            // in a mutable list.
            if (components == null || components.Count == 0)
            {
                return displayNames.Select(dn => { return new BackupCompListObject(dn, ""); }).ToList();
            }

            var backups = new List<BackupCompListObject>();
            // Walks components by index; any non-RMComponentInfo entry falls back to displayNames
            // at the same index, so displayNames must be at least as long as components.
            for (int idx = 0; idx < components.Count; idx++)
            {
                var componentItem = components[idx];
                if (componentItem != null && componentItem.Item is RMComponentInfo)
                {
                    var ci = componentItem.Item as RMComponentInfo;
                    // Server "SQL01" and name "Sales" give the name "SQL01\Sales", paired with the
                    // server version.
                    backups.Add(new BackupCompListObject(string.Format("{0}\\{1}", ci.Server, ci.Name), ci.ServerVersion));
                }
                else
                {
                    backups.Add(new BackupCompListObject(displayNames[idx], ""));
                }
            }
            return backups.AsReadOnly();
        }

        IList<BackupCompListObject> IComponentInfo.GetBackupSetComponentNames(IList<string> displayNames, IList<RMSavedComponentInfo> componentInfoList)
        {
            // Without saved component info, falls back to the display names with empty second
            // fields.
            if (componentInfoList == null || componentInfoList.Count == 0)
            {
                return displayNames.Select(dn => { return new BackupCompListObject(dn, ""); }).ToList();
            }
            // Otherwise the display names are ignored and each saved entry yields
            // "ServerInstance\Name" with an empty second field.
            return componentInfoList.Select(dn => { return new BackupCompListObject(string.Format("{0}\\{1}", dn.ServerInstance, dn.Name), ""); }).ToList();
        }

        #endregion

        #region IShowSnapshotDetails

        /// <summary>
        /// Lazily created unbound by the accessor, then replaced by ConfigureExposeDialog with one
        /// bound to the restore point.
        /// </summary>
        private ExposeSnapshotDetailsWinControl details;
        public ExposeSnapshotDetailsBaseControl GetExposeDetailsControl()
        {
            if (details == null)
            {
                details = new ExposeSnapshotDetailsWinControl(null, null);
            }

            return details;
        }

        /// <summary>
        /// Same lifecycle as details.
        /// </summary>
        private ExposeSnapshotHeaderWinControl header;
        public ExposeSnapshotHeaderBaseControl GetExposeHeaderControl()
        {
            if (header == null)
            {
                header = new ExposeSnapshotHeaderWinControl();
            }

            return header;
        }
        #endregion

        #region IExposeDialog

        string IExposeDialog.GetApplicationDescription() => "SQL Database Expose";

        string IExposeDialog.GetApplicationType() => Resources.SQLResource.MatchingExtensionName;

        string IExposeDialog.GetComponentItemName(ComponentItem item) => StandardHelperFunctions.GetComponentItemName(item);

        /// <summary>
        /// Relies on details having been set by ConfigureExposeDialog or GetExposeDetailsControl.
        /// </summary>
        public IList<ExposeInfo> GetSelectedMountPoints()
        {
            return details.GetSelectedMountPoints();
        }

        /// <summary>
        /// Relies on header having been set by ConfigureExposeDialog or GetExposeHeaderControl.
        /// </summary>
        public bool GetWriteable() => header.MakeWritable;

        /// <summary>
        /// Replaces both cached controls for this restore point, blocks the writable option when it
        /// has SMB shares, and initialises the tree after the controls are placed in the dialog.
        /// </summary>
        void IExposeDialog.ConfigureExposeDialog(ExposeSnapshotDialog dialog, IRMGlobalDataSource ds,  RMRestorePoint rp)
        {
            details = new ExposeSnapshotDetailsWinControl(ds, rp);
            header = new ExposeSnapshotHeaderWinControl(rp);

            // Disable the option to make the database writeable when the RP has SMB shares
            var breakCheckEdit = header.getBreakCheckEdit();
            if (rp.HasSMBShares())
            {
                breakCheckEdit.Enabled = false;
                header.getBreakCheckLabel().Text = "Restore Points with SMB shares cannot be made writable.";
            }
            dialog.SetControls(header, details);
            details.InitRestoreTree();
        }

        #endregion

        #region IFilterRestorePoints

        bool IFilterRestorePoints.ContainsComponent(RMBackupSet bs, RMRestorePoint rp, IList<ComponentItem> components, bool filterOnAvailable)
        {
            IList<RMSavedComponentInfo> comps=null;
            bool useComponentInfo = false;


            // Saved component info is used only when the backup set has a non-empty list;
            // otherwise the name arrays below are used.
            if (bs!=null)
            {
                comps = bs.SavedComponentInfo;
                useComponentInfo = comps != null && comps.Count > 0;
            }

            // someChecked is false only when filterOnAvailable is set and no component is checked.
            // In that case the method asks whether any component is present; otherwise it asks
            // whether every checked one is.
            bool someChecked = !filterOnAvailable;

            foreach (var ci in components)
            {
                if (ci.ItemCheckState == CheckState.Checked)
                {
                    someChecked = true;
                    break;
                }
            }

            bool found = false;

            foreach (ComponentItem comp in components)
            {
                // With something checked, only checked components are tested; with nothing
                // checked, every RMComponentInfo component is tested.
                if (comp != null && (comp.ItemCheckState == CheckState.Checked || !someChecked) && comp.Item is RMComponentInfo)
                {
                    RMComponentInfo compInfo = comp.Item as RMComponentInfo;
                    bool compFound = false;

                    if (useComponentInfo)
                    {
                        foreach (RMSavedComponentInfo i in comps)
                        {
                            // When nothing is checked, the name test is skipped, so any saved
                            // entry on the same server instance counts as a match.
                            if (string.Equals(i.DisplayName, compInfo.Name, System.StringComparison.InvariantCultureIgnoreCase) || !someChecked)
                            {
                                if (string.Equals(i.ServerInstance, compInfo.Server, System.StringComparison.InvariantCultureIgnoreCase))
                                {
                                    compFound = true;
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Uses the restore point's component names when a restore point is given,
                        // else the backup set's; only names are compared, not servers.
                        string[] cn = (rp != null ? rp.Components : bs.Components);
                        foreach (string i in cn)
                        {
                            if (string.Equals(i, compInfo.Name, System.StringComparison.InvariantCultureIgnoreCase))
                            {
                                compFound = true;
                                found = true;
                                break;
                            }
                        }
                    }

                    // All-checked rule: one missing checked component rejects the restore point.
                    // For example, with A and B checked and only A present, the result is false.
                    if (someChecked && !compFound)
                    {
                        return false;
                    }

                    // Any-available rule: the first component found accepts the restore point.
                    if (!someChecked && compFound)
                    {
                        return true;
                    }
                }
            }

            // Reached with someChecked true only when every checked component was found, or none
            // were checked with filterOnAvailable off, so the result is true. With someChecked
            // false, nothing matched, so found is false.
            return someChecked || found;
        }

        bool IFilterRestorePoints.ContainsComponent(TreeListNode node, IList<ComponentItem> components, bool filterOnAvailable)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Tests one component. Unlike ContainsComponent, the saved-info path always requires both
        /// display name and server instance to match.
        /// </summary>
        bool IFilterRestorePoints.IsComponentContained(RMBackupSet bs, RMRestorePoint rp, ComponentItem component)
        {
            IList<RMSavedComponentInfo> comps = null;
            bool useComponentInfo = false;


            if (bs != null)
            {
                comps = bs.SavedComponentInfo;
                useComponentInfo = comps != null && comps.Count > 0;
            }


            // A null component or a non-RMComponentInfo item is treated as contained, so it is
            // never filtered out.
            if (component == null || !(component.Item is RMComponentInfo)) return true;

            RMComponentInfo compInfo = component.Item as RMComponentInfo;

            if (useComponentInfo)
            {
                foreach (RMSavedComponentInfo i in comps)
                {
                    if (string.Equals(i.DisplayName, compInfo.Name, System.StringComparison.InvariantCultureIgnoreCase) 
                      && string.Equals(i.ServerInstance, compInfo.Server, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            else
            {
                // Same fallback as ContainsComponent: the restore point's names if given, else the
                // backup set's, matched by name only.
                string[] cn = (rp != null ? rp.Components : bs.Components);
                foreach (string i in cn)
                {
                    if (string.Equals(i, compInfo.Name, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;

        }
        #endregion


    }
}

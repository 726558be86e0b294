/*
 * Supplies the Hyper-V behaviour for the explorer's main pane through three interfaces: backup
 * dialog setup, expose dialog setup, and how components are named, matched and drawn. The backup
 * dialog gets an options control with the full-backup choice hidden. The expose side keeps one
 * header control and one details control in fields. ConfigureExposeDialog replaces both with
 * controls bound to the chosen restore point, and GetWriteable and GetSelectedMountPoints later
 * read from those same controls. Component methods return fixed image indexes, match components by
 * bare name, and pass naming to StandardHelperFunctions.
 */
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.UI.Dialogs;
using System.Collections.Generic;
using System.Linq;

namespace ReplayManagerExplorer.Extensions.Hyper_V
{
    internal class HyperVMainPaneInterfaces : IPrepareBackupDialog,  IExposeDialog, IComponentInfo
    {
        #region IPrepareBackupDialog
        string IPrepareBackupDialog.GetComponentItemName(ComponentItem item) => StandardHelperFunctions.GetComponentItemName(item);

        string IPrepareBackupDialog.GetApplicationDescription() => "Hyper-V Backups";

        string IPrepareBackupDialog.GetApplicationType() => Resources.HyperVResource.MatchingExtensionName;

        /// <summary>
        /// Hyper-V backups offer no full-backup choice, so the options control goes to the dialog
        /// with that option hidden.
        /// </summary>
        void IPrepareBackupDialog.ConfigureBackupDialog(BackupMain dialog)
        {
            var backupDialog = new BackupOptionsBaseControl();

            backupDialog.FullBackupOptionVisible = false;

            dialog.SetBackupOptionsControl(backupDialog);
        }
        #endregion

        #region IShowSnapshotDetails
        /// <summary>
        /// Shared between the lazy accessor below and ConfigureExposeDialog: the accessor creates
        /// an unbound control with no data source or restore point, and the dialog setup overwrites
        /// it with a bound one.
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
        /// Same sharing as details: created lazily with no restore point, replaced by
        /// ConfigureExposeDialog.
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

        /// <summary>
        /// Builds new controls for this restore point on every call, discarding any cached ones, so
        /// later GetWriteable and GetSelectedMountPoints calls reflect this dialog. When the
        /// restore point has SMB shares, the writable checkbox is disabled and its label is
        /// reworded. The tree is initialised only after both controls are handed to the dialog.
        /// </summary>
        void IExposeDialog.ConfigureExposeDialog(ExposeSnapshotDialog dialog, IRMGlobalDataSource ds, RMRestorePoint rp)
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

        string IExposeDialog.GetApplicationDescription() => "Hyper-V Expose";

        string IExposeDialog.GetApplicationType() => Resources.HyperVResource.MatchingExtensionName;

        /// <summary>
        /// Reads the header field, so either ConfigureExposeDialog or GetExposeHeaderControl must
        /// have run first.
        /// </summary>
        public bool GetWriteable() => header.MakeWritable;

        /// <summary>
        /// Delegates to the details field, which ConfigureExposeDialog or GetExposeDetailsControl
        /// must have set.
        /// </summary>
        public IList<ExposeInfo> GetSelectedMountPoints()
        {
            return details.GetSelectedMountPoints();
        }
        string IExposeDialog.GetComponentItemName(ComponentItem item) => StandardHelperFunctions.GetComponentItemName(item);
        #endregion

        #region IComponentInfo

        /// <summary>
        /// Indexes into the component image list; the state, open-folder and closed-folder images
        /// all use index 3.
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

        string IComponentInfo.GetMatchingComponentName(ComponentItem item) => StandardHelperFunctions.GetComponentName(item);

        int IComponentInfo.getComponentOpenFolderImageIndex(ComponentItem item) => COMPONENT_FOLDER_OPEN_IMAGE_INDEX;

        int IComponentInfo.getComponentClosedFolderImageIndex(ComponentItem item) => COMPONENT_FOLDER_CLOSED_IMAGE_INDEX;

        /// <summary>
        /// Pairs with GetMatchingComponentName returning the bare name; the SQL extension instead
        /// matches on the full path and returns false here.
        /// </summary>
        bool IComponentInfo.MatchOnComponentNameOnly() => true;

        string IComponentInfo.DecodeComponentName(string origName) => origName;

        string IComponentInfo.GetComponentName(ComponentItem item) => StandardHelperFunctions.GetComponentName(item);

        string IComponentInfo.GetComponentServer(ComponentItem item) => StandardHelperFunctions.GetComponentServer(item);

        string IComponentInfo.GetComponentInfo(ComponentItem item) => StandardHelperFunctions.GetComponentInfo(item);

        /// <summary>
        /// Expects item.Item to be an RMComponentInfo; column 1 shows its Name and column 2 below
        /// shows its Info.
        /// </summary>
        string IComponentInfo.GetComponentColumn1Text(ComponentItem item) => (item.Item as RMComponentInfo).Name;

        string IComponentInfo.GetComponentColumn2Text(ComponentItem item) => (item.Item as RMComponentInfo).Info;

        string IComponentInfo.GetComponentColumn3Text(ComponentItem item) => null;

        object[] IComponentInfo.GetStorageDetailParent(ComponentItem component) => null;

        /// <summary>
        /// Ignores the components and maps each display name to an entry with an empty second
        /// field, e.g. ["VM1","VM2"] gives two entries; the list is returned read-only.
        /// </summary>
        IList<BackupCompListObject> IComponentInfo.GetNewBackupSetComponentNames(IList<string> displayNames, IList<ComponentItem> components)
        {
            return (from dn in displayNames
                   select new BackupCompListObject(dn, string.Empty)).ToList().AsReadOnly();
        }


        /// <summary>
        /// Same mapping as above, ignoring the saved component info, but the list is returned
        /// without the read-only wrapper.
        /// </summary>
        IList<BackupCompListObject> IComponentInfo.GetBackupSetComponentNames(IList<string> displayNames, IList<RMSavedComponentInfo> componentInfoList)
        {
            return (from dn in displayNames
                   select new BackupCompListObject(dn, string.Empty)).ToList();
        }

        #endregion

    }
}

/*
 * Provides the Exchange plug-in's answers to the host's backup-dialog, component-info and
 * expose-dialog interfaces from one object. Backup preparation hands the dialog a fresh
 * ExchangeBackupOptionsControl. Component names, servers and column texts are passed through to
 * StandardHelperFunctions, and image indices come from fixed constants. The expose side keeps the
 * header and details controls in fields. They are created on first request or replaced by
 * ConfigureExposeDialog, and the mount-point and writable queries read them back, so one of those
 * calls must come first.
 */
using System.Collections.Generic;
using System.Linq;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer.UI.Dialogs;
using ReplayManagerAPI.Extension;

namespace ReplayManagerExplorer.Extensions.Exchange
{
    internal class ExchangeMainPaneInterfaces : IPrepareBackupDialog,
                                         IExposeDialog,
                                         IComponentInfo
    {
        /// <summary>
        /// Image indices in the host's list. The state, open-folder and closed-folder images all
        /// use index 3.
        /// </summary>
        private const int COMPONENT_IMAGE_INDEX = 2;
        private const int COMPONENT_STATE_IMAGE_INDEX = 3;
        private const int COMPONENT_FOLDER_OPEN_IMAGE_INDEX = 3;
        private const int COMPONENT_FOLDER_CLOSED_IMAGE_INDEX = 3;
        private const int BASE_IMAGE_INDEX = 0;

        #region IPrepareBackupDialog
        string IPrepareBackupDialog.GetComponentItemName(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentItemName(item);
        }

        string IPrepareBackupDialog.GetApplicationDescription()
        {
            return "Microsoft Exchange Backup";
        }

        string IPrepareBackupDialog.GetApplicationType()
        {
            return Resources.ExchangeResource.MatchingExtensionName;
        }

        /// <summary>
        /// Each call builds a new options control, so no option state carries over between backup
        /// dialogs.
        /// </summary>
        void IPrepareBackupDialog.ConfigureBackupDialog(BackupMain dialog)
        {
            BackupOptionsBaseControl view = new ExchangeBackupOptionsControl();
            dialog.SetBackupOptionsControl(view);
        }
        #endregion

        #region IComponentInfo

        int IComponentInfo.GetComponentBaseImageIndex()
        {
            return BASE_IMAGE_INDEX;
        }

        int IComponentInfo.GetComponentImageIndex(ComponentItem item)
        {
            return COMPONENT_IMAGE_INDEX;
        }

        int IComponentInfo.GetComponentSelectImageIndex(ComponentItem item)
        {
            return COMPONENT_IMAGE_INDEX;
        }

        int IComponentInfo.GetComponentStateImageIndex(ComponentItem item)
        {
            return COMPONENT_STATE_IMAGE_INDEX;
        }

        int IComponentInfo.getComponentOpenFolderImageIndex(ComponentItem item)
        {
            return COMPONENT_FOLDER_OPEN_IMAGE_INDEX;
        }

        int IComponentInfo.getComponentClosedFolderImageIndex(ComponentItem item)
        {
            return COMPONENT_FOLDER_CLOSED_IMAGE_INDEX;
        }

        string IComponentInfo.GetMatchingComponentName(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentItemName(item);
        }

        /// <summary>
        /// Components are matched by name alone, and names pass through DecodeComponentName
        /// unchanged.
        /// </summary>
        bool IComponentInfo.MatchOnComponentNameOnly()
        {
            return true;
        }

        string IComponentInfo.DecodeComponentName(string origName)
        {
            return origName;
        }

        string IComponentInfo.GetComponentName(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentName(item);
        }

        string IComponentInfo.GetComponentServer(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentServer(item);
        }

        string IComponentInfo.GetComponentInfo(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentInfo(item);
        }

        string IComponentInfo.GetComponentColumn1Text(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentName(item);
        }

        string IComponentInfo.GetComponentColumn2Text(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentColumn2Text(item);
        }

        string IComponentInfo.GetComponentColumn3Text(ComponentItem item)
        {
            return null;
        }


        object[] IComponentInfo.GetStorageDetailParent(ComponentItem component)
        {
            return null;
        }

        /// <summary>
        /// Pairs each display name with an empty second field, ignoring the components list. The
        /// result is a read-only list, unlike GetBackupSetComponentNames, which returns a mutable
        /// List.
        /// </summary>
        IList<BackupCompListObject> IComponentInfo.GetNewBackupSetComponentNames(IList<string> displayNames, IList<ComponentItem> components)
        {
            return displayNames.Select(dn => new BackupCompListObject(dn, "")).ToList().AsReadOnly();
        }

        IList<BackupCompListObject> IComponentInfo.GetBackupSetComponentNames(IList<string> displayNames,
            IList<RMSavedComponentInfo> componentInfoList)
        {
            return displayNames.Select(dn => new BackupCompListObject(dn, "")).ToList();
        }

        #endregion

        /// <summary>
        /// Shared expose-dialog state, read by GetSelectedMountPoints and GetWriteable.
        /// </summary>
        private ExposeSnapshotDetailsWinControl details;
        private ExposeSnapshotHeaderWinControl header;

        #region IExposeDialog
        /// <summary>
        /// Lazily creates a details control with no data source or restore point. It is kept until
        /// ConfigureExposeDialog replaces it.
        /// </summary>
        public ExposeSnapshotDetailsBaseControl GetExposeDetailsControl()
        {
            if (details == null)
                details = new ExposeSnapshotDetailsWinControl(null, null);
            return details;
        }

        public ExposeSnapshotHeaderBaseControl GetExposeHeaderControl()
        {
            if (header == null)
                header = new ExposeSnapshotHeaderWinControl();
            return header;
        }

        /// <summary>
        /// Replaces both controls with ones bound to the data source and restore point before
        /// handing them to the dialog. The restore tree is initialized only after the dialog holds
        /// the controls.
        /// </summary>
        void IExposeDialog.ConfigureExposeDialog(ExposeSnapshotDialog dialog, IRMGlobalDataSource ds, RMRestorePoint rp)
        {
            details = new ExposeSnapshotDetailsWinControl(ds, rp);
            header = new ExposeSnapshotHeaderWinControl(rp);
            dialog.SetControls(header, details);

            details.InitRestoreTree();
        }

        string IExposeDialog.GetApplicationDescription()
        {
            return "Microsoft Exchange Expose";
        }

        /// <summary>
        /// Reads from the current details control, so it depends on GetExposeDetailsControl or
        /// ConfigureExposeDialog having set it.
        /// </summary>
        public IList<ExposeInfo> GetSelectedMountPoints()
        {
            return details.GetSelectedMountPoints();
        }

        public bool GetWriteable()
        {
            return header.MakeWritable;
        }

        string IExposeDialog.GetApplicationType()
        {
            return Resources.ExchangeResource.MatchingExtensionName;
        }

        string IExposeDialog.GetComponentItemName(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentItemName(item);
        }

        #endregion
    }
}

/*
 * Supplies the volume-specific answers that the shared explorer pane and dialogs ask for: backup
 * dialog setup, component naming, tree images, and the expose dialog's controls and selections.
 * Most component text comes directly from StandardHelperFunctions, and each image index is a fixed
 * constant whatever the item. For expose, ConfigureExposeDialog creates new header and details
 * controls bound to the data source and restore point and places them in the dialog. GetWriteable
 * and GetSelectedMountPoints then read the user's choices back from those same controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReplayManagerAPI.Extension;
using DevExpress.XtraNavBar;
using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.UI.Dialogs;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer.Data;
using DevExpress.XtraTreeList.Nodes;

namespace ReplayManagerExplorer.Extensions.Volume
{
    /// <summary>
    /// A single instance serves all three interfaces. The expose controls it holds are state shared
    /// between ConfigureExposeDialog and the getters.
    /// </summary>
    public class VolumeMainPaneInterfaces : IPrepareBackupDialog, IExposeDialog, IComponentInfo
    {
        #region IComponentInfo Constants
        /// <summary>
        /// Indexes into the pane's component image list. A component uses the same image whether it
        /// is selected or not.
        /// </summary>
        private const int COMPONENT_IMAGE_INDEX = 1;
        private const int COMPONENT_STATE_IMAGE_INDEX = 3;
        private const int BASE_IMAGE_INDEX = 0;
        #endregion
        #region IComponentInfo Constants
        /// <summary>
        /// Open and closed folders share one index, equal to the state image index, so folders look
        /// the same whether open or closed.
        /// </summary>
        private const int COMPONENT_FOLDER_OPEN_IMAGE_INDEX = 3;
        private const int COMPONENT_FOLDER_CLOSED_IMAGE_INDEX = 3;
        #endregion
        #region IPrepareBackupDialog
        String IPrepareBackupDialog.GetComponentItemName(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentItemName(item);
        }

        String IPrepareBackupDialog.GetApplicationDescription()
        {
            return "Volumes Backup";
        }

        String IPrepareBackupDialog.GetApplicationType()
        {
            return ReplayManagerExplorer.Resources.VolumesResource.MatchingExtensionName;
        }

        /// <summary>
        /// Puts the volume-specific options control into the shared backup dialog, creating a new
        /// control on each call.
        /// </summary>
        void IPrepareBackupDialog.ConfigureBackupDialog(BackupMain dialog)
        {
            dialog.SetBackupOptionsControl(new VolumeBackupOptionsControl());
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

        String IComponentInfo.GetMatchingComponentName(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentName(item);
        }

        /// <summary>
        /// Returns true for every volume, so callers checking this flag compare components by name
        /// alone.
        /// </summary>
        bool IComponentInfo.MatchOnComponentNameOnly()
        {
            return true;
        }

        /// <summary>
        /// Identity mapping: the stored name is returned unchanged.
        /// </summary>
        String IComponentInfo.DecodeComponentName(String origName)
        {
            return origName;
        }

        String IComponentInfo.GetComponentName(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentName(item);
        }

        String IComponentInfo.GetComponentServer(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentServer(item);
        }

        String IComponentInfo.GetComponentInfo(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentInfo(item);
        }

        /// <summary>
        /// The first column shows the same text as GetComponentName.
        /// </summary>
        String IComponentInfo.GetComponentColumn1Text(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentName(item);
        }

        String IComponentInfo.GetComponentColumn2Text(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentColumn2Text(item);
        }

        String IComponentInfo.GetComponentColumn3Text(ComponentItem item)
        {
            // This does not apply... for now.
            return null;
        }

        object[] IComponentInfo.GetStorageDetailParent(ComponentItem component)
        {
            return null;
        }

        /// <summary>
        /// Pairs each display name with an empty second field and ignores the components list. For
        /// names "C" and "D" the result is two entries, each with "" as its second value. The list
        /// is read-only, while GetBackupSetComponentNames returns a modifiable one; a null
        /// displayNames throws ArgumentNullException.
        /// </summary>
        System.Collections.Generic.IList<BackupCompListObject> IComponentInfo.GetNewBackupSetComponentNames(System.Collections.Generic.IList<string> displayNames, System.Collections.Generic.IList<ComponentItem> components)
        {
            return displayNames.Select(dn => new BackupCompListObject(dn, "")).ToList().AsReadOnly();
        }

        System.Collections.Generic.IList<BackupCompListObject> IComponentInfo.GetBackupSetComponentNames(System.Collections.Generic.IList<string> displayNames, System.Collections.Generic.IList<RMSavedComponentInfo> componentInfoList)
        {
            // Applies the same mapping as above; componentInfoList is not read.
            return displayNames.Select(dn => new BackupCompListObject(dn,"")).ToList();
        }
        #endregion

        #region IExposeDialog
        /// <summary>
        /// Either created on demand by the getters below or replaced by ConfigureExposeDialog with
        /// controls bound to a data source and restore point.
        /// </summary>
        ExposeSnapshotDetailsWinControl details = null;
        ExposeSnapshotHeaderWinControl header = null;
        public ExposeSnapshotDetailsBaseControl GetExposeDetailsControl()
        {
            // If ConfigureExposeDialog has not run, this builds a details control with a null data
            // source and restore point.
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

        void IExposeDialog.ConfigureExposeDialog(ExposeSnapshotDialog dialog, IRMGlobalDataSource ds, RMRestorePoint rp)
        {
            // New controls replace any that were created on demand, so GetWriteable and
            // GetSelectedMountPoints read the ones shown in this dialog.
            details = new ExposeSnapshotDetailsWinControl(ds, rp);
            header = new ExposeSnapshotHeaderWinControl(rp);

            dialog.SetControls(header, details);

            // Need to do this before any events are raised because the list control is loaded on component show.
            details.InitRestoreTree();
        }

        String IExposeDialog.GetApplicationDescription()
        {
            return "Volumes Expose";
        }

        String IExposeDialog.GetApplicationType()
        {
            return ReplayManagerExplorer.Resources.VolumesResource.MatchingExtensionName;
        }

        public bool GetWriteable()
        {
            // Requires header to exist; if neither GetExposeHeaderControl nor
            // ConfigureExposeDialog has run, this throws NullReferenceException.
            return header.MakeWritable;
        }

        public System.Collections.Generic.IList<ReplayManagerAPI.Extension.ExposeInfo> GetSelectedMountPoints()
        {
            // Same precondition: details must already have been created by ConfigureExposeDialog
            // or GetExposeDetailsControl.
            return details.GetSelectedMountPoints();
        }

        String IExposeDialog.GetComponentItemName(ComponentItem item)
        {
            return StandardHelperFunctions.GetComponentItemName(item);
        }
        #endregion
    }
}

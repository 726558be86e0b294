using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.UI.Dialogs;
using ReplayManagerExplorer.Data;

using ReplayManagerAPI.Server;
using ReplayManagerAPI.Extension;
using System.Windows.Forms;

namespace ReplayManagerExplorer.Extensions.VMwareDS
{
    /// <summary>
    /// Explorer calls the extension to determine if a given component
    /// is supported in a backup and then acquire the statless, common
    /// name according to the extension.
    /// </summary>
    public class VMwareDataStoresMainPaneInterfaces : Common.IPrepareBackupDialog, Common.IExposeDialog, Common.IComponentInfo
    {
        #region Constants
        /// <summary>
        /// Index into the host's application image list. The datastore item icon differs from the
        /// virtual machine one, while the state and folder icons all share index 20.
        /// </summary>
        private const int COMPONENT_IMAGE_INDEX = 19;
        private const int BASE_IMAGE_INDEX = 18;
        private const int COMPONENT_STATE_IMAGE_INDEX = 20;
        private const int COMPONENT_FOLDER_OPEN_IMAGE_INDEX = 20;
        private const int COMPONENT_FOLDER_CLOSED_IMAGE_INDEX = 20;
        #endregion

        #region IPrepareBackupDialog Members

        /// <summary>
        /// Returns the component name (not path, just name).
        /// </summary>
        /// <param name="item">The item from which to extract the name.</param>
        /// <returns>The name of the component (not the full path).</returns>
        string Common.IPrepareBackupDialog.GetComponentItemName(ComponentItem item)
        {
            return Common.StandardHelperFunctions.GetComponentItemName(item);
        }

        /// <summary>
        /// Returns a human-readable description of this extension's
        /// application.
        /// </summary>
        /// <returns>A human-readable description of this extension's application.</returns>
        string Common.IPrepareBackupDialog.GetApplicationDescription()
        {
			return "VMware Datastores Backup";
        }

        /// <summary>
        /// Returns a string that uniquely identifies the application.
        /// </summary>
        /// <returns>A string that uniquely identifies the application.</returns>
        string Common.IPrepareBackupDialog.GetApplicationType()
        {
            return Resources.VMwareDataStoresResource.MatchingExtensionName;
        }

        /// <summary>
        /// The extension may perform any necessary setup on the dialog.
        /// </summary>
        /// <param name="dialog"></param>
        void Common.IPrepareBackupDialog.ConfigureBackupDialog(BackupMain dialog)
        {
            // Component names are URL-encoded, so the backup dialog decodes them for display.
            dialog.FormatComponentTextCallback = new BackupMain.FormatComponentTextDelegate(HttpUtility.UrlDecode);

            // fire up the options control for this type of volume
            Common.BackupOptionsBaseControl ctl = new VMwareDSBackupOptionsControl();
            // Datastore backups do not offer a full-backup choice.
            ctl.FullBackupOptionVisible = false;

            dialog.SetBackupOptionsControl(ctl);
        }
        #endregion

        #region IComponentInfo Members

        /// <summary>
        /// Returns the base index into the component image list.
        /// </summary>
        /// <returns>The base index into the component image list.</returns>
        /// <remarks>Images used are provided by the extension.  Application images
        /// are stored in ApplicationImageList.  The indices to use are defined by
        /// the provider of the image list and the extension must use that knowledge
        /// to select the right image(s) for this component type.</remarks>
        int Common.IComponentInfo.GetComponentBaseImageIndex()
        {
            return BASE_IMAGE_INDEX;
        }

        int Common.IComponentInfo.GetComponentImageIndex(ComponentItem item)
        {
			return COMPONENT_IMAGE_INDEX;
		}

        int Common.IComponentInfo.GetComponentSelectImageIndex(ComponentItem item)
        {
            return COMPONENT_IMAGE_INDEX;
        }

        int Common.IComponentInfo.GetComponentStateImageIndex(ComponentItem item)
        {
            return COMPONENT_STATE_IMAGE_INDEX;
        }

        int Common.IComponentInfo.getComponentOpenFolderImageIndex(ComponentItem item)
        {
			return COMPONENT_FOLDER_OPEN_IMAGE_INDEX;
        }

        int Common.IComponentInfo.getComponentClosedFolderImageIndex(ComponentItem item)
        {
			return COMPONENT_FOLDER_CLOSED_IMAGE_INDEX;
        }

        string Common.IComponentInfo.GetMatchingComponentName(ComponentItem item)
        {
            return Common.StandardHelperFunctions.GetComponentFullPath(item);
        }

        bool Common.IComponentInfo.MatchOnComponentNameOnly()
        {
            return false;
        }

        string Common.IComponentInfo.DecodeComponentName(string origName)
        {
            return HttpUtility.UrlDecode(origName);
        }

        string Common.IComponentInfo.GetComponentName(ComponentItem item)
        {
            return HttpUtility.UrlDecode(Common.StandardHelperFunctions.GetComponentName(item));
        }

        string Common.IComponentInfo.GetComponentServer(ComponentItem item)
        {
            return HttpUtility.UrlDecode(Common.StandardHelperFunctions.GetComponentServer(item));
        }

        string Common.IComponentInfo.GetComponentInfo(ComponentItem item)
        {
            if (!(item.Item is RMComponentInfo))
                return null;

            // Each '/'-separated segment is decoded on its own after trimming the outer slashes.
            // Example: "/dc/ds%201/" becomes "dc/ds 1".
            string[] arResult = ((RMComponentInfo)item.Item).Info.Trim(new char[] { '/' }).Split(new char[] { '/' });
            for (int i = 0; i < arResult.Length; ++i)
                arResult[i] = HttpUtility.UrlDecode(arResult[i]);

            return string.Join("/", arResult);
        }

        string Common.IComponentInfo.GetComponentColumn1Text(ComponentItem item)
        {
            return HttpUtility.UrlDecode(Common.StandardHelperFunctions.GetComponentName(item));
        }

        string Common.IComponentInfo.GetComponentColumn2Text(ComponentItem item)
        {
            return HttpUtility.UrlDecode(Common.StandardHelperFunctions.GetComponentColumn2Text(item));
        }

        string Common.IComponentInfo.GetComponentColumn3Text(ComponentItem item)
        {
            return null;
        }

        object[] Common.IComponentInfo.GetStorageDetailParent(ComponentItem component)
        {
            return null;
        }

        IList<BackupCompListObject> Common.IComponentInfo.GetNewBackupSetComponentNames(IList<string> displayNames, IList<ComponentItem> components)
        {
            // With no components, the display names are used with empty logical paths.
            if (components == null || components.Count == 0)
                return (from dn in displayNames select new BackupCompListObject(dn, "")).ToList();

            List<BackupCompListObject> resultList = new List<BackupCompListObject>();
            for (int i = 0; i < components.Count; i++)
            {
                // Unlike the virtual machine extension, the logical path is always empty here.
                // Non-RMComponentInfo and null entries take displayNames at the same index, so
                // that list must be long enough.
                if (components[i] != null && components[i].Item is RMComponentInfo)
                {
                    RMComponentInfo rmci = components[i].Item as RMComponentInfo;
                    resultList.Add(new BackupCompListObject(
                        string.Format("{0}\\{1}", rmci.Server, rmci.Name),
                        ""));

                }
                else
                    resultList.Add(new BackupCompListObject(displayNames[i], ""));
            }

            // The result is read-only in this branch but is a mutable List in the empty case.
            return resultList.AsReadOnly();
        }

        IList<BackupCompListObject> Common.IComponentInfo.GetBackupSetComponentNames(IList<string> displayNames, IList<RMSavedComponentInfo> componentInfoList)
        {
            if (componentInfoList == null || componentInfoList.Count == 0)
                return (from dn in displayNames select new BackupCompListObject(dn, "")).ToList();

            // Saved datastore components show "ServerInstance\DisplayName" and drop their stored
            // logical path.
            return (from dn in componentInfoList select new BackupCompListObject(string.Format("{0}\\{1}", dn.ServerInstance, dn.DisplayName), "")).ToList();
        }
        #endregion

		#region IExposeDialog Members
		// details
		Common.ExposeSnapshotDetailsVMDataStoresControl details;
		public Common.ExposeSnapshotDetailsBaseControl GetExposeDetailsControl()
		{
			// A placeholder control with no data source or restore point is made on first request;
			// ConfigureExposeDialog replaces it.
			if (details == null)
				details = new Common.ExposeSnapshotDetailsVMDataStoresControl(null, null);
			return details;
		}
		// header
		Common.ExposeSnapshotHeaderVMwareControl header;
		public Common.ExposeSnapshotHeaderBaseControl GetExposeHeaderControl()
		{
			if (header == null)
				header = new Common.ExposeSnapshotHeaderVMwareControl();
			return header;
		}
		void Common.IExposeDialog.ConfigureExposeDialog(ExposeSnapshotDialog dialog,
			Common.IRMGlobalDataSource ds,
			RMRestorePoint rp)
		{
			// Fresh controls replace any placeholders and are registered with the dialog before
			// their captions are set and the tree is loaded.
			details = new Common.ExposeSnapshotDetailsVMDataStoresControl(ds, rp);
			header = new Common.ExposeSnapshotHeaderVMwareControl(rp);
			dialog.SetControls(header, details);

			header.getBreakCheckEdit().Text = "Unmanage Restore Point";
			header.getlblExposeOperationDesc().Text = "Expose snapshots by selecting the Datacenter, Host\n and Datastore.";
			details.InitRestoreTree();
		}
		private Common.ExposeSnapshotDetailsBaseControl GetExportDetailsControl()
		{
			return details;
		}

		string Common.IExposeDialog.GetApplicationDescription()
		{
			return "VMware Datastore Expose";
		}

		string Common.IExposeDialog.GetApplicationType()
		{
			return Resources.VMwareDataStoresResource.MatchingExtensionName;
		}
		public bool GetWriteable()
		{
			// Reads the header's MakeWritable state instead of the check box the virtual machine
			// extension uses; header is null until GetExposeHeaderControl or ConfigureExposeDialog
			// has run.
			return header.MakeWritable;
		}

		public IList<ExposeInfo> GetSelectedMountPoints()
		{
			return details.GetSelectedMountPoints();
		}

		string Common.IExposeDialog.GetComponentItemName(ComponentItem item)
		{
			return Common.StandardHelperFunctions.GetComponentItemName(item);
		}

		#endregion
	}
}

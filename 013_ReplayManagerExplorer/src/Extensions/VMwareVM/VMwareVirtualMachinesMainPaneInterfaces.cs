/*
 * Supplies the VMware virtual machine extension's answers to the explorer: component names and
 * image indices, setup of the backup dialog, and the controls of the expose dialog. Component
 * names arrive URL-encoded, so most text getters pass their helper's value through
 * HttpUtility.UrlDecode before it is shown. The expose side keeps its header and details controls
 * in fields. ConfigureExposeDialog builds both from the chosen restore point, and the getters that
 * follow read them.
 */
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
using System.Drawing;

namespace ReplayManagerExplorer.Extensions.VMwareVM
{
    /// <summary>
    /// Explorer calls the extension to determine if a given component
    /// is supported in a backup and then acquire the statless, common
    /// name according to the extension.
    /// </summary>
    public class VMwareVirtualMachinesMainPaneInterfaces : Common.IPrepareBackupDialog, Common.IExposeDialog, Common.IComponentInfo
    {
        #region Constants
        /// <summary>
        /// Item and state icons share index 20, while open and closed folders get 22 and 21; all
        /// are indices into the image list whose provider defines them.
        /// </summary>
        private const int COMPONENT_IMAGE_INDEX = 20;
        private const int COMPONENT_STATE_IMAGE_INDEX = 20;
        private const int BASE_IMAGE_INDEX = 18;
        private const int COMPONENT_FOLDER_OPEN_IMAGE_INDEX = 22;
        private const int COMPONENT_FOLDER_CLOSED_IMAGE_INDEX = 21;
        #endregion

        #region IPrepareBackupDialog Members

        /// <summary>
        /// Returns the component name (not path, just name).
        /// </summary>
        /// <param name="item">The item from which to extract the name.</param>
        /// <returns>The name of the component (not the full path).</returns>
        string Common.IPrepareBackupDialog.GetComponentItemName(ComponentItem item)
        {
            // The expose side calls the same helper in its GetComponentItemName below, so both
            // dialogs name an item identically.
            return Common.StandardHelperFunctions.GetComponentItemName(item);
        }

        /// <summary>
        /// Returns a human-readable description of this extension's
        /// application.
        /// </summary>
        /// <returns>A human-readable description of this extension's application.</returns>
        string Common.IPrepareBackupDialog.GetApplicationDescription()
        {
            return "VMware Virtual Machine Backup";
        }

        /// <summary>
        /// Returns a string that uniquely identifies the application.
        /// </summary>
        /// <returns>A string that uniquely identifies the application.</returns>
        string Common.IPrepareBackupDialog.GetApplicationType()
        {
            // The backup and expose sides report the same matching extension name from the
            // resource class.
            return Resources.VMwareVirtualMachinesResource.MatchingExtensionName;
        }

        /// <summary>
        /// The extension may perform any necessary setup on the dialog.
        /// </summary>
        /// <param name="dialog"></param>
        void Common.IPrepareBackupDialog.ConfigureBackupDialog(BackupMain dialog)
        {
            // Registering UrlDecode as the formatting callback makes the dialog show component
            // text decoded, so "my%20vm" appears as "my vm".
            dialog.FormatComponentTextCallback = new BackupMain.FormatComponentTextDelegate(HttpUtility.UrlDecode);

            // fire up the options control for this type of volume
            Common.BackupOptionsBaseControl ctl = new VMwareVmBackupOptionsControl();
            // The full-backup option is hidden before the control is handed to the dialog.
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
            // Matching uses the full path rather than the bare name, which agrees with
            // MatchOnComponentNameOnly returning false.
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
            // Name, server and both column texts are decoded the same way from the helper's raw
            // values.
            return HttpUtility.UrlDecode(Common.StandardHelperFunctions.GetComponentName(item));
        }

        string Common.IComponentInfo.GetComponentServer(ComponentItem item)
        {
            return HttpUtility.UrlDecode(Common.StandardHelperFunctions.GetComponentServer(item));
        }

        string Common.IComponentInfo.GetComponentInfo(ComponentItem item)
        {
            // Only RMComponentInfo items carry an Info path; any other item yields null.
            if (!(item.Item is RMComponentInfo))
                return null;

            // Slashes at both ends are trimmed before splitting, so "/DC1/Host%201/" gives the
            // segments "DC1" and "Host%201". Each segment is decoded and the parts are rejoined,
            // returning "DC1/Host 1".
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
            // With no components, the display names are returned as they are, each paired with an
            // empty second value. This branch returns a writable list, while the one below is
            // read-only.
            if (components == null || components.Count == 0)
                return (from dn in displayNames select new BackupCompListObject(dn, "")).ToList();

            List<BackupCompListObject> resultList = new List<BackupCompListObject>();
            for (int i = 0; i < components.Count; i++)
            {
                // Null entries and entries whose Item isn't RMComponentInfo fall back to
                // displayNames[i]. So displayNames must hold at least as many entries as
                // components, in the same order.
                if (components[i] != null && components[i].Item is RMComponentInfo)
                {
                    RMComponentInfo rmci = components[i].Item as RMComponentInfo;
                    // For Server "srv1", Name "vm1" and Info "DC1/host1", this yields the display
                    // text "srv1\vm1" and the path "DC1/host1/vm1".
                    resultList.Add(new BackupCompListObject(
                        string.Format("{0}\\{1}", rmci.Server, rmci.Name),
                        string.Format("{0}/{1}", rmci.Info, rmci.Name)));

                }
                else
                    resultList.Add(new BackupCompListObject(displayNames[i], ""));
            }

            return resultList.AsReadOnly();
        }

        IList<BackupCompListObject> Common.IComponentInfo.GetBackupSetComponentNames(IList<string> displayNames, IList<RMSavedComponentInfo> componentInfoList)
        {
            if (componentInfoList == null || componentInfoList.Count == 0)
                return (from dn in displayNames select new BackupCompListObject(dn, "")).ToList();

            // Once saved entries exist, displayNames is ignored. Each entry becomes
            // "ServerInstance\DisplayName" paired with its stored LogicalPath.
            return (from dn in componentInfoList select new BackupCompListObject(string.Format("{0}\\{1}", dn.ServerInstance, dn.DisplayName), dn.LogicalPath)).ToList();
        }

        private bool MatchOnComponentNameOnly()
        {
            return false;
        }

        /// <summary>
        /// Assigned only in ConfigureExposeDialog, so GetExposeDetailsControl and
        /// GetSelectedMountPoints see null until that call has run.
        /// </summary>
        Common.ExposeSnapshotDetailsVMDataStoresControl details;
        public Common.ExposeSnapshotDetailsBaseControl GetExposeDetailsControl()
        {
            return details;
        }
        // header
        Common.ExposeSnapshotHeaderVMwareControl header;
        public Common.ExposeSnapshotHeaderBaseControl GetExposeHeaderControl()
        {
            // Creates a header with no restore point when none exists yet; ConfigureExposeDialog
            // later replaces it with one built from rp.
            if (header == null)
                header = new Common.ExposeSnapshotHeaderVMwareControl();
            return header;
        }

        void Common.IExposeDialog.ConfigureExposeDialog(ExposeSnapshotDialog dialog,
            Common.IRMGlobalDataSource ds,
            RMRestorePoint rp)
        {
            // Both controls are rebuilt on every call, discarding any earlier header or details,
            // so they reflect the data source and restore point passed in.
            details = new Common.ExposeSnapshotDetailsVMDataStoresControl(ds, rp);
            header = new Common.ExposeSnapshotHeaderVMwareControl(rp);
            dialog.SetControls(header, details);

            header.getBreakCheckEdit().Text = "Unmanage Restore Point";
            header.getlblExposeOperationDesc().Text = "Expose snapshots by selecting the Datacenter, Host\n and Datastore.";
            header.getlblWritable().Text = "Management of this Restore Point will be released from Replay Manager and manageable via other Storage Center management applications.  The disk will continue to be available and mapped to the server.";
            // The restore tree is initialised only after the controls have been handed to the
            // dialog and the header texts set.
            details.InitRestoreTree();
        }
        public bool GetWriteable()
        {
            // Writability is read straight from the "Unmanage Restore Point" check edit. This
            // needs a header from GetExposeHeaderControl or ConfigureExposeDialog.
            return header.getBreakCheckEdit().Checked;
        }

        string Common.IExposeDialog.GetApplicationDescription()
        {
            return "VMware Virtual Machine Expose";
        }

        string Common.IExposeDialog.GetApplicationType()
        {
            return Resources.VMwareVirtualMachinesResource.MatchingExtensionName;
        }

        public IList<ExposeInfo> GetSelectedMountPoints()
        {
            // Delegates to the details control, so ConfigureExposeDialog must have run first.
            return details.GetSelectedMountPoints();
        }

        string Common.IExposeDialog.GetComponentItemName(ComponentItem item)
        {
            // Uses the same helper as the backup dialog's GetComponentItemName, so both dialogs
            // show an item under the same name.
            return Common.StandardHelperFunctions.GetComponentItemName(item);
        }

        #endregion
    }
}

/*
 * A read-only tree of storage components. Each call to AddStorageDetails appends an optional
 * component row, one child row per volume, and one grandchild row per disk, then expands the whole
 * tree. Component rows use the image most recently added through ComponentImage. Volume rows use
 * image 1 and disk rows use image 2 from the same list. ClearStorageDetails empties the tree and
 * can be called from any thread.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ReplayManagerAPI.Server;
using ReplayManagerExplorer.Extensions.Common;

namespace ReplayManagerExplorer.UI
{
    public partial class SelectedStorageDetail : UserControl
    {
        /// <summary>
        /// Index into imageList for component rows. It stays 0 until ComponentImage is set, so
        /// component rows show the first image by default.
        /// </summary>
        private int componentIconIndexToUse;

        public SelectedStorageDetail()
        {
            InitializeComponent();
        }

        public void ClearStorageDetails()
        {
            if (tlStorageDetails.InvokeRequired)
            {
                // Re-runs this method on the control's thread and returns, so the clear below only
                // happens on the UI thread.
                this.Invoke(new MethodInvoker(ClearStorageDetails));
                return;
            }

            tlStorageDetails.BeginUpdate();
            tlStorageDetails.Nodes.Clear();
            tlStorageDetails.EndUpdate();
        }

        public bool ShowPanelTitle
        {
            set
            {
                grpSelectedStorage.ShowCaption = value;
                // Hiding the caption also removes the border, but showing it again does not
                // restore the border style.
                if (!grpSelectedStorage.ShowCaption)
                {
                    grpSelectedStorage.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                }
            }
        }

        /// <summary>
        /// Add component detail to the tree.  This is called in a loop 
        /// </summary>
        /// <param name="componentData">Details of the component</param>
        /// <param name="volumeInfo">Details of the volume on this component</param>
        public void AddStorageDetails(object[] componentData, IEnumerable<RMVolumeInfo> volumeInfo, IComponentInfo componentInterface)
        {
            // With no componentData the parent stays -1, so the volumes become root nodes instead
            // of children of a component row.
            int nodeId = -1;
            tlStorageDetails.BeginUpdate();

            if (componentData != null)
            {
                nodeId = tlStorageDetails.AppendNode(componentData, -1,
                    componentIconIndexToUse,
                    componentIconIndexToUse,
                    componentIconIndexToUse).Id;
            }

            if (volumeInfo != null)
            {
                foreach (RMVolumeInfo volume in volumeInfo)
                {
                    // Array order follows the column order: Component, Serial Number, Label,
                    // Product ID. Here the Component and Label cells hold the decoded mount point
                    // and label.
                    TreeListNode volumeNode = tlStorageDetails.AppendNode(
                        new object[]
                            {
                                componentInterface.DecodeComponentName(volume.MountPoint), "",
                                componentInterface.DecodeComponentName(volume.Label), ""
                            }, nodeId, 1, 1, 1);

                    foreach (RMDiskInfo disk in volume.DiskInfo)
                    {
                        // Each disk becomes a child of its volume with image 2, and its Label cell
                        // is left empty.
                        tlStorageDetails.AppendNode(new object[] { disk.Caption, disk.SerialNumber, "", disk.ProductID }, volumeNode.Id, 2, 2, 2);
                    }
                }
            }

            tlStorageDetails.EndUpdate();
            // Expand buttons are hidden and double-click expansion is turned off, so this call is
            // what makes the child rows visible.
            tlStorageDetails.ExpandAll();
        }

        public string ComponentColumnCaption
        {
            set { tlcComponent.Caption = value; }
            get { return tlcComponent.Caption; }
        }

        public string SerialNumberColumnCaption
        {
            set { tlcSerialNumber.Caption = value; }
            get { return tlcSerialNumber.Caption; }
        }

        /// <summary>
        /// This property renames the column bound to the "Label" field.
        /// </summary>
        public string VendorIdColumnCaption
        {
            set { tlcVendorId.Caption = value; }
            get { return tlcVendorId.Caption; }
        }

        public string ProductIdColumnCaption
        {
            set { tlcProductId.Caption = value; }
            get { return tlcProductId.Caption; }
        }

        public Image ComponentImage
        {
            set
            {
                // Each set appends a new image rather than replacing one, and only rows added
                // afterwards use the new index.
                componentIconIndexToUse = imageList.Images.Add(value, Color.Transparent);
            }
        }
    }
}

using System;
using System.Windows.Forms;
using ReplayManagerExplorer.UI;
using System.Drawing;
using ReplayManagerAPI.Extension;
using DevExpress.XtraNavBar;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.Resources;

namespace ReplayManagerExplorer.Extensions.Volume
{
    /// <summary>
    /// Navigation control for local volumes. It builds the main pane and the interfaces behind it.
    /// </summary>
    public class VolumeNavExplorerControl : NavExplorerControl
    {
        #region Members/Properties
        public override ExplorerPluginInterfaceSet Interfaces { get; protected set; }
        #endregion

        /// <summary>
        /// Creates the navigation item and main pane for the volumes.
        /// </summary>
        /// <param name="iName"></param>
        /// <param name="iImage"></param>
        public VolumeNavExplorerControl(String iName, Image iImage)
            : base(iName, iImage)
        {
            // Create all of the interface objects that will be used to pass to the main pane.
            VolumeMainPaneInterfaces vmpi = new VolumeMainPaneInterfaces();
            // Restore is turned off for volumes; they are reached through expose instead.
            DefaultSupportedActions sa = new DefaultSupportedActions
            {
                Restore=false
            };

            ExtensionBaseMainPane mpc = ExtensionBaseMainPane.CreateCustomInstance(VolumesResource.ResourceManager);
            mpc.InterfaceComponentInfo = vmpi;
            mpc.InterfacePrepareBackupDialog = vmpi;
            mpc.InterfaceSupportedActions = sa;
            mpc.InterfaceExposeDialog = vmpi;

            // Passes the same interface object and actions to Interfaces so other code sees what
            // the main pane uses.
            Interfaces = new ExplorerPluginInterfaceSet(vmpi,sa);

            // After the mainpane is created and given the interface its only major requirement is providing the
            // child list of the ExtensionBase.  Other pieces are then pulled from within the main pane.  No further 
            // data should be provided outside of the needed constructor.
            mainPane = mpc;
        }
    }
}

/*
 * Provides a "Local Volumes" navigation entry by giving the volumes resource name to the standard
 * plugin base. The protected constructor lets a derived plugin supply another resource set.
 */
using System;
using System.Drawing;
using ReplayManagerExplorer.UI;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.Resources;

namespace ReplayManagerExplorer.Extensions.Volume
{
    public class RMSLocalVolumes : StandardExplorerPlugin
    {
        public RMSLocalVolumes()
            : this("ReplayManagerExplorer.Resources.VolumesResource")
        {

        }

        protected RMSLocalVolumes(String resourceName)
            : base(resourceName)
        {

        }

        #region Members/Properties
        /// <summary>
        /// Sets up the UI panel for the local volumes.
        /// </summary>
        protected override NavExplorerControl CreateNavigationControl()
        {
            // The direct cast throws InvalidCastException if the "harddisk" resource is not an
            // Image; a missing resource gives null.
            return new VolumeNavExplorerControl("Local Volumes", (Image)resources.GetObject("harddisk"));
        }
        #endregion
    }
}

/*
 * Abstract base for a navigation entry of an explorer plugin. It holds the display name, the
 * image, the main pane and a NavBarItem built from them. The constructor creates the NavBarItem
 * from the name and uses the image as its large image. Subclasses fill mainPane and supply the
 * Interfaces set.
 */
using System;
using System.Windows.Forms;
using ReplayManagerExplorer.UI;
using System.Drawing;
using ReplayManagerAPI.Extension;
using DevExpress.XtraNavBar;

namespace ReplayManagerExplorer.Extensions
{
    public abstract class NavExplorerControl
    {
        #region Members/Properties
        protected String name = "";
        protected String tooltip = "";
        protected Image image = null;
        protected UserControl mainPane = null;
        protected NavBarItem navItem = null;

        public abstract Common.ExplorerPluginInterfaceSet Interfaces { get; protected set; }

        /// <summary>
        /// The setter lets callers swap in another item, while name and image stay as given to the
        /// constructor.
        /// </summary>
        public NavBarItem NavItem
        {
            get { return navItem; }
            set { navItem = value; }
        }

        public String Name
        {
            get { return name; }
        }
        
        public Image PluginImage
        {
            get { return image; }
        }

        public UserControl MainPane
        {
            get { return mainPane; }
        }
        #endregion

        public NavExplorerControl(String iName, Image iImage)
        {
            name = iName;
            image = iImage;
            navItem = new NavBarItem(name);
            navItem.LargeImage = iImage;
        }
    }
}

/*
 * Provides a "SQL Databases" navigation entry by giving the SQL resource name to the standard
 * plugin base. The image comes from the "data" resource; the as-cast yields null when that
 * resource is missing or is not an Image.
 */
using System;
using System.Drawing;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.Resources;

namespace ReplayManagerExplorer.Extensions.SQL
{
    public class RMSSqlPlugin : StandardExplorerPlugin
    {
        public RMSSqlPlugin()
            : this("ReplayManagerExplorer.Resources.SQLResource")
        {

        }

        protected RMSSqlPlugin(String resourceName)
            : base(resourceName)
        {

        }

        #region Members/Properties

        protected override NavExplorerControl CreateNavigationControl()
        {
            return new SQLNavExplorerControl("SQL Databases", resources.GetObject("data") as System.Drawing.Image);
        }
        #endregion
    }
}

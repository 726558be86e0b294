/*
 * Adds to the GUI plugin base an Assembly and a FileInfo that callers set and read through public
 * properties, and an overridable GetPluginOptions that returns a new empty list unless a derived
 * plugin supplies options.
 */
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Galnoren.Common.Logging;


namespace ReplayManagerExplorer.Extensions.Common
{
    public abstract class ExplorerPlugin : ExplorerGUIPlugin
    {
        protected Assembly assembly;

        protected FileInfo file;


        public virtual List<PluginOptions> GetPluginOptions()
        {
            List<PluginOptions> options = new List<PluginOptions>();

            return options;
        }

        #region Properties
        public Assembly Assembly
        {
            get { return assembly; }
            set { assembly = value; }
        }

        public FileInfo File
        {
            get { return file; }
            set { file = value; }
        }
        #endregion

    }
}

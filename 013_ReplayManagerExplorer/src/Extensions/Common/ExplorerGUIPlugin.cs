using System.Threading;
using System;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.Data;
using ReplayManagerExplorer.UI;
using Galnoren.Common.Logging;

namespace ReplayManagerExplorer.Extensions.Common
{
    /// <summary>
    /// Base for explorer GUI plugins; the object-argument methods fit a thread-pool callback and
    /// signal an optional EventWaitHandle when done so the caller can wait.
    /// </summary>
    public abstract class ExplorerGUIPlugin
    {
        #region Abstract_Methods
        public abstract string GetServerExtensionName();
        public abstract string GetName();
        public abstract string GetDescription();
        public abstract string GetHelpFile();
        public abstract NavExplorerControl GetNavigationControl();
        #endregion
        //This method is called when connection to server is trying to be made. Updates connection Specific things.
        public abstract void UpdateGui();
        public abstract BackupMain GetNewBackupDialog(RMBackupSet backupSet);

        //Due to plugins being loaded on 3rd party app thread (connect worker manager)
        //closing \ unloading plugin has to be done on GUI Thread.
        #region Plugin_Configuration_Management
        public void LoadConfiguration(object stateInfo)
        {
            // Errors are logged and swallowed so the wait handle is still set and a waiting caller
            // is not blocked.
            try
            {
                //do all configuration loads here
                this.LoadConfiguration();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error loading configuration: {0}", ex);
            }

            // The handle is optional here; a null or non-handle state is skipped.
            EventWaitHandle handle = stateInfo as EventWaitHandle;
            if (handle != null)
                handle.Set();
        }
        /// <summary>
        /// Any configuration options that need to happen are done so here
        /// on the plugin. Set the Enabled based on something configurable if necessary. (such as the UI controls init)
        /// </summary>
        public virtual void LoadConfiguration()
        {
            // Default marks the plugin usable; overrides that set Enabled from configuration
            // should not assume this runs.
            this.Enabled = true;
        }


        public void UnloadConfiguration(object stateInfo)
        {
            try
            {
                // Unlike the other callbacks, stateInfo must be an EventWaitHandle here, or the
                // Set call throws after the unload.
                UnloadConfiguration();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            (stateInfo as EventWaitHandle).Set();
        }
        public virtual void UnloadConfiguration()
        {
            this.Enabled = false;
        }

        public bool Active { get; protected set; }

        public void Activate(object stateInfo)
        {
            try
            {
                // Exceptions from an override are logged and the handle still set, so Active may
                // stay unchanged after a failed activation.
                Activated();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error Activating Plugin: {0}", ex);
            }

            EventWaitHandle handle = stateInfo as EventWaitHandle;
            if (handle != null)
                handle.Set();
        }

        public void Deactivate(object stateInfo)
        {
            try
            {
                this.Deactivated();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Error Deactivating Plugin: {0}", ex);
            }

            EventWaitHandle handle = stateInfo as EventWaitHandle;
            if (handle != null)
                handle.Set();
        }

        protected virtual void Activated()
        {
            this.Active = true;
        }

        protected virtual void Deactivated()
        {
            this.Active = false;
        }
        #endregion

        public bool Enabled { get; protected set; }

        public virtual IRMGlobalDataSource RMDataSource { get; set; }

        public string ServerHostName { get; set; }
    }
}

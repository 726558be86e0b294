/*
 * Reports which explorer actions a plugin supports: six flags that start true and are returned as
 * set, and two, RetryBackups and EditableComponents, that also depend on the connected server.
 * Those two re-read the global data source on every get, comparing the server's API version with a
 * minimum that loaded VMware extensions raise.
 */
using ReplayManagerAPI.Server;
using System;
using System.Collections.Generic;

namespace ReplayManagerExplorer.Extensions.Common
{
    public class DefaultSupportedActions : ISupportedActions
    {
        /// <summary>
        /// Plugin-set switches behind EditableComponents and RetryBackups; the getters still return
        /// false when the server is too old.
        /// </summary>
        private bool editableComponentsEnabled = true;
        private bool retryBackupsEnabled = true;
        public DefaultSupportedActions()
        {
            this.Restore =                     true;
            this.Expose =                      true;
            this.FastRecovery =                true;
            this.Unimport =                    true;
            this.Transport =                   true;
            this.FlattenComponentHeirarchy =   true;
        }
        private RMVersion GetRMServerVersion()
        {
            return RMGlobalDataSource.GetInstance().RmsVersionInfo;
        }
        /// <summary>
        /// Minimum server API version for retry and edit/revert: 4, or 5 as soon as any listed
        /// extension is named VMwareVM or VMwareDS in any letter case; a null list keeps 4.
        /// </summary>
        private int GetEditRetryBackupApiVerison()
        {
            int apiVersion = 4;
            IList<RMExtension> extensions = RMGlobalDataSource.GetInstance().ExtensionList;
            if (extensions != null)
            {
                foreach (RMExtension extension in extensions)
                {
                    if (extension.Name.Equals("VMwareVM", StringComparison.InvariantCultureIgnoreCase) ||
                        extension.Name.Equals("VMwareDS", StringComparison.InvariantCultureIgnoreCase))
                    {
                        //VMware extensions require API version 5
                        apiVersion = 5;
                        break;
                    }
                }
            }
            return apiVersion;
        }

        #region ISupportedActions Members

        public bool Restore
        {
            get;
            set;
        }

        public bool Expose
        {
            get;
            set;
        }

        public bool FastRecovery
        {
            get;
            set;
        }

        public bool Unimport
        {
            get;
            set;
        }

        public bool Transport
        {
            get;
            set;
        }

        public bool FlattenComponentHeirarchy
        {
            get;
            set;
        }

        //This is for plugin to enable\disable retry feature
        public bool RetryBackups
        {
            // True only when server version info exists, its ApiVersion meets the minimum and the
            // flag is on; e.g. ApiVersion 4 with a VMwareDS extension loaded needs 5, so this
            // returns false.
            get 
            {
                int EditRevertApiVerison = GetEditRetryBackupApiVerison();
                RMVersion tempVersion = GetRMServerVersion();
                if (tempVersion != null &&
                    (tempVersion.ApiVersion >= EditRevertApiVerison &&
                    retryBackupsEnabled == true))
                    return true;
                else
                    return false; 
            }
            set { retryBackupsEnabled = value; }
        }

        //This is for plugin to enable\disable edit\revert existing backup
        public bool EditableComponents
        {
            // Same check as RetryBackups but gated by its own flag, so a plugin can turn one off
            // while the other stays server-driven.
            get 
            {
                int EditRevertApiVerison = GetEditRetryBackupApiVerison();
                RMVersion tempVersion = GetRMServerVersion();
                if (tempVersion != null &&
                    (tempVersion.ApiVersion >= EditRevertApiVerison && 
                    editableComponentsEnabled == true))
                    return true;
                else
                    return false; 
            }
            set { editableComponentsEnabled = value; }
        }

        #endregion
    }
}

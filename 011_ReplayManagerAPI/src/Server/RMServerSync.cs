using System.Collections.Generic;
using System.Xml;
using ReplayManagerAPI.Extension;

namespace ReplayManagerAPI.Server
{
    /// <summary>
    /// Base Class holding the Key/Value list of the Replay Manager Object information
    /// Object may or may not have an XML representation
    /// </summary>
    public class RMServerSync : ReplayManagerObject
    {
        /// <summary>
        /// Object Type Definition
        /// </summary>
        public const string OBJECT_TYPE = "SERVERSYNC";

        #region public static attribute names

        /// <summary>ClusterNode attribute
        /// </summary>
        public const string ATTR_CLUSTERNODE = "ClusterNode";

        /// <summary>SyncType attribute
        /// </summary>
        public const string ATTR_CLUSTERSYNCTYPE = "SyncType";

        /// <summary>LastModified attribute
        /// </summary>
        public const string ATTR_LASTMODIFIED = "LastModified";

        #endregion public static attribute names

        #region Constructors

        /// <summary>
        /// Constructor object
        /// </summary>
        internal RMServerSync(XmlNodeList nodeList)
            : base(nodeList)
        { }

        #endregion

        #region override methods

        /// <summary>
        /// returns the real object value.
        /// </summary>
        protected override string GetObjectType()
        {
            return OBJECT_TYPE;
        }

        /// <summary>
        /// returns the key attributs for this class
        /// </summary>
        /// <returns>list of key attributes</returns>
        protected override List<string> GetKeyAttributes()
        {
            return new List<string>(0);
        }

        #endregion override methods

        #region public server sync

        /// <summary>
        /// Synchronize between the clustered Replay Manager Servers
        /// </summary>
        /// <param name="hostName">Replay Manager's host name or IP address.</param>
        /// <param name="clusterNode">Replay Manager's host name or ip address to sync with</param>
        /// <param name="clusterSyncType">The synchronization type</param>
        /// <param name="lastModified">The time this update occured on the server synchronizing to</param>
        public static void Synchronize(string hostName, string clusterNode, ClusterSyncType clusterSyncType, long lastModified)
        {
            // As in the other sync calls, nothing is returned, and failure shows up only in the
            // static errorMessage.
            ReplayManagerService service = ReplayManagerService.GetService(hostName);

            // The capacity of 1 is only an initial size; the dictionary grows to hold all three
            // entries.
            Dictionary<string, string> attributes = new Dictionary<string, string>(1);
            attributes.Add(ATTR_CLUSTERNODE, clusterNode);
            // The enum is sent by name, so renaming a ClusterSyncType member changes what the
            // service receives.
            attributes.Add(ATTR_CLUSTERSYNCTYPE, clusterSyncType.ToString());
            // lastModified goes as a plain integer string formatted with the current culture. Its
            // unit is whatever the service uses; this code does not convert it.
            attributes.Add(ATTR_LASTMODIFIED, lastModified.ToString());

            CommandResult result = CommandResult.ExecuteCommandMethod(service, OBJECT_TYPE, "SYNCHRONIZE", attributes);

            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                return;
            }
        }

        /// <summary>
        /// Gets all the Backup Sets that have changed since the last modified date.
        /// </summary>
        /// <param name="hostName">Replay Manager's host name or IP address.</param>
        /// <param name="lastModified">The time the last change occurred in the API Host of the backup sets</param>
        /// <returns></returns>
        public static List<RMBackupSet> GetBackupSets(string hostName, long lastModified)
        {
            ReplayManagerService service = ReplayManagerService.GetService(hostName);

            Dictionary<string, string> attributes = new Dictionary<string, string>(1);
            attributes.Add(ATTR_LASTMODIFIED, lastModified.ToString());

            CommandResult result = CommandResult.ExecuteCommandMethod(service, OBJECT_TYPE, "GETBACKUPSETS", attributes);

            if (result.IsErrored)
            {
                // Only this call also logs the error; the sibling sync calls just set
                // errorMessage.
                Galnoren.Common.Logging.Logger.WriteLog(result.ErrorMessage);
                errorMessage = result.ErrorMessage;
                // Null means failure, while an empty list means nothing changed since
                // lastModified.
                return null;
            }

            List<RMBackupSet> backupSets = new List<RMBackupSet>();
            // Backup sets are read from BACKUPSET nodes, not from the SERVERSYNC object type that
            // was sent.
            foreach (XmlNodeList childNodes in result.GetChildNodes("BACKUPSET"))
            {
                backupSets.Add(new RMBackupSet(childNodes));
            }

            return backupSets;
        }

        /// <summary>
        /// Gets all the Restore Points that have changed since the last modified date.
        /// </summary>
        /// <param name="hostName">Replay Manager's host name or IP address.</param>
        /// <param name="lastModified">The time the last change occurred in the API Host of the backupsets</param>
        /// <returns></returns>
        public static List<RMRestorePoint> GetRestorePoints(string hostName, long lastModified)
        {
            ReplayManagerService service = ReplayManagerService.GetService(hostName);

            Dictionary<string, string> attributes = new Dictionary<string, string>(1);
            attributes.Add(ATTR_LASTMODIFIED, lastModified.ToString());

            CommandResult result = CommandResult.ExecuteCommandMethod(service, OBJECT_TYPE, "GETRESTOREPOINTS", attributes);

            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                // Same contract as GetBackupSets: null on error, an empty list when nothing
                // changed.
                return null;
            }

            List<RMRestorePoint> restorePoints = new List<RMRestorePoint>();
            // Restore points are read from RESTOREPOINT nodes in the result.
            foreach (XmlNodeList childNodes in result.GetChildNodes("RESTOREPOINT"))
            {
                restorePoints.Add(new RMRestorePoint(childNodes));
            }

            return restorePoints;
        }

        #endregion public server sync
    }
}

/*
 * Decides, for each tree list node that describes a destination server, whether a restore point
 * can be transported there, and writes the answer to the node's "isDisabled" cell. The constructor
 * captures the current server's version and host type. Execute passes each visited node to
 * DisableNode, which reads the server object stored in the node's Tag and runs a version check and
 * a host-type check.
 */
using System;
using System.Linq;
using ReplayManagerCommon.UI;
using System.Windows.Forms;

namespace ReplayManagerExplorer.UI.Dialogs
{
    public class TransportToServerDisableTreeListNodes : DevExpress.XtraTreeList.Nodes.Operations.TreeListOperation
    {
        ReplayManagerAPI.Extension.RMRestorePoint _rp;
        string _source;
        /// <summary>
        /// These are the source server's version and host type, compared against each destination
        /// node.
        /// </summary>
        ReplayManagerAPI.Server.RMVersion _currentServerVersion;
        ReplayManagerAPI.ReplayManagerServiceHostType _currentServerHostType;

        public TransportToServerDisableTreeListNodes(ReplayManagerAPI.Extension.RMRestorePoint rp, string sourceAddr, ReplayManagerAPI.Server.RMVersion currentServerVersion, ReplayManagerAPI.ReplayManagerServiceHostType currentHostType)
        {
            _rp = rp;
            _source = sourceAddr;
            _currentServerVersion = currentServerVersion;
            _currentServerHostType = currentHostType;
        }

        #region Overloaded treelist methods

        public override void Execute(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            DisableNode(node);
        }

        #endregion


        void DisableNode(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            // default to enabled/not disabled
            if (node.Tag == null || node.Tag.GetType() == typeof(XmlConnectionFolder) || node.Visible == false)
                return;

            // Folders, untagged nodes and hidden nodes keep whatever value they had. Every other
            // node starts enabled, so each early return below leaves it selectable.
            node["isDisabled"] = false;

            XmlConnectionServer server = node.Tag as XmlConnectionServer;

            if (server == null)
            {
                return;
            }

            // default to selectable
            if (String.IsNullOrEmpty(server.OSVersion))
                return;

            // check disable based on Version:
            // dest Version < fromVersion we disble node (cant go from 60 to 50)
            string destVer = server.OSVersion;
            ReplayManagerAPI.ReplayManagerServiceHostType destType;
            // If OSType fails to parse, TryParse leaves destType at the enum's zero value.
            Enum.TryParse(server.OSType, out destType);
            bool disableVer = ShouldDisableBasedOnVersion(destVer, destType);

            // check disable based on OSType (if source is windows it cannot go to linux)
            bool disableType = ShouldDisableBasedOnHostType(destVer, destType);

            // A hidden VMware node still gets its isDisabled value below. The Visible check above
            // skips it on later passes.
            if (String.Equals(server.OSType, "VMware", StringComparison.InvariantCultureIgnoreCase))
            {
                // cannot rec to a vmware host
                node.Visible = false;
            }

            // If either check fails, the node is disabled.
            node["isDisabled"] = (disableVer | disableType);
        }

        bool ShouldDisableBasedOnVersion(string destVer, ReplayManagerAPI.ReplayManagerServiceHostType destType)
        {
            bool disable = false;
            try
            {
                // A malformed string such as "abc" makes this constructor throw, and the catch
                // treats that as enabled. A string such as "6.0" parses, and the node is disabled
                // only if IsTransportSupported rejects moving from the current host version to it.
                Version serverVer = new Version(destVer);
                if (!String.IsNullOrEmpty(destVer) && 
                    !ReplayManagerAPI.Server.RMVersion.IsTransportSupported(_currentServerVersion.HostVersion, serverVer))
                {
                    disable = true;
                }
            }
            catch(Exception) 
            { 
                // not a legit version
                disable = false;
            }

            return disable;
        }

        bool ShouldDisableBasedOnHostType(string destVer, ReplayManagerAPI.ReplayManagerServiceHostType destType)
        {
            // If either side is Unknown there is nothing to compare, so the node stays enabled.
            // Otherwise any mismatch of host types disables it.
            if (_currentServerHostType == ReplayManagerAPI.ReplayManagerServiceHostType.Unknown || destType == ReplayManagerAPI.ReplayManagerServiceHostType.Unknown)
                return false;

            return !(_currentServerHostType == destType);
        }

    }
}

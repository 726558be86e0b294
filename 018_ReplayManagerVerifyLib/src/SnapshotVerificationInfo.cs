/*
 * Records which view volume index belongs to each mount path on one system, together with the
 * system connection info given to the constructor.
 */
using System.Collections.Generic;
using ReplayManagerCommon.Common;

namespace ReplayManagerVerifyLib
{
    public class SnapshotVerificationInfo
    {

        #region Private Member Variables

        private SystemInfo systemConnectionInfo;

        private Dictionary<string, uint> mountInfo = new Dictionary<string, uint>();

        #endregion // Private Member Variables



        #region Constructors

        public SnapshotVerificationInfo(SystemInfo systemInfo)
        {
            systemConnectionInfo = systemInfo;
        }

        #endregion // Constructors
        
        #region Public Methods

        public void AddSnapshotData(string mountPath, uint viewVolumeIndex)
        {
            // A path already present keeps its first index; for example, adding ("M1", 2) and then
            // ("M1", 5) leaves 2.
            if (!mountInfo.ContainsKey(mountPath))
            {
                mountInfo.Add(mountPath, viewVolumeIndex);
            }
        }

        #endregion // Public Methods
    }
}

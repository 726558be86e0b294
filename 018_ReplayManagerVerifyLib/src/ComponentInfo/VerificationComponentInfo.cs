/*
 * Bundles what one verification request carries: the database entries, the log entry, an I/O
 * throttle value and whether only logs are checked. The constructor keeps the caller's list
 * reference, not a copy, so later changes to that list show through DatabaseInfo. ComponentName is
 * not set by the constructor and starts empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ReplayManagerVerifyLib.ComponentInfo
{
    [Serializable]
    public class VerificationComponentInfo
    {
        #region private variables

        private string componentName = string.Empty;

        private int throttle;

        private ExchangeLogInfo logData;
        private List<ExchangeDbInfo> databaseFiles;

        /// <summary>
        /// Marked optional so data serialized without this field still deserializes, leaving it
        /// false.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        private bool verifyLogsOnly;

        #endregion

        #region constructors

        public VerificationComponentInfo(List<ExchangeDbInfo> databases, ExchangeLogInfo logInfo, int ioThrottle, bool verifyLogsOnly = false)
        {
            databaseFiles = databases;
            logData = logInfo;
            throttle = ioThrottle;
            this.verifyLogsOnly = verifyLogsOnly;
        }

        #endregion

        #region properties

        public int VerificationThrottle { get { return throttle; } set { throttle = value; } }

        public string ComponentName { get { return componentName; } set { componentName = value; } }

        public List<ExchangeDbInfo> DatabaseInfo { get { return databaseFiles; } }

        public ExchangeLogInfo LogInfo { get { return logData; } }

        public bool VerifyLogsOnly { get { return verifyLogsOnly; } }
        #endregion

    }
}

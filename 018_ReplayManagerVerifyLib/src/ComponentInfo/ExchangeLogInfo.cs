/*
 * Holds where one set of log files lives for verification: the log folder path, the log file
 * prefix, the original mount point and a volume serial number. The constructor stores each
 * argument as given, with no checks. Only the serial number and Extent are writable afterwards,
 * and Extent stays 0 until set.
 */
using System;

namespace ReplayManagerVerifyLib.ComponentInfo
{
    [Serializable]
    public class ExchangeLogInfo
    {
        #region private variables

        private string logPath;
        private string logPrefix;
        private string mount;

        private string volumeSN;
        private ulong extent;

        #endregion


        #region constructors

        public ExchangeLogInfo(string logFilePath, string logFilePrefix, string mountPoint, string volumeSerialNumber)
        {
            logPath = logFilePath;
            logPrefix = logFilePrefix;
            mount = mountPoint;

            volumeSN = volumeSerialNumber;
        }

        #endregion

        #region properties

        public string LogPath { get { return logPath; } }

        public string LogPrefix { get { return logPrefix; } }

        public string OriginalMountPoint { get { return mount; } }

        public string ViewVolumeSerialNumber { get { return volumeSN; } set { volumeSN = value; } }
        public ulong Extent { get { return extent; } set { extent = value; } }
        
        #endregion

    }
}

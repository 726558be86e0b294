/*
 * Holds the paths and placement of one database for verification: the database file, an optional
 * stream file, the mount point it came from and a volume serial number. Only the serial number and
 * Extent can change after construction, and Extent stays 0 until a caller sets it.
 */
using System;

namespace ReplayManagerVerifyLib.ComponentInfo
{
    [Serializable]
    public class ExchangeDbInfo
    {
        #region Private Variables

        private string edbPath = null;
        private string stmPath = null;

        private string mount;

        private string volumeSN;
        private ulong extent;

        #endregion

        #region Constructors

        public ExchangeDbInfo(string databasePath, string streamPath, string mountPoint, string volumeSerialNumber)
        {
            // A null or empty stream path leaves stmPath null, which is exactly what
            // HasStreamingFile tests.
            if (null != streamPath && streamPath.Length > 0)
                stmPath = streamPath;

            edbPath = databasePath;
            mount = mountPoint;
            volumeSN = volumeSerialNumber;
        }

        #endregion

        #region Properties

        public bool HasStreamingFile  { get { return null != stmPath; }}

        public string DatabasePath { get { return edbPath; } }

        public string StreamPath { get { return stmPath; } }

        public string OriginalMountPath { get { return mount; } }

        public string ViewVolumeSerialNumber { get { return volumeSN; } set {volumeSN = value;} }

        public ulong Extent { get { return extent; } set { extent = value; } }

        #endregion
    }
}

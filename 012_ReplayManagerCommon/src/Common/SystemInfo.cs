using System;

namespace ReplayManagerCommon.Common
{
    /// <summary>
    /// One Storage Center known to this machine, as kept in the settings under its ordinal.
    /// </summary>
    [Serializable]
    public class SystemInfo
    {
        public SystemInfo()
        {
            Ordinal = -1;
            Host = string.Empty;
            UserName = string.Empty;
            Password = string.Empty;
            FriendlyName = string.Empty;
            ServerName = string.Empty;
            VerifyName = string.Empty;
        }

        /// <summary>
        /// Storage Center serial number, also the name of its settings key; -1 when not known.
        /// </summary>
        public int Ordinal { get; set; }
        public string Host { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FriendlyName { get; set; }
        public int ConnectionTimeout { get; set; }
        public string ServerName { get; set; }
        public uint ServerIndex { get; set; }
        public string VerifyName { get; set; }
        public uint VerifyIndex { get; set; }
    }

    /// <summary>
    /// Per Storage Center defaults chosen by the user for new volumes.
    /// </summary>
    [Serializable]
    public class SystemSettingsInfo
    {
        public int System { get; set; }
        public bool ConfigSetByUser { get; set; }
        public int Pagepool { get; set; }
        public uint HistoryProfileIndex { get; set; }
        public bool UseHistoryProfile { get; set; }
        public int VolumeFolder { get; set; }
    }
}

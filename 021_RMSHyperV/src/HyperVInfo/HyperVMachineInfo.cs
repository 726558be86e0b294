/*
 * Holds the details of one Hyper-V virtual machine as plain settable properties, plus a list of
 * its volumes. MachineStatus is a number that MachineStatusString turns into text through
 * WMIOperatingStatus.OperatingStatus. ComponentCommandHandler writes the name, that status text
 * and the GetAffectedVolumes view into its COMPONENTINFO output.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ReplayManagerCommon.Utils;

namespace RMSHyperV.HyperVInfo
{
    /// <summary>
    /// Holds information about a Hyper-V VM
    /// </summary>
    public class HyperVMachineInfo
    {
        #region Properties
        private string machineName = string.Empty;

        public string MachineName
        {
            get
            {
                return machineName;
            }
            set
            {
                machineName = value;
            }
        }

        /// <summary>
        /// The DNS, OS name, OS version and service pack fields start as "Not running" and keep
        /// that text until a caller sets them; the name, ID and backup fields start empty.
        /// </summary>
        private string machineDNSName = "Not running";

        public string MachineDNSName
        {
            get
            {
                return machineDNSName;
            }
            set
            {
                machineDNSName = value;
            }
        }

        private string machineOSName = "Not running";

        public string MachineOSName
        {
            get
            {
                return machineOSName;
            }
            set
            {
                machineOSName = value;
            }
        }

        private string machineOSVersion = "Not running";

        public string MachineOSVersion
        {
            get
            {
                return machineOSVersion;
            }
            set
            {
                machineOSVersion = value;
            }
        }

        private string machineSPLevel = "Not running";

        public string MachineSPLevel
        {
            get
            {
                return machineSPLevel;
            }
            set
            {
                machineSPLevel = value;
            }
        }

        private string machineID = string.Empty;

        public string MachineID
        {
            get
            {
                return machineID;
            }
            set
            {
                machineID = value;
            }
        }

        /// <summary>
        /// Defaults to 0 and is the key that MachineStatusString uses into
        /// WMIOperatingStatus.OperatingStatus.
        /// </summary>
        public int MachineStatus { get; set; }

        private string machineBackup = string.Empty;

        public string MachineBackup
        {
            get
            {
                return machineBackup;
            }
            set
            {
                machineBackup = value;
            }
        }

        public string MachineStatusString
        {
            // Looked up on every read, so the text follows any later change to MachineStatus.
            get { return (WMIOperatingStatus.OperatingStatus[this.MachineStatus]); }
        }
        #endregion


        /// <summary>
        /// Created once and never replaced, since the property has no setter; callers add volumes
        /// to this same list.
        /// </summary>
        private List<VolumeInfoClass> machineVolumes = new List<VolumeInfoClass>();
        public List<VolumeInfoClass> MachineVolumes
        {
            get { return machineVolumes; }
        }
        /// <summary>
        /// Wraps the live list rather than copying it, so volumes added later still show through
        /// the returned view.
        /// </summary>
        public ReadOnlyCollection<VolumeInfoClass> GetAffectedVolumes()
        {
            return machineVolumes.AsReadOnly();
        }
    }

}

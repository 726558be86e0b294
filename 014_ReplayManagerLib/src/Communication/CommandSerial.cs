/*
 * Passes a scheduled backup set to the handlers of the static InvokeRemHost event. CommandSerial
 * derives from MarshalByRefObject, so a remote caller can invoke it. The set travels wrapped in
 * serializable RemoteBackupCommandArgs.
 */
using System;

namespace ReplayManagerLib.Communication
{
    [Serializable]
    public class RemoteBackupCommandArgs : EventArgs 
    {

        public RemoteBackupCommandArgs(ScheduledBackupSet backupSet) 
        {
           this.BackupSet = backupSet;
        }

        public ScheduledBackupSet BackupSet { get; set; }
    }

    public class CommandSerial : MarshalByRefObject 
    {

        public delegate void 
            RegisterEventHandler(object sender, RemoteBackupCommandArgs e);
        /// <summary>
        /// Static, so handlers attached to the class receive calls made through any instance.
        /// </summary>
        public static event RegisterEventHandler InvokeRemHost;


        // All this really does is transfer the scheduled backup set to the
        // jurisdiction of another node.
        public void SubmitCommandSerial(ScheduledBackupSet backupSet)
        {
            RemoteBackupCommandArgs cmdArgs = new RemoteBackupCommandArgs(backupSet);

            // With no subscribers, the backup set is silently dropped.
            if (InvokeRemHost != null)
            { 
                InvokeRemHost(this, cmdArgs); 
            }
        }
    }
}

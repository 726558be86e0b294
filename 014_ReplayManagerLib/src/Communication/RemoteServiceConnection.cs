/*
 * Defines serializable event data that carries an integer command type and an argument string,
 * plus enums for backup outcomes and for how a backup was started.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;
using ReplayManagerLib.Common;

namespace ReplayManagerLib.Communication
{
    [Serializable()]
    public class RemoteServiceCommandArgs : EventArgs
    {
        int argCommandType = -1;

        public RemoteServiceCommandArgs(int commandType, string commandArgList)
        {
            argCommandType = commandType;
            CommandArgList = commandArgList;
        }

        public int CommandType
        {
            get { return argCommandType; }
            set { argCommandType = value; }
        }

        /// <summary>
        /// The setter is internal, so outside this assembly the argument list can only be set
        /// through the constructor.
        /// </summary>
        public string CommandArgList { get; internal set; }
    }

    public enum BackupResult
    {
        Unknown,
        Success,
        Failure,
        VerificationFailure,
        UnableToVerify
    };

    public enum BackupSubmition
    {
        /// <summary>
        /// Zero is Unknown, so an uninitialized field reads as Unknown.
        /// </summary>
        Unknown = 0,
        UserAction,
        Scheduled
    };
}

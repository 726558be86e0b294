/*
 * Wraps a VerificationComponentInfo as a serializable command, with custom serialization that
 * stores it under one named entry.
 */
using System.Runtime.Serialization;

namespace ReplayManagerVerifyLib
{
    [System.Serializable]
    public class RemoteVerificationCommandArgs : IRemoteVerificationCommand
    {
        private ComponentInfo.VerificationComponentInfo argVerify;

        /// <summary>
        /// Deserialization constructor; its key must match the one GetObjectData writes, or
        /// GetValue throws and the object cannot be rebuilt.
        /// </summary>
        protected RemoteVerificationCommandArgs(SerializationInfo info, StreamingContext context)
        { argVerify = (ComponentInfo.VerificationComponentInfo)info.GetValue("verificationComponent", typeof(ComponentInfo.VerificationComponentInfo)); }

        public RemoteVerificationCommandArgs(ComponentInfo.VerificationComponentInfo argVerifyInfo)
        { argVerify = argVerifyInfo; }

        public ComponentInfo.VerificationComponentInfo VerificationInfo { get { return argVerify; } set { argVerify = value; } }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("verificationComponent", argVerify, typeof(ComponentInfo.VerificationComponentInfo));
        }
    }
}

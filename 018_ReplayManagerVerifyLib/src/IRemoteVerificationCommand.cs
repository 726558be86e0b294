/*
 * Defines a serializable command carrying one VerificationComponentInfo, plus the four outcomes a
 * verification check can report.
 */
using ReplayManagerVerifyLib.ComponentInfo;
using System.Runtime.Serialization;

namespace ReplayManagerVerifyLib
{
    public interface IRemoteVerificationCommand : ISerializable
    {
        VerificationComponentInfo VerificationInfo
        {
            get;
            set;
        }
    }

    public enum VerificationStatus
    {
        NotVerified,
        Failed,
        UnableToVerify,
        Success
    }

}

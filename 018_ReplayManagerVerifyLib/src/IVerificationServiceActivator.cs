/*
 * Calls a verification service answers: a liveness ping, a client/server version check, and
 * submitting a check for a status.
 */
using ReplayManagerVerifyLib.ComponentInfo;

namespace ReplayManagerVerifyLib
{
    public interface IVerificationServiceActivator
    {
        bool VerificationPing();
        bool VersionCheck(string clientVersion, out string serverVersion);
        VerificationStatus SubmitVerificationCheck(VerificationComponentInfo verificationInfo);
    }
}

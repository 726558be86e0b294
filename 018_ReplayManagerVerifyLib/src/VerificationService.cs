using System;
using System.Reflection;
using Galnoren.Common.Logging;

namespace ReplayManagerVerifyLib
{
    /// <summary>
    /// Handler that runs a verification request and returns its status.
    /// </summary>
    public delegate VerificationStatus VerificationCheckDelegate(object sender, RemoteVerificationCommandArgs verificationInfo);

    /// <summary>
    /// Remoting endpoint; verification is carried out by the static VerificationCheck event, shared
    /// by every instance.
    /// </summary>
    public class VerificationService : MarshalByRefObject, IVerificationServiceActivator
    {
        #region Events

        public static event VerificationCheckDelegate VerificationCheck;

        #endregion

        #region Public Methods

        public bool VerificationPing()
        {
            return true;
        }

        /// <summary>
        /// This will allow us to do smart things if we upgrade compatibility with older versions, or provide better error detail to the client.
        /// </summary>
        public bool VersionCheck(string clientVersion, out string serverVersion)
        {
            // Compatible only when the client's version string matches this assembly's version
            // exactly.
            bool versionCompatible = true;

            string verString = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            
            serverVersion = verString;

            // If it's not the same we've got a problem.
            if (clientVersion != verString)
                versionCompatible = false;

            // Return a bool to indicate it.
            return versionCompatible;
        }

        public VerificationStatus SubmitVerificationCheck(ComponentInfo.VerificationComponentInfo verificationInfo)
        {
            var request = new RemoteVerificationCommandArgs(verificationInfo);
            // Without a subscribed handler the result is UnableToVerify. With several handlers,
            // only the last one's status is returned.
            return VerificationCheck != null ? VerificationCheck(this, request) : VerificationStatus.UnableToVerify;
        }

        #endregion
    }
}

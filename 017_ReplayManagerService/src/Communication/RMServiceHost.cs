using System;
using System.ServiceModel;
using ReplayManagerRequestor.Communication;

namespace ReplayManagerService.Communication
{
    /// <summary>
    /// Hosts the command service (RMService). Calls carry the authorization key handed out by the
    /// CredAuth or WinAuth service in the AuthKey message header.
    /// </summary>
    public class RMServiceHost : CommServiceHost
    {
        public const string SERVICE_NAME = "RMService";

        public RMServiceHost()
            : base(SERVICE_NAME, typeof(RMService), typeof(ReplayManagerAPI.RMService.RMService))
        {
        }

        protected override HttpClientCredentialType HttpClientCredentialType
        {
            get { return HttpClientCredentialType.None; }
        }

        /// <summary>
        /// True when the request being served was authorized with a key issued to this service's
        /// own account (a call from the service on another node).
        /// </summary>
        public static bool IsServiceAuthKey()
        {
            AuthKeyInfo info = AuthKeyManager.Lookup(AuthKeyManager.GetRequestAuthKey());
            return info != null && info.IsServiceAccount;
        }
    }

    /// <summary>
    /// Hosts CredAuth, which hands out an authorization key for a user name and password.
    /// </summary>
    public class CredAuthHost : CommServiceHost
    {
        public const string SERVICE_NAME = "CredAuth";

        public CredAuthHost()
            : base(SERVICE_NAME, typeof(CredAuth), typeof(ReplayManagerAPI.CredentialAuthorizationService.CredAuth))
        {
        }

        protected override HttpClientCredentialType HttpClientCredentialType
        {
            get { return HttpClientCredentialType.None; }
        }
    }

    /// <summary>
    /// Hosts WinAuth, which hands out an authorization key for the caller's Windows identity.
    /// </summary>
    public class WinAuthHost : CommServiceHost
    {
        public const string SERVICE_NAME = "WinAuth";

        public WinAuthHost()
            : base(SERVICE_NAME, typeof(WinAuth), typeof(ReplayManagerAPI.WindowsAuthorizationService.WinAuth))
        {
        }

        protected override HttpClientCredentialType HttpClientCredentialType
        {
            get { return HttpClientCredentialType.Windows; }
        }
    }
}

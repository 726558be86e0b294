using System;
using System.Reflection;
using System.ServiceModel;
using System.Xml;
using Galnoren.Common.Logging;
using ReplayManagerRequestor.RequestHandlers;

namespace ReplayManagerService.Communication
{
    /// <summary>
    /// The command service. Every command but a VERSION query needs a valid authorization key;
    /// without one the call fails with the fault code "AuthorizationFailed".
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, Namespace = "http://replaymanager.galnoren.com/")]
    public class RMService : ReplayManagerAPI.RMService.RMService
    {
        public const string AUTHORIZATION_FAILED = "AuthorizationFailed";

        public bool Ping()
        {
            return true;
        }

        public string GetVersionSummaryString()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            return string.Format("Replay Manager Service {0} ({1})", version, Environment.OSVersion.VersionString);
        }

        public void Logout()
        {
            AuthKeyManager.Revoke(AuthKeyManager.GetRequestAuthKey());
        }

        public string XmlCmd(string cmd)
        {
            if (AuthKeyManager.Lookup(AuthKeyManager.GetRequestAuthKey()) == null && !IsVersionRequest(cmd))
            {
                throw new FaultException(new FaultReason("Authorization failed."), new FaultCode(AUTHORIZATION_FAILED));
            }

            return CommandProcessor.ProcessCommand(cmd);
        }

        /// <summary>
        /// True for a VERSION request, which clients send before they are authorized.
        /// </summary>
        private static bool IsVersionRequest(string cmd)
        {
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(ReplayManagerAPI.ReplayManagerCompression.Decode(cmd));
                XmlNodeList nodes = xml.GetElementsByTagName("cmdObject");
                return nodes.Count > 0 && string.Compare(nodes[0].InnerText, "VERSION", true) == 0;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Unreadable command: {0}", ex.Message);
                return false;
            }
        }
    }

    /// <summary>
    /// Hands out an authorization key for a local account's user name and password.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, Namespace = "http://replaymanager.galnoren.com/")]
    public class CredAuth : ReplayManagerAPI.CredentialAuthorizationService.CredAuth
    {
        public string GetAuthKey(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || !LocalLogon.Validate(userName, password))
            {
                Logger.WriteLog("Log-in refused for [{0}]", userName);
                throw new FaultException(new FaultReason("Authorization failed. The user name or password is incorrect."), new FaultCode(RMService.AUTHORIZATION_FAILED));
            }

            return AuthKeyManager.Issue(userName, string.Compare(userName, LocalLogon.ServiceAccountName, true) == 0);
        }
    }

    /// <summary>
    /// Hands out an authorization key for the caller's Windows identity.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, Namespace = "http://replaymanager.galnoren.com/")]
    public class WinAuth : ReplayManagerAPI.WindowsAuthorizationService.WinAuth
    {
        public string GetAuthKey()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // No Windows transport authentication here: a caller on this machine is known by
                // the local account that owns its connection.
                string account = LocalLogon.LoopbackCallerAccount();
                if (account == null)
                {
                    throw new FaultException(new FaultReason("Authorization failed. No local caller identity."), new FaultCode(RMService.AUTHORIZATION_FAILED));
                }
                return AuthKeyManager.Issue(account, string.Compare(account, LocalLogon.ServiceAccountName, true) == 0);
            }

            ServiceSecurityContext context = ServiceSecurityContext.Current;
            if (context == null || context.WindowsIdentity == null || !context.WindowsIdentity.IsAuthenticated)
            {
                throw new FaultException(new FaultReason("Authorization failed. No Windows identity."), new FaultCode(RMService.AUTHORIZATION_FAILED));
            }

            return AuthKeyManager.Issue(context.WindowsIdentity.Name, context.WindowsIdentity.IsSystem);
        }
    }
}
